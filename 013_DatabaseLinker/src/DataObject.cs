/*
 * Carries the state for one DataLayer call: the connection and schema type, a connection string
 * with server and database filled in, and the provider name. It also holds three parameter tables
 * (current row, modified values, parent row), the search term and the paging settings. DataLayer
 * reads the first row of each table as parameter values, and Search and GetRelation replace or
 * reshape CurrentTable. The parameterless constructor gives every table an empty instance, and the
 * other constructors chain through it.
 */
using System.Data;

namespace DatabaseLinker
{
    internal class DataObject
    {
        Connection _connection;
        SchemaType _schemaType;
        DataTable _current;
        DataTable _modified;
        DataTable _parent;
        string _connectionString;
        string _providerName;
        string _searchTerm;
        string _schemaTypeName;
        int _limit;
        int _start;
        Relation _relation;

        /// <summary>
        /// Set by DataLayer.Search to the total number of matches, or to 0 when the count fails.
        /// </summary>
        public int maxResults;
        /// <summary>
        /// Null unless loaded from the registry or set by the caller; when it is null,
        /// DataLayer.CheckUserPassword falls back to the registry itself.
        /// </summary>
        public string username;
        public string password;

        public Relation Relation
        {
            set { _relation = value; }
            get { return _relation; }
        }

        public Connection Connection
        {
            get { return _connection; }
        }

        public SchemaType SchemaType
        {
            get { return _schemaType; }
        }

        public string SchemaTypeName
        {
            set { _schemaTypeName = value;  }
            get { return _schemaTypeName; }
        }

        /// <summary>
        /// Reads and writes the name on CurrentTable, so it follows whatever table CurrentTable
        /// holds.
        /// </summary>
        public string TableName
        {
            set { _current.TableName = value; }
            get { return _current.TableName; }
        }

        public DataTable CurrentTable
        {
            get { return _current; }
            set { _current = value; }
        }

        public DataTable ParentTable
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public DataTable ModifiedTable
        {
            get { return _modified; }
            set { _modified = value; }
        }

        public string ProviderName
        {
            get { return _providerName; }
        }

        public string ConnectionString
        {
            get { return _connectionString; }
        }

        public string SearchTerm
        {
            set
            {
                // A non-empty term is wrapped in % wildcards for the LIKE tests, so "abc" is
                // stored as "%abc%". An empty term stays empty, which makes CreateTable build no
                // search row.
                if (value != "")
                {
                    _searchTerm = "%" + value + "%";
                }
                else
                {
                    _searchTerm = value;
                }
            }
            get { return _searchTerm; }
        }

        /// <summary>
        /// 0 turns paging off in both LimitResults overloads.
        /// </summary>
        public int Limit
        {
            get { return _limit; }
            set { _limit = value; }
        }

        /// <summary>
        /// A 1-based page number when DataLayer pages, otherwise a 1-based row position.
        /// </summary>
        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        /// <summary>
        /// Empty tables rather than null let the Rows.Count checks in DataLayer's query methods
        /// run.
        /// </summary>
        public DataObject()
        {
            _current = new DataTable();
            _modified = new DataTable();
            _parent = new DataTable();
            _searchTerm = "";
            _start = 0;
            _limit = 0;
        }

        /// <summary>
        /// Loads saved credentials for a named connection and fills {server} and {database} in the
        /// schema's connection string. An empty server or database leaves its placeholder for later
        /// code.
        /// </summary>
        public DataObject(Connection connection, SchemaType schemaType) 
            : this()
        {
            _connection = connection;
            _schemaType = schemaType;
            // Saved credentials are looked up only for a named connection; otherwise username and
            // password stay null.
            if (connection.uri != string.Empty)
            {
                username = Elnerex.Utility.LoadFromReg(connection.uri.Replace(DatabaseLinker.UriConnection + ".", ""), DatabaseLinker.RegistryUsername);
                password = Elnerex.Utility.LoadFromReg(connection.uri.Replace(DatabaseLinker.UriConnection + ".", ""), DatabaseLinker.RegistryPassword);
            }
            _connectionString = _schemaType.connectionString;
            _connectionString = _connection.server != "" ? _connectionString.Replace(DatabaseLinker.WildcardServer, _connection.server) : _connectionString;
            _connectionString = _connection.database != "" ? _connectionString.Replace(DatabaseLinker.WildcardDatabase, _connection.database) : _connectionString;
            _providerName = _schemaType.providerName;
        }

        public DataObject(Connection connection, SchemaType schemaType, string schemaTypeName) 
            : this(connection, schemaType)
        {
            SchemaTypeName = schemaTypeName;
        }

        public DataObject(Connection connection, SchemaType schemaType, DataTable currentData)
            : this(connection, schemaType)
        {
            // Replaces the empty current table with the given one, whose first row then supplies
            // parameter values.
            _current = currentData;
        }
    }
}
