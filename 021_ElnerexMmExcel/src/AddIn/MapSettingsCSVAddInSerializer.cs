/*
 * Reads and writes export settings as a flat set of string attributes under one fixed namespace on
 * a map, converting them to and from ExportSettings. HasSettings checks for a non-empty layout
 * attribute. Deserialize starts from the map's default settings and overlays each attribute that
 * is present. Serialize folds groups of ExportSettings flags into the five stored attributes, so a
 * round trip does not keep the individual flags. Each call looks up the attribute set afresh and
 * releases it in finally, and errors are logged and swallowed. MapSettingsSerializer uses this
 * class as a fallback reader when its own JSON settings are absent.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;

namespace Elnerex.MmExcel.AddIn
{
	internal class MapSettingsCSVAddInSerializer : IExportSettingsSerializer, IDisposable
	{
            /// <summary>
            /// Stored in the map by member name, not by number, so renaming a member makes existing
            /// stored values unreadable. Deserialize treats TableLayout the same as PivotLayout.
            /// </summary>
            private enum CSVLayoutType
            {
                OutlinedLayout = 1,
                TableLayout,
                PivotLayout
            }

            /// <summary>
            /// When ownReader is true, Dispose releases the reader. MapSettingsSerializer passes
            /// false because it shares its own reader with this instance.
            /// </summary>
            internal MapSettingsCSVAddInSerializer(IMapReader mapReader, bool ownReader = false)
		{
			this.m_mapReader = mapReader;
			this.m_ownReader = ownReader;
		}

		internal ILogger Logger { get; set; }

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// True only when the layout attribute exists with a non-empty value. The other four
		/// attributes are not checked, and any read error gives false.
		/// </summary>
		public bool HasSettings
		{
			get
			{
				bool hasSettings = false;
				IAttributes attributes = null;
				try
				{
					attributes = this.m_mapReader.FindAttributes(MapSettingsCSVAddInSerializer.c_legacyNamespaceUri);
					if (attributes != null)
					{
						string layoutType = attributes.GetValue(MapSettingsCSVAddInSerializer.c_legacyLayoutTypeAttributeName);
						hasSettings = !string.IsNullOrEmpty(layoutType);
					}
				}
				catch (Exception ex)
				{
					string text = "Error of reading CSV AddIn settings from map.";
					Logger?.LogException(ex, (text + " Non critical error, execution continues."));
				}
				finally
				{
					ComUtilities.Release(attributes);
				}
				return hasSettings;
			}
		}

		public void Serialize(ExportSettings settings)
		{
			IAttributes attributes = null;
			try
			{
				// Writing requires the reader to also implement IMapWriter, whose Attributes call
				// opens the set for writing, unlike the FindAttributes lookup used when reading.
				// If the cast yields null, the resulting exception is logged like any other write
				// error.
				attributes = (this.m_mapReader as IMapWriter).Attributes(c_legacyNamespaceUri);
				if (attributes != null)
				{
					// Any layout other than Outlined or Pivot is written as OutlinedLayout, so
					// TableLayout is never written.
					CSVLayoutType layoutType = CSVLayoutType.OutlinedLayout;
					switch (settings.LayoutType)
					{
						case LayoutType.Outlined:
							layoutType = CSVLayoutType.OutlinedLayout;
							break;
						case LayoutType.Pivot:
							layoutType = CSVLayoutType.PivotLayout;
							break;
					}
					attributes.SetValue(c_legacyLayoutTypeAttributeName, layoutType.ToString());
					// A null Header is stored as "False".
					attributes.SetValue(c_legacyAddHeaderAttributeName, (settings.Header?.Build ?? false).ToString());
					attributes.SetValue(c_legacyAddTaskInfoAttributeName, settings.IsTaskInfoRequired.ToString());
					// One stored flag stands for six separate inclusion flags and is "True" when
					// any one of them is set.
					attributes.SetValue(c_legacyIncludeFloatingTopicsAttributeName
						, (settings.IsFloatingTopicsRequied || settings.IsCalloutsRequied || settings.IsCommentsRequied || settings.IsRelationshipsRequied || settings.IsNotesRequied || settings.IsHyperlinksRequied).ToString());
					attributes.SetValue(c_legacyAddCustomPropertiesAttributeName
						, (settings.IsPropertiesRequied || settings.IsTagsRequied || settings.IsIconsRequied).ToString());
				}
			}
			catch (Exception ex)
			{
				string text = "Error of writing CSV AddIn settings to map.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}
			finally
			{
				ComUtilities.Release(attributes);
			}
		}

		public ExportSettings Deserialize()
		{
			ExportSettings settings = MapSettingsSerializer.BuildDefaultExportSettings(this.m_mapReader);
			IAttributes attributes = null;
			try
			{
				attributes = this.m_mapReader.FindAttributes(c_legacyNamespaceUri);
				if (attributes != null)
				{
					string layoutType = attributes.GetValue(c_legacyLayoutTypeAttributeName);
					if (!string.IsNullOrEmpty(layoutType))
					{
						// IsDefined with a string matches member names only, case-sensitively. A
						// numeric value such as "3" is therefore logged as undefined, and the
						// default layout stays in place.
						if (Enum.IsDefined(typeof(CSVLayoutType), layoutType))
						{
							switch ((CSVLayoutType)Enum.Parse(typeof(CSVLayoutType), layoutType))
							{
								case CSVLayoutType.OutlinedLayout:
									settings.LayoutType = LayoutType.Outlined;
									break;
								case CSVLayoutType.TableLayout:
								case CSVLayoutType.PivotLayout:
									settings.LayoutType = LayoutType.Pivot;
									break;
							}
						}
						else
						{
							string text = "Undefined CSV layout type.";
							Logger?.LogError((text + " Non critical error, execution continues."), null);
						}
					}
					// A missing header attribute means build the header. A value that
					// Convert.ToBoolean rejects, such as "yes", throws, and the catch below
					// returns settings with only the earlier steps applied.
					settings.Header.Build = GetBooleanAttributeValue(attributes, MapSettingsCSVAddInSerializer.c_legacyAddHeaderAttributeName, true);
					bool taskInfoValue = GetBooleanAttributeValue(attributes, MapSettingsCSVAddInSerializer.c_legacyAddTaskInfoAttributeName, settings.IsTaskInfoRequired);
					// One flag switches IncludedInfo and all eight task fields together, so a
					// stored "False" clears every one of them.
					settings.Task.IncludedInfo = taskInfoValue ? IncludeType.All : IncludeType.None;
					settings.Task.Priority = taskInfoValue;
					settings.Task.Progress = taskInfoValue;
					settings.Task.Milestone = taskInfoValue;
					settings.Task.Resources = taskInfoValue;
					settings.Task.StartDate = taskInfoValue;
					settings.Task.DueDate = taskInfoValue;
					settings.Task.Duration = taskInfoValue;
					settings.Task.Effort = taskInfoValue;
					bool floatingTopicsValue = GetBooleanAttributeValue(attributes, MapSettingsCSVAddInSerializer.c_legacyIncludeFloatingTopicsAttributeName, settings.MapElements != IncludeType.None);
					// When the flag is false, MapElements becomes None but the six inclusion flags
					// below keep their default values. When it is true, all six are set.
					settings.MapElements = floatingTopicsValue ? IncludeType.SelectedOnly : IncludeType.None;
					if (floatingTopicsValue)
					{
						settings.Topics.FloatingTopics = floatingTopicsValue;
						settings.Callouts.Include = floatingTopicsValue;
						settings.Relationships.Include = floatingTopicsValue;
						settings.Hyperlinks.Include = floatingTopicsValue;
						settings.Notes.Include = floatingTopicsValue;
						settings.Comments.Include = floatingTopicsValue;
					}
					// The default comes from the current properties setting, so when the attribute
					// is missing, any value other than None becomes All.
					bool customPropertiesValue = GetBooleanAttributeValue(attributes, MapSettingsCSVAddInSerializer.c_legacyAddCustomPropertiesAttributeName, settings.Properties?.IncludedInfo != IncludeType.None);
					settings.Properties.IncludedInfo = customPropertiesValue ? IncludeType.All : IncludeType.None;
					settings.TagsGroups.IncludedInfo = customPropertiesValue ? IncludeType.All : IncludeType.None;
					settings.IconsGroups.IncludedInfo = customPropertiesValue ? IncludeType.All : IncludeType.None;
				}
			}
			catch (Exception ex)
			{
				string text = "Error of reading CSV AddIn settings from map.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}
			finally
			{
				ComUtilities.Release(attributes);
			}
			return settings;
		}

		/// <summary>
		/// The reader is released only if this instance owns it. Logger is cleared, so later calls
		/// log nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.m_ownReader)
				{
					ComUtilities.Release(this.m_mapReader);
				}
				this.m_mapReader = null;
				this.Logger = null;
			}
		}

		/// <summary>
		/// An empty or missing value returns defaultValue. Otherwise Convert.ToBoolean accepts
		/// "True" or "False" in any letter case and throws for anything else, leaving the caller's
		/// catch to handle the error.
		/// </summary>
		private static bool GetBooleanAttributeValue(IAttributes attributes, string attributeName, bool defaultValue)
		{
			string stringValue = attributes.GetValue(attributeName);
			if (!string.IsNullOrEmpty(stringValue))
			{
				return Convert.ToBoolean(stringValue);
			}
			return defaultValue;
		}

		private const string c_legacyNamespaceUri = "http://schemas.elnerex.com/MindManager/Mm9ExcelExport/2003";

		private const string c_legacyLayoutTypeAttributeName = "LayoutType";

		private const string c_legacyAddHeaderAttributeName = "AddHeader";

		private const string c_legacyAddTaskInfoAttributeName = "AddTaskInfo";

		private const string c_legacyAddCustomPropertiesAttributeName = "AddCustomProperties";

		private const string c_legacyIncludeFloatingTopicsAttributeName = "IncludeFloatingTopics";

		private IMapReader m_mapReader;

		private readonly bool m_ownReader;
	}
}
