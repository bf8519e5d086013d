using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Interop = Elnerex.MindManager.Interop;
using Microsoft.Win32;
using Elnerex;

using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// Connection object
    /// </summary>
    [Serializable()]
    public class Connection : ICloneable, IComparable
    {
        #region Variables and properties
        /// <summary>
        /// Designation for the connection
        /// </summary>
        [XmlAttribute]
        public string uri;
        /// <summary>
        /// Display name; AddConnection may change it by adding a number suffix so names stay unique
        /// among loaded connections.
        /// </summary>
        [XmlAttribute]
        public string name;
        /// <summary>
        /// Holds the uri of a schema type; a connection loads only when a schema type with this uri
        /// exists.
        /// </summary>
        [XmlAttribute]
        public string type;
        [XmlAttribute]
        public bool enabled;
        [XmlElement("Server")]
        public string server;
        [XmlElement("Database")]
        public string database;

        /// <summary>
        /// Holds only the tables marked hidden in the configuration map, not every table in the
        /// database.
        /// </summary>
        [XmlArrayItem("Table")]
        public List<string> Tables;
        public List<Relation> Relations;
        public List<Column> Columns;
        public List<TopicTitle> TopicTitles;
        #endregion

        #region Connection
        /// <summary>
        /// Constructor
        /// </summary>
        public Connection()
        {
            Tables = new List<string>();
            Relations = new List<Relation>();
            Columns = new List<Column>();
            TopicTitles = new List<TopicTitle>();
            // Defaults apply to fields absent from the XML; strings start empty rather than null.
            enabled = true;
            uri = String.Empty;
            name = String.Empty;
            type = String.Empty;
            database = String.Empty;
            server = String.Empty;
        }
        #endregion

        #region ContainsBasicColumns()
        public bool ContainsBasicColumns(string tableName)
        {
            foreach (Column column in Columns)
            {
                if (column.tableName == tableName)
                {
                    if(column.basic)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region  ContainsHeaderColumns()
        /// <summary>
        /// Checks TopicTitles, which has an entry for each table with any flagged column, including
        /// tables with basic but no header columns.
        /// </summary>
        public bool ContainsHeaderColumns(string tableName)
        {
            foreach (TopicTitle column in TopicTitles)
            {
                if (column.tableName == tableName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region ContainsTable()
        public bool ContainsTable(string tableName)
        {
            foreach(string table in Tables)
            {
                if (table == tableName)
                    return true;
            }
            return false;
        }
        #endregion

        #region ContainsRelation()
        /// <summary>
        /// Only matches relations where the table is on the primary side; ContainsRelationBothWays
        /// checks both sides.
        /// </summary>
        public bool ContainsRelation(string tableName)
        {
            foreach (Relation relation in Relations)
            {
                if (relation.primaryTable == tableName)
                    return true;
            }
            return false;
        }
        #endregion

        #region ContainsRelationBothWays()
        public bool ContainsRelationBothWays(string tableName)
        {
            foreach (Relation relation in Relations)
            {
                if ((relation.primaryTable == tableName) || (relation.foreignTable == tableName))
                    return true;
            }
            return false;
        }
        #endregion

        #region ContainsRelation()
        /// <summary>
        /// A relation counts as present only if all five fields match, including the name.
        /// </summary>
        public bool ContainsRelation(Relation relation)
        {
            foreach (Relation temp in Relations)
            {
                if (temp.foreignKey == relation.foreignKey)
                {
                    if (temp.primaryKey == relation.primaryKey)
                    {
                        if (temp.foreignTable == relation.foreignTable)
                        {
                            if (temp.primaryTable == relation.primaryTable)
                            {
                                if (temp.relationName == relation.relationName)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region IsBasicColumn()
        public bool IsBasicColumn(string tableName, string columnName)
        {
            foreach (Column column in Columns)
            {
                if (column.columnName == columnName)
                {
                    if (column.tableName == tableName)
                    {
                        if(column.basic)
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region GetTopicTitle()
        public string GetTopicTitle(string tableName)
        {
            foreach (TopicTitle topicTitle in TopicTitles)
            {
                if (tableName == topicTitle.tableName)
                    return topicTitle.value;
            }
            return null;
        }
        #endregion

        #region GetRelation()
        public Relation GetRelation(string uri)
        {
            foreach (Relation relationship in Relations)
            {
                if (relationship.uri == uri)
                    return relationship;
            }
            return null;
        }
        #endregion

        #region GetRelation()
        /// <summary>
        /// Returns the first relation between the pair in the primary-to-foreign direction; other
        /// relations between the same tables are not returned.
        /// </summary>
        public Relation GetRelation(string primaryTable, string foreignTable)
        {
            foreach (Relation relationship in Relations)
            {
                if (relationship.primaryTable == primaryTable)
                {
                    if (relationship.foreignTable == foreignTable)
                    {
                        return relationship;
                    }            
                }
            }
            return null;
        }
        #endregion

        #region ToString()
        public override string ToString()
        {
            return this.name;
        }
        #endregion

        #region AddConnection()
        /// <summary>
        /// Method for adding a connection to the global Connection list
        /// </summary>
        /// <param name="connection">Connection to be added</param>
        /// <param name="save">Defines if the connection is to be saved</param>
        /// <returns>True if the connection was added</returns>
        public static bool AddConnection(Connection connection, bool save)
        {
            if (connection != null)
            {
                bool connectionExists = Connection.HasConnection(Component.connections, connection.uri);
                bool schemaTypeExists = SchemaType.HasSchemaType(Component.schemaTypes, connection.type);
                // The rename happens before the duplicate and schema checks, so even a rejected
                // connection can come back with a changed name.
                if (Connection.CheckConnectionName(connection.name))    //  If there already is a connection with the same name, add a suffix to the name
                {
                    connection.name = Connection.GetConnectionName(connection.name);
                }
                // The non-short-circuit & evaluates both flags; the result is the same as &&,
                // because both are plain bool values.
                if (!connectionExists & schemaTypeExists)    // Connection can be added only if there is not a connection with the same uri and if the schema type exists
                {
                    Component.connections.Add(connection);
                    if (save)
                    {
                        SaveConnection(connection, Utility.UserDir + DatabaseLinker.FolderConnection + "\\" + connection.uri.Replace(DatabaseLinker.UriConnection + ".", String.Empty) + DatabaseLinker.ExtensionConnection);
                    }
                }
                // False when the uri already exists, the schema type is missing, or the connection
                // is null.
                return !connectionExists & schemaTypeExists;
            }
            return false;
        }
        #endregion

        #region SaveConnection()
        /// <summary>
        /// Method for saving a connection to a file
        /// </summary>
        /// <param name="connection">Connection to be saved</param>
        /// <param name="fileName">Path and name of the file that will hold the connection information</param>
        public static void SaveConnection(Connection connection, string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Connection));
                // The writer is not in a using block, so if Serialize throws, the file stays open
                // until the writer is garbage collected.
                TextWriter textWriter = new StreamWriter(fileName);
                serializer.Serialize(textWriter, connection);
                textWriter.Close();
            }
            catch
            {
                Utility.ShowWarning(Resources.ErrorSaveConnection);
            }
        }
        #endregion

        #region LoadConnection()
        /// <summary>
        /// Method for loading a Connection file
        /// </summary>
        /// <param name="fileName">Path and name of a Connection file</param>
        /// <returns>Loaded connection, or null if the file could not be read</returns>
        public static Connection LoadConnectionFile(string fileName)
        {
            Connection connection = null;

            try
            {
                // Every failure is swallowed without a warning and gives null, which AddConnection
                // then ignores.
                XmlSerializer serializer = new XmlSerializer(typeof(Connection));
                TextReader textReader = new StreamReader(fileName);
                connection = (Connection)serializer.Deserialize(textReader);
                textReader.Close();
            }
            catch
            {
            }
            return connection;
        }
        #endregion

        #region GetConnection()
        /// <summary>
        /// Method for getting a connection from its uri
        /// </summary>
        /// <param name="connectionName">Connection uri</param>
        /// <returns>Connection</returns>
        public static Connection GetConnection(string connectionName)
        {
            foreach (Connection connection in Component.connections)
            {
                if (connection.uri == connectionName)
                {
                    return connection;
                }
            }
            return null;
        }
        #endregion

        #region HasConnection()
        /// <summary>
        /// Method for checking if a list of connections already contains a certain uri
        /// </summary>
        /// <param name="connections">List of connection to be checked</param>
        /// <param name="connectionName">Connection uri</param>
        /// <returns>True if connection uri is present in the connection list</returns>
        public static bool HasConnection(List<Connection> connections, string connectionName)
        {
            foreach (Connection item in connections)
            {
                if (item.uri == connectionName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region CheckConnectionName()
        /// <summary>
        /// Method for checking if a connection name already exists
        /// </summary>
        /// <param name="name">The connection name</param>
        public static bool CheckConnectionName(string name)
        {
            foreach (Connection connection in Component.connections)
            {
                if (connection.name == name)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region GetConnectionName()
        /// <summary>
        /// Method for returning a connection name with a suffix that is not used yet
        /// </summary>
        /// <param name="name">The connection name</param>
        public static string GetConnectionName(string name)
        {
            int suffix = 1;
            string tmp = String.Empty;
            bool exists = true;

            // Tries "name 1", "name 2" and so on; if "Db" and "Db 1" are taken, this returns "Db
            // 2".
            while (exists)
            {
                tmp = name + " " + suffix.ToString();
                exists = Connection.CheckConnectionName(tmp);
                suffix++;
            }
            return tmp;
        }
        #endregion

        #region Clone()
        /// <summary>
        /// Methof for cloning a connection object
        /// </summary>
        /// <returns>Copy of the connection</returns>
        public object Clone()
        {
            // A deep copy: relations, columns and titles are cloned one by one, so editing the
            // copy leaves the original's lists unchanged.
            Connection connection = new Connection();
            connection.uri = this.uri;
            connection.name = this.name;
            connection.type = this.type;
            connection.enabled = this.enabled;
            connection.server = this.server;
            connection.database = this.database;

            foreach (Relation relation in this.Relations)
            {
                connection.Relations.Add((Relation)relation.Clone());
            }
            foreach (Column column in this.Columns)
            {
                connection.Columns.Add((Column)column.Clone());
            }
            foreach (TopicTitle topicTitle in this.TopicTitles)
            {
                connection.TopicTitles.Add((TopicTitle)topicTitle.Clone());
            }
            foreach (string table in this.Tables)
            {
                connection.Tables.Add(table);
            }
            return connection;
        }
        #endregion

        #region CompareTo()
        /// <summary>
        /// Method for comparing two objects
        /// </summary>
        /// <param name="obj">Object to be compared with this object</param>
        /// <returns>Result of comparing the names of both connections</returns>
        public int CompareTo(object obj)
        {
            if (obj is Connection)
            {
                Connection connection = (Connection)obj;
                // Compares by name with the current culture; CompareTo throws for anything that is
                // not a Connection.
                return this.ToString().CompareTo(connection.ToString());
            }
            throw new ArgumentException();
        }
        #endregion
    }
}
