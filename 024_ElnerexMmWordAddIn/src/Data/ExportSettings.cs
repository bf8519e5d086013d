/*
 * Holds the options for exporting a map to a Word document as a tree of nested option objects that
 * is saved and loaded as JSON. From these options it derives read-only flags that tell the export
 * which kinds of content to emit. Each Is...Requi* flag passes a group's IncludedInfo mode, and
 * whether anything in that group is selected, to IsItemRequired, so the flags share one rule.
 * Properties marked JsonIgnore exist only at runtime and are neither written nor restored. Clone
 * copies through a JSON round trip and depends on that. Enum options with StringEnumConverter are
 * stored by member name, the others by number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Elnerex.MmWordAddIn.Data
{
	/// <summary>
	/// Nested option objects start non-null from their initializers, but a null in stored JSON can
	/// replace them, which is why the derived flags use null-conditional access.
	/// </summary>
	[Serializable]
	internal class ExportSettings : ICloneable
	{
		#region Public members

		public bool AllTopics { get; set; } = true;

		/// <summary>
		/// Has no initializer, so it starts at the enum's default value. Without a
		/// StringEnumConverter it is written to JSON as a number, so reordering TopicInfoLayout
		/// members changes how saved settings read back.
		/// </summary>
		public TopicInfoLayout TopicLayout { get; set; }

		public MapElementsInfo MapElements { get; set; } = new MapElementsInfo();

		public DocumentFormattingInfo DocumentFormatting { get; set; } = new DocumentFormattingInfo();

		public TaskInfo Task { get; set; } = new TaskInfo();

		/// <summary>
		/// Tags and icons use the same MarkersGroups type, but each keeps its own include mode and
		/// selection list.
		/// </summary>
		public MarkersGroups TagsGroups { get; set; } = new MarkersGroups();

		public MarkersGroups IconsGroups { get; set; } = new MarkersGroups();

		public IconsStyle IconsStyleInfo { get; set; } = new IconsStyle();

		public PropertiesInfo Properties { get; set; } = new PropertiesInfo();

		public AdditionalContentInfo AdditionalContent { get; set; } = new AdditionalContentInfo();

		public TemplateStyleInfo TemplateStyle { get; set; } = new TemplateStyleInfo();

		public ContentOrderInfo OrderInfo { get; set; } = new ContentOrderInfo();

		/// <summary>
		/// This flag and the other MapElements flags share one include mode. With AllMap each is
		/// true whatever its checkbox says, with SelectedOnly each follows its own checkbox, and
		/// with any other mode each is false.
		/// </summary>
		[JsonIgnore]
		public bool IsCalloutTopicsRequied => IsItemRequired(MapElements?.IncludedInfo, MapElements?.CalloutTopics);

		[JsonIgnore]
		public bool IsFloatingTopicsRequied => IsItemRequired(MapElements?.IncludedInfo, MapElements?.FloatingTopics);

		[JsonIgnore]
		public bool IsNotesRequied => IsItemRequired(MapElements?.IncludedInfo, MapElements?.Notes);

		/// <summary>
		/// Under SelectedOnly, task info counts as selected when at least one of the ten task
		/// fields is checked; DurationUnit plays no part. A null Task gives a null mode and false
		/// for the selection.
		/// </summary>
		[JsonIgnore]
		public bool IsTaskInfoRequired => IsItemRequired(Task?.IncludedInfo,
			Task != null && (Task.Priority || Task.Progress || Task.Milestone || Task.Resources || Task.StartDate || Task.DueDate || Task.Duration ||
			                 Task.Effort || Task.Dependencies || Task.Costs));

		/// <summary>
		/// Selection here only means the group list has at least one entry, so an empty list under
		/// SelectedOnly gives false.
		/// </summary>
		[JsonIgnore]
		public bool IsIconsRequied => IsItemRequired(IconsGroups?.IncludedInfo, IconsGroups.Selected?.Any());

		[JsonIgnore]
		public bool IsTagsRequied => IsItemRequired(TagsGroups?.IncludedInfo, TagsGroups.Selected?.Any());

		[JsonIgnore]
		public bool IsLinksRequired => IsItemRequired(MapElements?.IncludedInfo, MapElements?.Links);

		[JsonIgnore]
		public bool IsAttachmentsRequired => false;

		[JsonIgnore]
		public bool IsPropertiesRequied => IsItemRequired(Properties?.IncludedInfo, Properties?.Selected?.Any());

		[JsonIgnore]
		public bool IsCommentsRequired => IsItemRequired(MapElements?.IncludedInfo, MapElements?.Comments);

		[JsonIgnore]
		public bool IsImagesRequired => IsItemRequired(MapElements?.IncludedInfo, MapElements?.Images);

		[JsonIgnore]
		public bool IsRelationshipsRequired => IsItemRequired(MapElements?.IncludedInfo, MapElements?.Relationships);

		/// <summary>
		/// True for every scheme except NoNumbering, which includes the default CustomNumbering. It
		/// is also true when DocumentFormatting is null, because null compared with NoNumbering is
		/// unequal.
		/// </summary>
		[JsonIgnore]
		public bool UseNumbering => DocumentFormatting?.NumberingScheme != DocumentNumbering.NoNumbering;

		/// <summary>
		/// Not saved to JSON, so a Clone comes back with an empty ResultFile and needs it set
		/// again.
		/// </summary>
		[JsonIgnore]
		public string ResultFile { get; set; } = string.Empty;

		/// <summary>
		/// Not saved to JSON, so loading or cloning resets it to true.
		/// </summary>
		[JsonIgnore]
		public bool AllowHiddenInfo { get; set; } = true;

		/// <summary>
		/// Makes a deep copy by serializing to JSON and reading it back as the runtime type, so
		/// nested objects and lists are new instances and edits to the clone do not reach the
		/// original. JsonIgnore properties such as ResultFile, AllowHiddenInfo, ExportEmptyTopics
		/// and DefaultMapStyleList come back at their initializer values, not the source's.
		/// </summary>
		public object Clone()
		{
			return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this), GetType());
		}

		/// <summary>
		/// Decides whether one kind of content is exported. Example: SelectedOnly with
		/// isItemSelected true gives true, and with false or null gives false; AllMap gives true
		/// whatever isItemSelected is. A null type is judged by the enum's default value in the
		/// first test but never equals SelectedOnly in the second.
		/// </summary>
		private bool IsItemRequired(IncludeType? type, bool? isItemSelected)
		{
			if (type.GetValueOrDefault() != IncludeType.AllMap)
			{
				return type == IncludeType.SelectedOnly && (isItemSelected ?? false);
			}

			return true;
		}

		#endregion

		#region Nested types

		/// <summary>
		/// The prefix strings have no initializer and stay null until set, and the Include*Prefix
		/// flags default to true independently of them. The enums here have no StringEnumConverter
		/// and are stored as numbers.
		/// </summary>
		[Serializable]
		public class DocumentFormattingInfo
		{
			public DocumentNumbering NumberingScheme { get; set; } = DocumentNumbering.CustomNumbering;

			public bool IncludeRelationshipPrefix { get; set; } = true;

			public string RelationshipPrefix { get; set; }

			public bool IncludeDependecyPrefix { get; set; } = true;

			public string DependecyPrefix { get; set; }

			public bool IncludeLinkPrefix { get; set; } = true;

			public string LinkPrefix { get; set; }

			public bool IncludeCalloutPrefix { get; set; } = true;

			public string CalloutPrefix { get; set; }

			public ListLevel TocLevel { get; set; } = ListLevel.Level9;

			public ListLevel NumberingLevel { get; set; } = ListLevel.Level3;

			public ListLevel BullettLevel { get; set; } = ListLevel.Level9;

			public ListLevel IndentLevel { get; set; } = ListLevel.Level5;

			public StartPage StartPage { get; set; } = StartPage.Page1;
		}

		[Serializable]
		public class MapElementsInfo
		{
			/// <summary>
			/// Stored by member name, so saved settings depend on IncludeType member names rather
			/// than numeric values. With no initializer it starts at the enum default.
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public IncludeType IncludedInfo { get; set; }

			public bool CalloutTopics { get; set; } = true;

			public bool FloatingTopics { get; set; } = true;

			public bool Notes { get; set; } = true;

			public bool Relationships { get; set; } = true;

			public bool Links { get; set; } = true;

			public bool Comments { get; set; } = true;

			public bool Images { get; set; } = true;

			/// <summary>
			/// Runtime-only, so it is reset to true after a load or a Clone.
			/// </summary>
			[JsonIgnore]
			public bool ExportEmptyTopics { get; set; } = true;
		}

		[Serializable]
		public class Property
		{
			public string Name { get; set; } = string.Empty;

			[JsonConverter(typeof(StringEnumConverter))]
			public PropertyFormat Format { get; set; }

			/// <summary>
			/// Combines name and format. For example, a Name of Cost gives "Cost." followed by the
			/// Format member's name. The enum's ToString is used, so a value with no named member
			/// appears as its number.
			/// </summary>
			[JsonIgnore]
			public string Id => Name + "." + Format;
		}

		[Serializable]
		public class PropertiesInfo
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public IncludeType IncludedInfo { get; set; }

			public List<Property> Selected { get; set; } = new List<Property>();
		}

		[Serializable]
		public class MarkersGroup
		{
			public string Name { get; set; } = string.Empty;

			public string Id { get; set; } = string.Empty;
		}

		[Serializable]
		public class MarkersGroups
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public IncludeType IncludedInfo { get; set; }

			public bool IncludeGroupName { get; set; } = true;

			/// <summary>
			/// Under SelectedOnly, the icon and tag flags depend only on whether this list is
			/// non-empty, not on what it contains.
			/// </summary>
			public List<MarkersGroup> Selected { get; set; } = new List<MarkersGroup>();
		}

		[Serializable]
		public class IconsStyle
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public IconsRepresentation RepresentationType { get; set; } = IconsRepresentation.TextAndImage;

			[JsonConverter(typeof(StringEnumConverter))]
			public IconsLayout IconsPosition { get; set; }
		}

		[Serializable]
		public class TaskInfo
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public IncludeType IncludedInfo { get; set; }

			public bool Priority { get; set; } = true;

			public bool Progress { get; set; } = true;

			public bool Milestone { get; set; } = true;

			public bool Resources { get; set; } = true;

			public bool StartDate { get; set; } = true;

			public bool DueDate { get; set; } = true;

			public bool Duration { get; set; } = true;

			public bool Effort { get; set; } = true;

			public bool Dependencies { get; set; } = true;

			public bool Costs { get; set; } = true;

			[JsonConverter(typeof(StringEnumConverter))]
			public TaskDurationUnit DurationUnit { get; set; } = TaskDurationUnit.Minutes;
		}

		[Serializable]
		public class AdditionalContentInfo
		{
			public bool TableOfContent { get; set; } = true;

			public bool MapPreviewImage { get; set; } = true;
		}

		[Serializable]
		public class TemplateStyleInfo
		{
			public bool UseMapStyle { get; set; } = true;

			public Dictionary<TemplateStyleItem, string> StyleList { get; set; } = new Dictionary<TemplateStyleItem, string>();

			public string TemplateFilePath { get; set; } = string.Empty;

			/// <summary>
			/// Runtime-only and without an initializer, so it is null after a load or a Clone until
			/// code sets it.
			/// </summary>
			[JsonIgnore]
			public Dictionary<TemplateStyleItem, string> DefaultMapStyleList { get; set; }
		}

		[Serializable]
		public class ContentOrderInfo
		{
			public bool IsDefaultOrder { get; set; } = true;

			public List<ContentOrderItem> OrderedExportItems { get; set; } = new List<ContentOrderItem>();
		}

		[Serializable]
		public class ContentOrderItem
		{
			public string Id { get; set; } = string.Empty;
			
			public string Name { get; set; }=string.Empty;

			[JsonConverter(typeof(StringEnumConverter))]
			public ExportDataItemType ItemType { get; set; }

			
			/// <summary>
			/// Value equality over Id, Name and ItemType, so two separately deserialized items
			/// holding the same data compare equal; List lookups such as Contains and IndexOf use
			/// this.
			/// </summary>
			public override bool Equals(object obj)
			{
				ContentOrderItem item = obj as ContentOrderItem;

				return item != null && Id == item.Id && Name == item.Name && ItemType == item.ItemType;
			}

			/// <summary>
			/// Mixes the same three fields as Equals so that equal items hash alike. The
			/// multiply-add wraps on overflow in the default unchecked context, and a null Id or
			/// Name contributes 0 through EqualityComparer&lt;string&gt;.Default.
			/// </summary>
			public override int GetHashCode()
			{
				int hashCode = -555283316;
				hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Id);
				hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Name);
				hashCode = (hashCode * -1521134295) + ItemType.GetHashCode();

				return hashCode;
			}
		}

		#endregion
	}
}
