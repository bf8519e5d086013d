using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Elnerex;

using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// Configuration file object
    /// </summary>
    [Serializable]
    public class Configuration
    {
        /// <summary>
        /// External connections
        /// </summary>
        public List<Connection> Connections;
        /// <summary>
        /// External schema types
        /// </summary>
        public List<SchemaType> SchemaTypes;

        #region Public methods
        #region Configuration()
        /// <summary>
        /// Configuration file object constructor
        /// </summary>
        public Configuration()
        {
            Connections = new List<Connection>();
            SchemaTypes = new List<SchemaType>();
        }
        #endregion

        #region AddSchemaType()
        /// <summary>
        /// Adds a schema type to the collection
        /// </summary>
        /// <param name="schemaType">Schema type to be added</param>
        public void AddSchemaType(SchemaType schemaType)
        {
            // Null is ignored; a schema type whose uri is already in the list is not added again.
            if (schemaType != null)
            {
                if (!SchemaType.HasSchemaType(SchemaTypes, schemaType.uri))
                {
                    SchemaTypes.Add(schemaType);
                }
            }
        }
        #endregion

        #region AddConnection()
        /// <summary>
        /// Adds a connection to the collection
        /// </summary>
        /// <param name="connection">Connection to be added</param>
        public void AddConnection(Connection connection)
        {
            // Null is ignored; a connection whose uri is already in the list is not added again.
            if (connection != null)
            {
                if (!Connection.HasConnection(Connections, connection.uri))
                {
                    Connections.Add(connection);
                }
            }
        }
        #endregion

        #region SaveConfiguration
        /// <summary>
        /// Class method for saving the XML configuration file
        /// </summary>
        /// <param name="configuration">Configuration file to be saved</param>
        /// <param name="fileName">Path and name of the configurations file</param>
        public static void SaveConfiguration(Configuration configuration, string fileName)
        {
            // A failure of any kind, whether path, permission or serialization, only shows a
            // warning; the caller is not told the save failed.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                // The writer is not in a using block, so if Serialize throws, the file stays open
                // until the writer is garbage collected.
                TextWriter textWriter = new StreamWriter(fileName);
                serializer.Serialize(textWriter, configuration);
                textWriter.Close();
            }
            catch
            {
                Utility.ShowWarning(Resources.ErrorSaveConfiguration);
            }
        }
        #endregion

        #region LoadConfiguration
        /// <summary>
        /// Class methods for loading the configuration file object
        /// </summary>
        /// <param name="fileName">Path and name of the configuration file</param>
        /// <returns>Returns a configuration file object</returns>
        public static Configuration LoadConfiguration(string fileName)
        {
            // Returns null after a read failure, once the warning has been shown, so callers must
            // check for null.
            Configuration configuration = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                TextReader textReader = new StreamReader(fileName);
                configuration = (Configuration)serializer.Deserialize(textReader);
                textReader.Close();
            }
            catch
            {
                Utility.ShowWarning(Resources.ErrorLoadConfiguration);
            }

            return configuration;
        }
        #endregion
        #endregion
    }
}
