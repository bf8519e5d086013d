/*
 * Stores ExportSettings on a map as one JSON string in a namespace attribute set, with format and
 * version markers that HasSettings must match exactly before Deserialize uses the JSON. When the
 * markers are missing or differ, Deserialize falls back to MapSettingsCSVAddInSerializer on the
 * same reader. When neither source has settings, it returns BuildDefaultExportSettings. Each
 * attribute set is released in finally, and exceptions are logged and swallowed, so Deserialize
 * returns a settings object even when reading fails.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;
using Newtonsoft.Json;
using System.IO;

namespace Elnerex.MmExcel.AddIn
{
	internal class MapSettingsSerializer : IExportSettingsSerializer, IDisposable
	{
		internal MapSettingsSerializer(IMapReader mapReader, bool ownReader = false)
		{
			this.m_mapReader = mapReader;
			this.m_ownReader = ownReader;
		}

		internal ILogger Logger { get; set; }

		internal static string NamespaceUri => DataUtils.SerializationExportNamespaceBaseUri;

		internal static string FormatValue => DataUtils.SerializationFormatValue;

		internal static string VersionValue => DataUtils.SerializationVersionValue;

		internal static string SettingsAttributeName => DataUtils.SerializationSettingsAttributeName;

		internal static string FormatAttributeName => DataUtils.SerializationFormatAttributeName;

		internal static string VersionAttributeName => DataUtils.SerializationVersionAttributeName;

		public void Dispose()
		{
			this.Dispose(true);
		}

		public bool HasSettings
		{
			get
			{
				bool hasSettings = false;
				IAttributes attributes = null;
				try
				{
					attributes = this.m_mapReader.FindAttributes(MapSettingsSerializer.NamespaceUri);
					if (attributes != null)
					{
						string format = attributes.GetValue(FormatAttributeName);
						string version = attributes.GetValue(VersionAttributeName);
						// string.Compare is case-sensitive. Settings written with a different
						// format or version value therefore count as absent, which sends
						// Deserialize to the CSV fallback.
						hasSettings = !string.IsNullOrEmpty(format)
									 && !string.IsNullOrEmpty(version)
									 && string.Compare(format, FormatValue) == 0
									 && string.Compare(version, VersionValue) == 0;
					}
				}
				catch (Exception ex)
				{
					string text = "Error of reading settings from map.";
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
				var stringValue = string.Empty;
				// Serialize ExportSettings to JSON string
				var jsonSerializer = new JsonSerializer();
				using (StringWriter stringWriter = new StringWriter())
				{
					jsonSerializer.Serialize(stringWriter, settings);
					stringValue = stringWriter.ToString();
				}
				// Read map attributes
				if (string.IsNullOrEmpty(stringValue))
				{
					attributes = this.m_mapReader.FindAttributes(MapSettingsSerializer.NamespaceUri);
				}
				else
				{
					attributes = (this.m_mapReader as IMapWriter).Attributes(MapSettingsSerializer.NamespaceUri);
				}
				// Write export settings to map attributes
				if (attributes != null)
				{
					if (string.IsNullOrEmpty(stringValue))
					{
						attributes.Delete(FormatAttributeName);
						attributes.Delete(VersionAttributeName);
						attributes.Delete(SettingsAttributeName);
					}
					else
					{
						// The markers are written together with the JSON so that HasSettings
						// accepts it on the next read.
						attributes.SetValue(FormatAttributeName, FormatValue);
						attributes.SetValue(VersionAttributeName, VersionValue);
						attributes.SetValue(SettingsAttributeName, stringValue);
					}
				}
			}
			catch (Exception ex)
			{
				string text = "Error of writing settings to the map.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}
			finally
			{
				ComUtilities.Release(attributes);
			}
		}

		public ExportSettings Deserialize()
		{
			// Defaults are built first, so a failure anywhere below still returns usable settings.
			// settings is replaced only once the JSON has been read without an exception.
			ExportSettings settings = BuildDefaultExportSettings(this.m_mapReader);
			IAttributes attributes = null;
			try
			{
				if (this.HasSettings)
				{
					attributes = this.m_mapReader.FindAttributes(MapSettingsSerializer.NamespaceUri);

					if (attributes != null)
					{
						var jsonStringValue = attributes.GetValue(SettingsAttributeName);
						var jsonSerializer = new JsonSerializer();
						using (StringReader stringReader = new StringReader(jsonStringValue))
						{
							settings = jsonSerializer.Deserialize(stringReader, settings.GetType()) as ExportSettings;
						}
					}
				}
				else
				{
					// Read old configuration
					using (MapSettingsCSVAddInSerializer csvSerializer = new MapSettingsCSVAddInSerializer(this.m_mapReader))
					{
						// The CSV serializer is created without ownReader, so disposing it leaves
						// the shared reader alive. It gets this Logger so that its own
						// non-critical errors are reported too.
						csvSerializer.Logger = this.Logger;
						if (csvSerializer.HasSettings)
						{
							settings = csvSerializer.Deserialize();
						}
					}
				}
			}
			catch (Exception ex)
			{
				string text = "Error of reading settings from the map.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}
			finally
			{
				ComUtilities.Release(attributes);
			}
			return settings;
		}

		internal static ExportSettings BuildDefaultExportSettings(IMapReader mapReader)
		{
			ExportSettings settings = new ExportSettings();
			// For flowchart maps, the floating-topic prefix and the central topic default to off.
			// A null reader gives plain defaults. The CSV serializer starts from these defaults as
			// well.
			if (mapReader != null && mapReader.Flowchart)
			{
				settings.Topics.HelperText.FloatingTopicPrefix = false;
				settings.Topics.CentralTopic = false;
			}
			return settings;
		}

		/// <summary>
		/// The reader is released only if this instance owns it. The reference and Logger are
		/// cleared either way.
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

		private IMapReader m_mapReader;

		private readonly bool m_ownReader;
	}
}
