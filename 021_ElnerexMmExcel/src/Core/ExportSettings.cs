/*
 * Holds the user's export options as a tree of nested option groups whose properties start with
 * defaults. Enum values are stored as their names when written to JSON through Newtonsoft. The
 * read-only "Requied"/"Required" properties are excluded from JSON and recomputed on each read;
 * they combine a group's inclusion mode with its own flags or selections to tell whether that kind
 * of data is wanted. Clone copies the whole tree by writing it to JSON and reading it back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Elnerex.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Elnerex.IO.Grid;

namespace Elnerex.MmExcel.Core
{
    /// <summary>
    /// Every nested group is created in its property initializer, so a fresh instance has no null
    /// groups; JSON input that sets a group to null is why the derived flags below use
    /// null-conditional access.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class ExportSettings : ICloneable
    {
        [Serializable]
        public class ColumnsHeader
        {
            public bool Build { get; set; } = true;

            public Color? LineColor { get; set; }

            /// <summary>
            /// Fill and text colours start as Transparent rather than null, while LineColor starts
            /// as null.
            /// </summary>
            public Color? FillColor { get; set; } = System.Drawing.Color.Transparent;

            public Color? TextColor { get; set; } = System.Drawing.Color.Transparent;

            public string FontName { get; set; } = string.Empty;

            /// <summary>
            /// A new header therefore uses size 14, bold, with an empty font name.
            /// </summary>
            public float? FontSize { get; set; } = 14;

            public System.Drawing.FontStyle? FontStyleAttributes { get; set; } = System.Drawing.FontStyle.Bold;
        }
        [Serializable]
        public class HelperTextInfo
        {
            public bool MainTopicPrefix { get; set; } = true;
            public bool SubtopicPrefix { get; set; } = true;
            public bool FloatingTopicPrefix { get; set; } = true;
            public bool CalloutPrefix { get; set; } = true;
            /// <summary>
            /// Of the six prefix flags, only the central-topic and unknown prefixes start off.
            /// </summary>
            public bool CentralTopicPrefix { get; set; }
            public bool UnknownPrefix { get; set; }
        }

        [Serializable]
        public class TopicsInfo
        {
            public bool CentralTopic { get; set; } = true;
            public bool FloatingTopics { get; set; } = true;
            public HelperTextInfo HelperText { get; set; } = new HelperTextInfo();
            public bool Numbering { get; set; } = true;
        }

        [Serializable]
        public class FormattingInfo
        {
            public bool WrapText { get; set; } = true;

            [JsonConverter(typeof(StringEnumConverter))]
            public HorizontalTextAlignment HorizontalAlignment { get; set; } = HorizontalTextAlignment.Left;

            [JsonConverter(typeof(StringEnumConverter))]
            public VerticalTextAlignment VerticalAlignment { get; set; } = VerticalTextAlignment.Top;

            /// <summary>
            /// Both formatting modes start off, so IsFormattingRequied is false until either one is
            /// turned on.
            /// </summary>
            public bool ThemeFormatting { get; set; } = false;

            public bool CustomFormatting { get; set; } = false;
        }

        [Serializable]
        public class TaskInfo
        {
            /// <summary>
            /// These three enums have no initializer, so they start at the enum type's default
            /// value.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public ExportType RepresentationType { get; set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public IncludeType IncludedInfo { get; set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public TaskDurationUnit DurationUnit { get; set; }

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
        }

        [Serializable]
        public class CalloutsInfo
        {
            public bool Include { get; set; } = true;

            [JsonConverter(typeof(StringEnumConverter))]
            public CalloutsOrder Order { get; set; }
        }

        [Serializable]
        public class CommentsInfo
        {
            public bool Include { get; set; } = true;

            [JsonConverter(typeof(StringEnumConverter))]
            public CommentsStyle Style { get; set; }
        }

        [Serializable]
        public class Propety
        {
            public string Name { get; set; } = string.Empty;

            [JsonConverter(typeof(StringEnumConverter))]
            public PropertyFormat Format { get; set; }

            /// <summary>
            /// Derived from Name and Format and not saved, so it is recomputed after loading; a
            /// Name of "Cost" gives "Cost." followed by the Format member's name, and two entries
            /// with the same name and format get the same Id.
            /// </summary>
            [JsonIgnore]
            public string Id { get { return Name + "." + Format.ToString(); }}
        }

        [Serializable]
        public class PropertiesInfo
        {
            [JsonConverter(typeof(StringEnumConverter))]
            public IncludeType IncludedInfo { get; set; }

            /// <summary>
            /// Unlike the other groups' RepresentationType, this one starts as Graphic.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public ExportType RepresentationType { get; set; } = ExportType.Graphic;

            /// <summary>
            /// With IncludedInfo set to SelectedOnly, an empty list makes IsPropertiesRequied
            /// false.
            /// </summary>
            public List<Propety> Selected { get; set; } = new List<Propety>();
        }

        [Serializable]
        public class MarkersGroup
        {
            public string Name { get; set; } = string.Empty;

            // Здесь хранится GUID группы
            public string Id { get; set; } = string.Empty;
        }

        [Serializable]
        public class MarkersGroups
        {
            [JsonConverter(typeof(StringEnumConverter))]
            public IncludeType IncludedInfo { get; set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public ExportType RepresentationType { get; set; }

            public List<MarkersGroup> Selected { get; set; } = new List<MarkersGroup>();
        }

        [Serializable]
        public class NotesInfo
        {
            public bool Include { get; set; } = true;
        }

        [Serializable]
        public class HyperlinksInfo
        {
            public bool Include { get; set; } = true;
        }

        [Serializable]
        public class RelationshipsInfo
        {
            public bool Include { get; set; } = true;
        }

        [Serializable]
        public class ColumnSortingInfo
        {
            [JsonConverter(typeof(StringEnumConverter))]
            public ExportColumnType BaseType { get; set; }

            // Для Property, Icon и Tag
            // идентификатор - GUID маркера
            // для Topic и Text - тип элемента в строковом представлении
            public string Id { get; set; } = string.Empty;

            /// <summary>
            /// True for NotSpecified, Property, Icon and Tag, and false for every other base type,
            /// such as Topic and Text.
            /// </summary>
            [JsonIgnore]
            public bool IsMultipleBaseType => BaseType == ExportColumnType.NotSpecified ||
                                              BaseType == ExportColumnType.Property ||
                                              BaseType == ExportColumnType.Icon ||
                                              BaseType == ExportColumnType.Tag;
        }

        [Serializable]
        public class ColumnsSortingInfo
        {
            public bool Sort { get; set; } = false;

            /// <summary>
            /// Only used when Sort is true, which IsColumnsSortingRequied reports.
            /// </summary>
            public List<ColumnSortingInfo> Order { get; set; } = new List<ColumnSortingInfo>();
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public ColumnSeparator ColumnSeparator { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public LayoutType LayoutType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IncludeType MapElements { get; set; }

        public TopicsInfo Topics { get; set; } = new TopicsInfo();
        public RelationshipsInfo Relationships { get; set; } = new RelationshipsInfo();
        public HyperlinksInfo Hyperlinks { get; set; } = new HyperlinksInfo();
        public NotesInfo Notes { get; set; } = new NotesInfo();
        public TaskInfo Task { get; set; } = new TaskInfo();
        public CalloutsInfo Callouts { get; set; } = new CalloutsInfo();
        public CommentsInfo Comments { get; set; } = new CommentsInfo();
        public PropertiesInfo Properties { get; set; } = new PropertiesInfo();
        /// <summary>
        /// Tags and icons share the MarkersGroups type but are separate instances, so their
        /// selections are independent.
        /// </summary>
        public MarkersGroups TagsGroups { get; set; } = new MarkersGroups();
        public MarkersGroups IconsGroups { get; set; } = new MarkersGroups();
        public FormattingInfo Formatting { get; set; } = new FormattingInfo();
        public ColumnsHeader Header { get; set; } = new ColumnsHeader();
        public ColumnsSortingInfo ColumnsSorting { get; set; } = new ColumnsSortingInfo();

        /// <summary>
        /// Reads as false when Topics has been set to null.
        /// </summary>
        [JsonIgnore]
        public bool IsCentralTopicRequied => Topics?.CentralTopic ?? false;

        /// <summary>
        /// True if either theme or custom formatting is on; a null Formatting counts as both off.
        /// </summary>
        [JsonIgnore]
        public bool IsFormattingRequied => (Formatting?.ThemeFormatting ?? false) ||
                                           (Formatting?.CustomFormatting ?? false);

        /// <summary>
        /// All forces true whatever the group flag says; SelectedOnly defers to the group flag; any
        /// other MapElements value gives false. With SelectedOnly and FloatingTopics false, the
        /// result is false.
        /// </summary>
        [JsonIgnore]
        public bool IsFloatingTopicsRequied => (MapElements == IncludeType.All) ||
                                               (MapElements == IncludeType.SelectedOnly &&
                                               (Topics?.FloatingTopics ?? false));

        /// <summary>
        /// Same pattern as floating topics, using Relationships.Include.
        /// </summary>
        [JsonIgnore]
        public bool IsRelationshipsRequied => (MapElements == IncludeType.All) ||
                                              (MapElements == IncludeType.SelectedOnly &&
                                              (Relationships?.Include ?? false));

        [JsonIgnore]
        public bool IsHyperlinksRequied => (MapElements == IncludeType.All) ||
                                           (MapElements == IncludeType.SelectedOnly &&
                                           (Hyperlinks?.Include ?? false));

        [JsonIgnore]
        public bool IsNotesRequied => (MapElements == IncludeType.All) ||
                                      (MapElements == IncludeType.SelectedOnly &&
                                      (Notes?.Include ?? false));

        /// <summary>
        /// Numbering follows the same MapElements rule as the other map elements, even though its
        /// flag lives in Topics.
        /// </summary>
        [JsonIgnore]
        public bool IsNumberingRequied => (MapElements == IncludeType.All) ||
                                          (MapElements == IncludeType.SelectedOnly &&
                                          (Topics?.Numbering ?? false));

        [JsonIgnore]
        public bool IsCalloutsRequied => (MapElements == IncludeType.All) ||
                                         (MapElements == IncludeType.SelectedOnly &&
                                         (Callouts?.Include ?? false));

        [JsonIgnore]
        public bool IsCommentsRequied => (MapElements == IncludeType.All) ||
                                         (MapElements == IncludeType.SelectedOnly &&
                                         (Comments?.Include ?? false));

        /// <summary>
        /// Combines the seven map-element checks above; the central topic and formatting checks are
        /// not part of it.
        /// </summary>
        [JsonIgnore]
        public bool IsMapElementsRequied => IsFloatingTopicsRequied || IsCalloutsRequied ||
                                            IsRelationshipsRequied || IsNotesRequied ||
                                            IsHyperlinksRequied || IsCommentsRequied || IsNumberingRequied;

        /// <summary>
        /// A null Properties makes both comparisons false. SelectedOnly only counts when at least
        /// one property is selected.
        /// </summary>
        [JsonIgnore]
        public bool IsPropertiesRequied => (Properties?.IncludedInfo == IncludeType.All) ||
                                           (Properties?.IncludedInfo == IncludeType.SelectedOnly &&
                                           (Properties?.Selected?.Any() ?? false));

        /// <summary>
        /// The &amp;&amp; short-circuits, so TagsGroups.Selected is read only after IncludedInfo
        /// matched, which means TagsGroups is not null there. A null Selected list gives false.
        /// </summary>
        [JsonIgnore]
        public bool IsTagsRequied => (TagsGroups?.IncludedInfo == IncludeType.All) ||
                                     (TagsGroups?.IncludedInfo == IncludeType.SelectedOnly &&
                                     TagsGroups.Selected?.Any() == true);

        /// <summary>
        /// Same rule as tags, applied to the icon groups.
        /// </summary>
        [JsonIgnore]
        public bool IsIconsRequied => (IconsGroups?.IncludedInfo == IncludeType.All) ||
                                      (IconsGroups?.IncludedInfo == IncludeType.SelectedOnly &&
                                      IconsGroups.Selected?.Any() == true);

        /// <summary>
        /// Under SelectedOnly, any one of the ten task columns is enough. All ten start true, so a
        /// new instance with SelectedOnly already returns true.
        /// </summary>
        [JsonIgnore]
        public bool IsTaskInfoRequired => (Task?.IncludedInfo == IncludeType.All) ||
                                          (Task?.IncludedInfo == IncludeType.SelectedOnly &&
                                          (Task.Priority || Task.Progress || Task.Milestone ||
                                           Task.Resources || Task.StartDate || Task.DueDate ||
                                           Task.Duration || Task.Effort || Task.Dependencies || Task.Costs));

        [JsonIgnore]
        public bool IsColumnsSortingRequied => ColumnsSorting?.Sort ?? false;

        /// <summary>
        /// The result is a separate object graph, so editing the copy's nested groups or lists
        /// leaves the original unchanged. Passing GetType() makes a subclass come back as its own
        /// type.
        /// </summary>
        public object Clone()
        {
            // Only JSON-visible members travel through the round trip; the ignored properties are
            // computed, so the copy derives them again from the copied state.
            var copy = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this), GetType());
            return copy;
        }
    }
}
