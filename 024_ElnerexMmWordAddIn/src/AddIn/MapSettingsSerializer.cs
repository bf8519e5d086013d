/*
 * Stores export and print settings as JSON inside attribute sets of a map, each kept under its own
 * namespace URI, and reads them back. Both public Serialize overloads go through one private
 * writer. That writer records Format, Version and the JSON under a per-kind attribute name. Both
 * public Deserialize methods go through one generic reader, and callers get a new default instance
 * when nothing can be read. Errors in either direction are logged through the optional Logger and
 * swallowed, so no exception reaches callers. One map reader serves every call and is released on
 * Dispose only when the serializer owns it.
 */
using System;
using System.IO;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Log;
using Elnerex.MmWordAddIn.Core;
using Elnerex.MmWordAddIn.Data;
using Newtonsoft.Json;

namespace Elnerex.MmWordAddIn.AddIn
{
    internal class MapSettingsSerializer : IExportSettingsSerializer, IDisposable
    {
        #region Private Fields

        // Stored if provided in constructor.
        private IMapReader m_mapReader;

        // If true the reader is released on dispose.
        private readonly bool m_ownReader;

        // Base uri for export serialization format
        private const string c_serializationExportNamespaceBaseUri = "http://schemas.elnerex.com/MindManager/MmWord/2020/Export";

        // Base uri for print serialization format
        private const string c_serializationPrintNamespaceBaseUri = "http://schemas.elnerex.com/MindManager/MmWord/2020/Print";

        // JSON
        private const string c_serializationFormatValue = "JSON";

        // Supported version of the format.
        private const string c_serializationVersionValue = "1";

        // Serialization attribute to hold the JSON for ExportSettings class.
        private const string c_serializationSettingsAttributeName = "Settings";

        // // Serialization attribute to hold the JSON for PrintSettings class.
        private const string c_serializationPrintSettingsAttributeName = "PrintSettings";

        // Serialization attribute to hold the type of serialization.
        private const string c_serializationFormatAttributeName = "Format";

        // Serialization attribute to hold the version of serialization.
        private const string c_serializationVersionAttributeName = "Version";

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Pass ownReader as true only when this serializer should release the reader on Dispose;
        /// otherwise the caller keeps ownership.
        /// </summary>
        internal MapSettingsSerializer(IMapReader mapReader, bool ownReader = false)
        {
            m_mapReader = mapReader;
            m_ownReader = ownReader;
        }

        #endregion Constructors

        #region Internal Properties

        /// <summary>
        /// Optional; both private helpers call it with ?. so a null logger just means errors are
        /// swallowed silently.
        /// </summary>
        internal Elnerex.AddInLibrary.ILogger Logger { get; set; }

        internal static string NamespaceExportUri
        {
            get { return c_serializationExportNamespaceBaseUri; }
        }

        internal static string NamespacePrintUri
        {
            get { return c_serializationPrintNamespaceBaseUri; }
        }

        internal static string FormatValue
        {
            get { return c_serializationFormatValue; }
        }

        internal static string VersionValue
        {
            get { return c_serializationVersionValue; }
        }

        internal static string SettingsAttributeName
        {
            get { return c_serializationSettingsAttributeName; }
        }

        internal static string PrintSettingsAttributeName
        {
            get { return c_serializationPrintSettingsAttributeName; }
        }

        internal static string FormatAttributeName
        {
            get { return c_serializationFormatAttributeName; }
        }

        internal static string VersionAttributeName
        {
            get { return c_serializationVersionAttributeName; }
        }

        #endregion Internal Properties

        #region IDisposable Members

        /// <summary>
        /// Frees the managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion IDisposable Members

        #region IExportSettingsSerializer Members

        public void Serialize(ExportSettings settings)
        {
            // Export and print settings use distinct namespaces and attribute names, so writing
            // one kind never overwrites the other.
            Serialize(settings, SettingsAttributeName, NamespaceExportUri);
        }

        public void Serialize(PrintSettings settings)
        {
            Serialize(settings, PrintSettingsAttributeName, NamespacePrintUri);
        }

        public ExportSettings DeserializeExportSettings()
        {
            var exportSettings = Deserialize<ExportSettings>(SettingsAttributeName, NamespaceExportUri);

            // The reader can yield null, for example when the stored JSON is empty, because
            // Json.NET returns null for no content; replacing it keeps callers from ever receiving
            // null.
            if (exportSettings == null)
            {
                exportSettings = new ExportSettings();
            }

            return exportSettings;
        }

        public PrintSettings DeserializePrintSettings()
        {
            var printSettings = Deserialize<PrintSettings>(PrintSettingsAttributeName, NamespacePrintUri);

            if (printSettings == null)
            {
                printSettings = new PrintSettings();
            }

            return printSettings;
        }

        private void Serialize(object settings, string settingsName, string namespaceUri)
        {
            IAttributes mapAttributes = null;

            try
            {
                var serializationValue = string.Empty;
                JsonSerializer serializer = new JsonSerializer();
                // Serialize the settings object to JSON string
                using (StringWriter writer = new StringWriter())
                {
                    serializer.Serialize(writer, settings);
                    serializationValue = writer.ToString();
                }

                // An empty JSON string means there is nothing to store, so an existing attribute
                // set is only looked up for cleanup and never created.
                if (string.IsNullOrEmpty(serializationValue))
                {
                    // Try to find the attributes in the map
                    mapAttributes = m_mapReader.FindAttributes(namespaceUri);
                }
                else
                {
                    // Create the attributes in the map if needed
                    mapAttributes = (m_mapReader as IMapWriter).Attributes(namespaceUri);
                }

                if (mapAttributes != null)
                {
                    if (string.IsNullOrEmpty(serializationValue))
                    {
                        // All three attributes are removed together so Format and Version never
                        // remain without settings.
                        mapAttributes.Delete(FormatAttributeName);
                        mapAttributes.Delete(VersionAttributeName);
                        mapAttributes.Delete(settingsName);
                    }
                    else
                    {
                        // Write the attribute values to the map
                        mapAttributes.SetValue(FormatAttributeName, FormatValue);
                        // Format and Version are stored next to the JSON so the settings value
                        // carries a label of how it was encoded.
                        mapAttributes.SetValue(VersionAttributeName, VersionValue);
                        mapAttributes.SetValue(settingsName, serializationValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // NIT-14646: We do not want to stop execution in case of non critical error.
                const string logMessage = "Error of writing settings to the map.";
                // Any failure, including a missing writer interface, is logged and swallowed so
                // settings problems do not stop the export.
                Logger?.LogException(ex, logMessage + " Non critical error, execution continues.");
            }
            finally
            {
                // Releasing in finally frees the attribute object on both the success and the
                // failure paths.
                ComUtilities.Release(mapAttributes);
                mapAttributes = null;
            }
        }

        private T Deserialize<T>(string settingsName, string namespaceUri) where T : class, new()
        {
            IAttributes mapAttributes = null;

            // This default instance is the result when no attribute set exists or when reading
            // throws.
            T settings = new T();

            try
            {
                // Try to find the attributes in the map
                mapAttributes = m_mapReader.FindAttributes(namespaceUri);

                // If attributes were found, deserialize the settings
                if (mapAttributes != null)
                {
                    // Read attribute
                    string serializationValue = mapAttributes.GetValue(settingsName);
                    JsonSerializer serializer = new JsonSerializer();

                    // Deserialize format
                    using (StringReader reader = new StringReader(serializationValue))
                    {
                        // settings.GetType() is typeof(T) here; the cast result may be null for
                        // empty JSON, which the public wrappers replace.
                        settings = serializer.Deserialize(reader, settings.GetType()) as T;
                    }
                }
            }
            catch (Exception ex)
            {
                // NIT-14646: We do not want to stop execution in case of non critical error.
                const string logMessage = "Error of reading settings from the map.";
                Logger?.LogException(ex, logMessage + " Non critical error, execution continues.");
            }
            finally
            {
                ComUtilities.Release(mapAttributes);
                mapAttributes = null;
            }

            return settings;
        }

        #endregion IExportSettingsSerializer Members

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A reader owned by the caller is never released here, but the reference is
                // dropped either way.
                if (m_ownReader)
                {
                    ComUtilities.Release(m_mapReader);
                }

                m_mapReader = null;
                Logger = null;
            }
        }

        #endregion Protected Methods
    }
}
