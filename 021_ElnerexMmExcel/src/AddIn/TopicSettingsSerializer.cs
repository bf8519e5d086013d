/*
 * Stores ImportSettings on a topic as JSON in one namespace attribute set, with format and version
 * markers. It uses the same attribute layout as MapSettingsSerializer does for maps, but under the
 * import namespace. Unlike the map serializer, it obtains the attribute set once in the
 * constructor and keeps it until Dispose. A reader-based instance only looks the set up, while a
 * writer-based one opens it for writing. With no set, every operation does nothing and Deserialize
 * returns a new ImportSettings.
 */
using System;
using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;
using Newtonsoft.Json;
using System.IO;

namespace Elnerex.MmExcel.AddIn
{
	internal class TopicSettingsSerializer : IImportSettingsSerializer, IDisposable
	{
		internal TopicSettingsSerializer(ITopicReader topicReader)
		{
			// m_attributes stays null when the topic has no attributes in this namespace, and
			// every member checks for that.
			this.m_attributes = topicReader.FindAttributes(NamespaceUri);
		}

		internal TopicSettingsSerializer(ITopicWriter topicWriter)
		{
			this.m_attributes = topicWriter.Attributes(NamespaceUri);
		}

		internal ILogger Logger { get; set; }

		internal static string NamespaceUri => DataUtils.SerializationImportNamespaceBaseUri;

		internal static string FormatValue => DataUtils.SerializationFormatValue;

		internal static string VersionValue => DataUtils.SerializationVersionValue;

		internal static string SettingsAttributeName => DataUtils.SerializationSettingsAttributeName;

		internal static string FormatAttributeName => DataUtils.SerializationFormatAttributeName;

		internal static string VersionAttributeName => DataUtils.SerializationVersionAttributeName;

		/// <summary>
		/// Returns true when there is nothing to delete. Otherwise it returns true only if all
		/// three deletes succeed. &amp;= does not short-circuit, so each delete still runs after an
		/// earlier one fails.
		/// </summary>
		internal bool DeleteSettings()
		{
			bool result = false;
			try
			{
				result = !this.HasSettings;
				if (!result && this.m_attributes != null)
				{
					result = this.m_attributes.Delete(FormatAttributeName);
					result &= this.m_attributes.Delete(VersionAttributeName);
					result &= this.m_attributes.Delete(SettingsAttributeName);
				}
			}
			catch (Exception ex)
			{
				string text = "Error of deleting settings from the topic.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}
			return result;
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		public bool HasSettings
		{
			get
			{
				bool hasSettings = false;
				try
				{
					if (this.m_attributes != null)
					{
						string format = this.m_attributes.GetValue(FormatAttributeName);
						string version = this.m_attributes.GetValue(VersionAttributeName);
						// The comparison is case-sensitive, so markers with any other format or
						// version value count as no settings.
						hasSettings = !string.IsNullOrEmpty(format) 
									  && !string.IsNullOrEmpty(version)
									  && string.Compare(format, FormatValue) == 0
									  && string.Compare(version, VersionValue) == 0;
					}
				}
				catch (Exception ex)
				{
					string text = "Error of reading settings from topic.";
					Logger?.LogException(ex, (text + " Non critical error, execution continues."));
				}
				return hasSettings;
			}
		}

		public void Serialize(ImportSettings settings)
		{
			try
			{
				var stringValue = string.Empty;
				var jsonSerializer = new JsonSerializer();
				using (StringWriter stringWriter = new StringWriter())
				{
					jsonSerializer.Serialize(stringWriter, settings);
					stringValue = stringWriter.ToString();
				}
				if (this.m_attributes != null)
				{
					// An empty JSON string removes all three attributes rather than leaving stale
					// markers behind.
					if (string.IsNullOrEmpty(stringValue))
					{
						this.m_attributes.Delete(FormatAttributeName);
						this.m_attributes.Delete(VersionAttributeName);
						this.m_attributes.Delete(SettingsAttributeName);
					}
					else
					{
						this.m_attributes.SetValue(FormatAttributeName, FormatValue);
						this.m_attributes.SetValue(VersionAttributeName, VersionValue);
						this.m_attributes.SetValue(SettingsAttributeName, stringValue);
					}
				}
			}
			catch (Exception ex)
			{
				string text = "Error of writing settings to the topic.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}
		}

		public ImportSettings Deserialize()
		{
			ImportSettings settings = new ImportSettings();

			try
			{
				if (this.HasSettings)
				{
					if (this.m_attributes != null)
					{
						var jsonStringValue = this.m_attributes.GetValue(SettingsAttributeName);
						var jsonSerializer = new JsonSerializer();
						// The two read converters from ImportPresetSerializer are registered so
						// that the stored JSON is read with the same converters that preset
						// reading uses.
						jsonSerializer.Converters.Add(new ImportPresetSerializer.DataColumnReadConverter());
						jsonSerializer.Converters.Add(new ImportPresetSerializer.LevelReadConverter());

						using (StringReader stringReader = new StringReader(jsonStringValue))
						{
							// settings is replaced only when reading finishes. On an exception,
							// the new ImportSettings created above is returned.
							settings = jsonSerializer.Deserialize(stringReader, settings.GetType()) as ImportSettings;
						}
					}
				}
			}
			catch (Exception ex)
			{
				string text = "Error of reading settings from the topic.";
				Logger?.LogException(ex, (text + " Non critical error, execution continues."));
			}

			return settings;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// This instance owns the attribute set and disposes it here, rather than releasing
				// it through ComUtilities as the map serializers do.
				this.m_attributes?.Dispose();
				this.m_attributes = null;
				this.Logger = null;
			}
		}

		private IAttributes m_attributes;
	}
}
