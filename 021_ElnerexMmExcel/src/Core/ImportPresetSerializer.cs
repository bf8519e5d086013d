/*
 * Saves an import preset to a JSON file and loads it back, logging failures through the optional
 * Logger instead of throwing. The constructor fixes the file path, and both directions use it.
 * Writing uses Json.NET's default handling. Reading registers two converters that rebuild column
 * and level entries from their "Type" value, so those entries come back as the objects
 * ImportLayout.BuildDataColumn creates.
 */
using System;
using System.IO;

using Elnerex.AddInLibrary;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elnerex.MmExcel.Core
{
    internal class ImportPresetSerializer : IImportPresetSerializer
    {
        internal ILogger Logger { get; set; }

        private readonly string m_path = string.Empty;

        internal ImportPresetSerializer(string path)
        {
            m_path = path;
        }

        /// <summary>
        /// Creates or overwrites the file. Returns false after logging if any step throws, and true
        /// otherwise.
        /// </summary>
        public bool Serialize(ImportPreset preset)
        {
            bool res = true;
            try
            {
                var serializer = new JsonSerializer();
                using (var writer = File.CreateText(m_path))
                    serializer.Serialize(writer, preset);
            }
            catch (Exception ex)
            {
                var message = "Error of writing preset settings to file: \"" + m_path + "\".";
                Logger?.LogException(ex, message);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Returns null if the file can't be opened or parsed, or if the JSON root is not an
        /// ImportPreset.
        /// </summary>
        public ImportPreset Deserialize()
        {
            ImportPreset preset = null;
            try
            {
                var serializer = new JsonSerializer();
                serializer.Converters.Add(new DataColumnReadConverter());
                serializer.Converters.Add(new LevelReadConverter());
                using (var reader = File.OpenText(m_path))
                    preset = serializer.Deserialize(reader, typeof(ImportPreset)) as ImportPreset;
            }
            catch (Exception ex)
            {
                var message = "Error of reading preset settings from file: \"" + m_path + "\".";
                Logger?.LogException(ex, message);
            }
            return preset;
        }

        public class DataColumnReadConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(ImportLayout.DataColumn);
            }

            /// <summary>
            /// With CanWrite false, the serializer writes these objects with its default handling,
            /// so only reading is customised.
            /// </summary>
            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Returns null if "Type" is absent or doesn't parse as an ImportColumnType. Otherwise
            /// it builds the object for that type and fills its members from the loaded JSON
            /// object. A fresh reader from CreateReader is used because JObject.Load has already
            /// consumed the original one.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                object res = null;
                ImportColumnType type = ImportColumnType.Topic;
                var jsonObject = JObject.Load(reader);
                if (jsonObject["Type"] != null && 
                    Enum.TryParse(jsonObject["Type"].Value<string>(), out type))
                {
                    res = ImportLayout.BuildDataColumn(type);
                    if (res != null)
                        serializer.Populate(jsonObject.CreateReader(), res);
                }
                return res;
            }
        }
        /// <summary>
        /// Inherits ReadJson, so Level entries are also created by BuildDataColumn from their
        /// "Type" value.
        /// </summary>
        public class LevelReadConverter : DataColumnReadConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(ImportLayout.Level);
            }
        }
    }
}
