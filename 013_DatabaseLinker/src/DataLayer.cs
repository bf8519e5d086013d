/*
 * Builds SQL text for searching, selecting, relating, updating and deleting rows described by a
 * DataObject. It binds positional parameters read from the first row of the object's tables and
 * runs the command through an ADO.NET provider factory chosen by name. Builders append
 * "@ParameterN" placeholders and leave the static count at the next free index. AddParameters,
 * called from Query, Query1 and Execute, numbers parameters in the same table order: CurrentTable
 * then ParentTable, or ModifiedTable then CurrentTable. Paging goes either into the SQL as a LIMIT
 * clause or is applied by trimming the returned rows, chosen by the schema's limit option. Query
 * failures come back as a table named Error in a fixed error namespace rather than as exceptions.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;
using System.IO;

namespace DatabaseLinker
{
    internal static class DataLayer
    {
        /// <summary>
        /// Shared between calls. BuildSql and BuildSqlLike set it to the number of columns they
        /// just wrote, and AddParameters sets it to the index after its last parameter. The next
        /// builder or AddParameters call reads it as its starting index, so it must come straight
        /// after the call that set it, with nothing in between that changes it.
        /// </summary>
        private static int count;


        /// <summary>
        /// Maps a column's CLR type to a DbType; TimeSpan is sent as DateTime. A type not in the
        /// table is sent as Object.
        /// </summary>
        private static DbType GetDbType(Type currentType)
        {
            // Keys match exact Type objects, so a column type missing from this table, such as
            // byte, falls through to DbType.Object.
            Hashtable hashtbl = new Hashtable()
                        {
                        {typeof(short), DbType.Int16 },
                        {typeof(int), DbType.Int32 },
                        {typeof(long), DbType.Int64},
                        {typeof(ushort), DbType.UInt16},
                        {typeof(uint), DbType.UInt32},
                        {typeof(ulong), DbType.UInt64},
                        {typeof(decimal), DbType.Decimal},
                        {typeof(double), DbType.Double},
                        {typeof(float), DbType.Single},
                        {typeof(bool), DbType.Boolean },
                        {typeof(DateTime), DbType.DateTime },
                        {typeof(TimeSpan), DbType.DateTime },
                        {typeof(string), DbType.String },
                        {typeof(Guid), DbType.Guid }
                        };
            return hashtbl.ContainsKey(currentType) ? (DbType)hashtbl[currentType] : DbType.Object;
        }

        /// <summary>
        /// Creates one input parameter per primary key column, or per column when the table has no
        /// primary key, named Parameter{start}, Parameter{start+1}, and so on in column order, with
        /// values read from row 0. Callers check Rows.Count first because row 0 must exist.
        /// Example: a two-key table with start 0 yields Parameter0 and Parameter1 and leaves count
        /// at 2, so a following call for another table starts at Parameter2, matching the
        /// placeholders BuildSql wrote.
        /// </summary>
        private static DbParameter[] AddParameters(DbProviderFactory factory, DataTable table, int start)
        {
            //select the primary key(s)
            //if none then use all columns
            DataColumn[] parentKeys = table.PrimaryKey;
            if (table.PrimaryKey.Length == 0)
            {
                parentKeys = new DataColumn[table.Columns.Count];
                table.Columns.CopyTo(parentKeys, 0);
            }

            DbParameter[] parameters = new DbParameter[parentKeys.Length];
            for (int i = 0; i < parentKeys.Length; i++)
            {
                DbParameter parameter = factory.CreateParameter();
                parameter.ParameterName = "Parameter" + start;
                parameter.Direction = System.Data.ParameterDirection.Input;
                parameter.Value = table.Rows[0][parentKeys[i].ColumnName];
                parameter.DbType = GetDbType(parentKeys[i].DataType);
                parameters[i] = parameter;
                start++;
            }
            count = start;
            return parameters;
        }

        /// <summary>
        /// Turns the search term into a one-row parameter table. With a term, it copies the schema,
        /// keeps only string columns and fills each with the term, so BuildSqlLike and
        /// AddParameters walk the same columns. With an empty term the result has no columns and no
        /// rows; with no string columns it has no row. The table name is kept so SQL built from the
        /// result targets the same table.
        /// </summary>
        private static DataTable CreateTable(DataTable table, DataObject data)
        {
            DataTable t = new DataTable();
            if (data.SearchTerm != string.Empty)
            {
                t = table.Clone();
                for (int i = 0; i < t.Columns.Count; i++)
                {
                    if (t.Columns[i].DataType != typeof(string))
                    {
                        // Decrementing i re-checks the column that shifts into this index after
                        // the removal.
                        t.Columns.Remove(t.Columns[i--]);
                    }
                }
                if (t.Columns.Count > 0)
                {
                    object[] objs = new object[t.Columns.Count];
                    for (int i = 0; i < t.Columns.Count; i++)
                    {
                        objs[i] = data.SearchTerm;
                    }
                    t.Rows.Add(objs);
                }
            }
            t.TableName = table.TableName;
            return t;
        }

        /// <summary>
        /// Client-side paging, used only when Limit is set and the schema says the server takes no
        /// LIMIT clause. It works on a copy, so the queried table is left as is. With paging, Start
        /// is a page number: Start 3 and Limit 10 skip 20 rows and keep the next 10. Without
        /// paging, Start is a 1-based row, so Start 3 skips 2 rows.
        /// </summary>
        private static DataTable LimitResults(DataTable table, DataObject data, bool paging)
        {
            DataTable t;
            t = table.Copy();
            if (data.Limit != 0 && !data.SchemaType.Options.limit)
            {
                int start = paging ? (data.Start - 1) * data.Limit : data.Start - 1;
                int end = data.Limit;
                while (start > 0 && t.Rows.Count > 0)
                {
                    t.Rows.RemoveAt(0);
                    start--;
                }
                // Removes the row at position Limit repeatedly until exactly Limit rows remain.
                while (t.Rows.Count > end && t.Rows.Count > 0)
                {
                    t.Rows.RemoveAt(end);
                }

            }
            return t;
        }

        /// <summary>
        /// Server-side counterpart of the table overload. It acts only when the schema's limit
        /// option is set, so for a given DataObject at most one of the two overloads changes
        /// anything. Start 2, Limit 25 and paging give " LIMIT 25, 25", with the offset first and
        /// the row count second.
        /// </summary>
        private static string LimitResults(string value, DataObject data, bool paging)
        {
            string t = value;
            if (data.Limit != 0 && data.SchemaType.Options.limit)
            {
                int start = paging ? (data.Start - 1) * data.Limit : data.Start - 1;
                int end = data.Limit;
                t += " LIMIT " + start + ", " + data.Limit;
            }
            return t;
        }

        /// <summary>
        /// Wraps an identifier in the schema type's opening and closing quote strings before it is
        /// placed in SQL.
        /// </summary>
        private static string Enclose(string value, DataObject data)
        {
            string start = data.SchemaType.Options.encloseStart;
            string end = data.SchemaType.Options.encloseEnd;
            value = start + value + end;
            return value;
        }

        private static string BuildSqlLike(DataTable table, string sql, string conjuntion, DataObject data, int start)
        {
            count = table.Columns.Count;
            for (int i = 0; i < count; i++)
            {
                sql += Enclose(table.Columns[i].ColumnName, data) + " LIKE @Parameter" + start + conjuntion;
                start++;
            }
            sql = count > 0 ? sql.Remove(sql.Length - conjuntion.Length) : sql.Remove(sql.Length - 7);
            return sql;
        }

        private static string BuildSql(DataTable table, string sql, string conjuntion, DataObject data, int start)
        {
            //select the primary key(s)
            //if none then use all columns
            DataColumn[] primaryKeys = table.PrimaryKey;
            if (table.PrimaryKey.Length == 0)
            {
                primaryKeys = new DataColumn[table.Columns.Count];
                table.Columns.CopyTo(primaryKeys, 0);
            }

            count = primaryKeys.Length;
            for (int i = 0; i < count; i++)
            {
                sql += Enclose(table.TableName, data) + "." + Enclose(primaryKeys[i].ColumnName, data) + " = @Parameter" + start + conjuntion;
                start++;
            }
            sql = count > 0 ? sql.Remove(sql.Length - conjuntion.Length) : sql;
            return sql;
        }

        /// <summary>
        /// Fills the {username} and {password} placeholders from the values on the data object, else
        /// from the registry entry named by the connection URI. A null value leaves the placeholder
        /// in place.
        /// </summary>
        private static string CheckUserPassword(DataObject data, string connectionstring)
        {
            if (connectionstring.Contains(DatabaseLinker.WildcardUsername))
            {
                // The registry entry name is the connection URI with the UriConnection prefix and
                // its following dot removed.
                string user = data.username == null 
                    ? Elnerex.Utility.LoadFromReg(data.Connection.uri.Replace(DatabaseLinker.UriConnection + ".", ""), DatabaseLinker.RegistryUsername)
                    : data.username;
                if (user != null)
                {
                    connectionstring = connectionstring.Replace(DatabaseLinker.WildcardUsername, user);
                }
            }
            if (connectionstring.Contains(DatabaseLinker.WildcardPassword))
            {
                string password = data.password == null
                    ? Elnerex.Utility.LoadFromReg(data.Connection.uri.Replace(DatabaseLinker.UriConnection + ".", ""), DatabaseLinker.RegistryPassword)
                    : data.password;
                if (password != null)
                {
                    connectionstring = connectionstring.Replace(DatabaseLinker.WildcardPassword, password);
                }
            }
            return connectionstring;
        }

        public static DataTable GetRelation(DataObject data)
        {
            string sql = "";
            if (data.Relation.foreignTable == data.Relation.primaryTable)
            {
                // if the same table
                sql = "SELECT * FROM " + Enclose(data.Relation.primaryTable, data) + " WHERE ";

                sql += Enclose(data.Relation.foreignKey, data) + " = (SELECT " + Enclose(data.Relation.primaryKey, data) + " FROM " +
                    Enclose(data.Relation.primaryTable, data) + " WHERE ";
                sql = BuildSql(data.CurrentTable, sql, " AND ", data, 0) + ")";
            }
            else
            {
                sql = "SELECT * FROM " + Enclose(data.Relation.foreignTable, data) + " WHERE ";
                sql += Enclose(data.Relation.foreignTable, data) + "." + Enclose(data.Relation.foreignKey, data) + " = @Parameter0";

                // Clearing the primary key and removing every column except the relation's primary
                // key leaves CurrentTable with one column. AddParameters then binds exactly one
                // parameter, Parameter0, holding this row's key value. The caller's CurrentTable
                // is changed in place.
                data.CurrentTable.PrimaryKey = null;
                //remove the non keys from the colum collection so they will only display here
                for (int i = 0; i < data.CurrentTable.Columns.Count; i++)
                {
                    if (data.CurrentTable.Columns[i].ColumnName != data.Relation.primaryKey)
                    {
                        data.CurrentTable.Columns.Remove(data.CurrentTable.Columns[i--].ColumnName);
                    }
                }
            }

            sql = LimitResults(sql, data, false);
            DataTable table = Query(sql, data);
            return LimitResults(table, data, false);
        }

        /// <summary>
        /// Reports whether the current and parent rows are linked by data.Relation, as a one-cell
        /// table. For a self-referencing relation it computes 1 or 0 locally; otherwise it takes a
        /// count from the database.
        /// </summary>
        public static DataTable CheckRelation(DataObject data)
        {
            string sql = "";
            DataTable result = new DataTable();

            if (data.Relation.foreignTable == data.Relation.primaryTable)
            {
                result.Columns.Add(new DataColumn("EXPR", typeof(int)));
                string pkValueCurrent = data.CurrentTable.Rows[0][data.Relation.primaryKey].ToString();
                string fkValueCurrent = data.CurrentTable.Rows[0][data.Relation.foreignKey].ToString();
                string pkValueParent = data.ParentTable.Rows[0][data.Relation.primaryKey].ToString();
                string fkValueParent = data.ParentTable.Rows[0][data.Relation.foreignKey].ToString();
                // Values are compared as strings and in both directions, so either row may be the
                // parent of the other.
                if (pkValueCurrent == fkValueParent || fkValueCurrent == pkValueParent)
                {
                    result.Rows.Add(1);
                }
                else
                {
                    result.Rows.Add(0);
                }
                return result;
            }

            sql = "SELECT COUNT(*) FROM " + Enclose(data.Relation.foreignTable, data) + " INNER JOIN " + Enclose(data.Relation.primaryTable, data) + " ON (";
            sql += Enclose(data.Relation.foreignTable, data) + "." + Enclose(data.Relation.foreignKey, data) + " = " + Enclose(data.Relation.primaryTable, data) + "." + Enclose(data.Relation.primaryKey, data);
            sql += ") WHERE ";
            sql = BuildSql(data.CurrentTable, sql, " AND ", data, 0);
            sql += " AND ";
            // The parent's placeholders start where the current table's stopped, because count
            // holds the current table's key count here. Query binds CurrentTable from 0 and
            // ParentTable from the index AddParameters leaves, which gives the same numbering.
            sql = BuildSql(data.ParentTable, sql, " AND ", data, count);
            result = Query(sql, data);

            return result;
        }

        /// <summary>
        /// Runs a paged text search. It reads the table's columns with a zero-row query and
        /// replaces CurrentTable with the one-row search table from CreateTable. It stores the
        /// total match count in maxResults, then fetches the requested page with LIKE tests joined
        /// by OR.
        /// </summary>
        public static DataTable Search(DataObject data)
        {
            string sql = "SELECT * FROM " + Enclose(data.CurrentTable.TableName, data) + " WHERE ";
            DataTable emptyTable = GetColumns(data);
            emptyTable.TableName = data.CurrentTable.TableName;
            data.CurrentTable = CreateTable(emptyTable, data);

            // This local count is the COUNT(*) result table, not the static parameter counter;
            // BuildSqlLike below still uses the static one.
            DataTable count = GetCount(data);
            try
            {
                data.maxResults = Convert.ToInt32(count.Rows[0].ItemArray[0].ToString());
            }
            catch
            {
                // A failed count, such as the Error table, which has no rows, leaves maxResults at
                // 0 instead of throwing.
                data.maxResults = 0;
            }

            sql = BuildSqlLike(data.CurrentTable, sql, " OR ", data, 0);
            sql = LimitResults(sql, data, true);
            DataTable data1 = Query(sql, data);
            return LimitResults(data1, data, true);
        }

        /// <summary>
        /// Uses the same LIKE filter as Search but adds no LIMIT, so the count covers matches on
        /// all pages.
        /// </summary>
        public static DataTable GetCount(DataObject data)
        {
            string sql = "SELECT COUNT(*) FROM " + Enclose(data.CurrentTable.TableName, data) + " WHERE ";
            sql = BuildSqlLike(data.CurrentTable, sql, " OR ", data, 0);
            return Query(sql, data);
        }

        public static DataTable GetColumns(DataObject data)
        {
            // The always-false condition returns no rows, only the column schema. Query1 is used
            // so that a failure is not reported to the user.
            string sql = "SELECT * FROM " + Enclose(data.CurrentTable.TableName, data) + " WHERE 1 = 0";
            return Query1(sql, data);
        }

        /// <summary>
        /// Fetches rows matching CurrentTable's key values, or all its values when it has no key,
        /// with non-paged limits.
        /// </summary>
        public static DataTable Select(DataObject data)
        {
            string sql = "SELECT * FROM " + Enclose(data.CurrentTable.TableName, data) + " WHERE ";
            sql = BuildSql(data.CurrentTable, sql, " AND ", data, 0);
            sql = LimitResults(sql, data, false);
            DataTable data1 = Query(sql, data);
            return LimitResults(data1, data, false);
        }

        public static DataTable Insert(DataObject data)
        {
            string sql = "INSERT INTO " + Enclose(data.CurrentTable.TableName, data);
            return Query(sql, data);
        }

        public static void Update(DataObject data)
        {
            // For file-based sources the update is refused with a warning when the file is missing
            // or read-only.
            if (data.SchemaType.serverType == ServerType.File)
            {
                FileInfo file = new FileInfo(data.Connection.server);
                if (!file.Exists || file.IsReadOnly)
                {
                    Elnerex.Utility.ShowWarning(Properties.Resources.ErrorUpdateReadOnly);
                    return;
                }
            }
            string sql = "UPDATE " + Enclose(data.CurrentTable.TableName, data) + " SET ";
            // The SET list uses Parameter0 onward for ModifiedTable's columns, and count then
            // holds their number, so the WHERE placeholders continue after them. Execute binds
            // ModifiedTable first and CurrentTable next, in the same order.
            sql = BuildSql(data.ModifiedTable, sql, ", ", data, 0);
            sql += " WHERE ";
            sql = BuildSql(data.CurrentTable, sql, " AND ", data, count);
            Execute(sql, data);
        }

        public static void Delete(DataObject data)
        {
            string sql = "DELETE FROM " + Enclose(data.CurrentTable.TableName, data) + " WHERE ";
            sql = BuildSql(data.CurrentTable, sql, " AND ", data, 0);
            Execute(sql, data);
        }

        /// <summary>
        /// Returns the sorted names from a schema collection, or null when GetSchema returned its
        /// error table. It applies the schema type's restrictions as a row filter and drops entries
        /// listed as hidden. Names are read from the schema type's mapped column.
        /// </summary>
        public static object[] GetSchemaWithRestrictions(DataObject data)
        {
            DataTable schema = GetSchema(data);
            if (schema.Namespace != "uri:elnerex.dblinker.error")
            {
                string filter = "";
                if (schema.Rows.Count > 0)
                {
                    schema.DefaultView.RowFilter = filter;
                    foreach (Restriction restriction in data.SchemaType[data.SchemaTypeName].Restrictions)
                    {
                        // A restriction on a column already in the filter is joined with OR, and a
                        // new column with AND. Every restriction starts with a conjunction, so the
                        // Substring below strips the leading " AND ". Example: A='x', A='y', B='z'
                        // give "A = 'x' OR A = 'y' AND B = 'z'".
                        string conjunct = filter.Contains(restriction.columnName) ? " OR " : " AND ";
                        filter += conjunct + restriction.columnName + " = '" + restriction.columnValue + "'";
                        // Server, database and user placeholders in the restriction values are
                        // filled from the connection on every pass.
                        filter = filter.Replace(DatabaseLinker.WildcardServer, data.Connection.server);
                        filter = filter.Replace(DatabaseLinker.WildcardDatabase, data.Connection.database);
                        filter = filter.Replace(DatabaseLinker.WildcardUsername, data.username);
                    }
                    filter = filter.Length > 0 ? filter.Substring(5, filter.Length - 5) : filter;
                }
                try
                {
                    // An exception from a filter the view cannot use is swallowed, and the listing
                    // continues.
                    schema.DefaultView.RowFilter = filter;
                }
                catch { }

                // Deleting a row through the view removes it from the view and shifts later rows
                // down, so each deletion steps i back to re-read the same position.
                for (int i = 0; i < schema.DefaultView.Count; i++)
                {
                    if (data.SchemaTypeName == DatabaseLinker.SchemaTypeDatabases)
                    {
                        foreach (string tableNames in data.SchemaType.HideData.Databases)
                        {
                            if (tableNames == schema.DefaultView[i].Row[data.SchemaType[data.SchemaTypeName].columnMapping].ToString())
                            {
                                schema.DefaultView[i--].Delete();
                                break;
                            }
                        }
                    }

                    if (data.SchemaTypeName == DatabaseLinker.SchemaTypeTables)
                    {
                        //remove tables defined in the schema
                        foreach (Table tables in data.SchemaType.HideData.Tables)
                        {

                            if (tables.name == schema.DefaultView[i].Row[data.SchemaType[data.SchemaTypeName].columnMapping].ToString())
                            {
                                // A hidden table with an empty database applies to every database;
                                // otherwise it applies only to the connected one.
                                if (tables.database == "" || tables.database == data.Connection.database)
                                {
                                    schema.DefaultView[i--].Delete();
                                    break;
                                }
                            }
                        }

                        //remove automatic Excel tables
                        if (i >= 0 && (data.SchemaType.uri == "uri:elnerex.mindmanager.databaselinker.schemas.excel.2007" ||
                            data.SchemaType.uri == "uri:elnerex.mindmanager.databaselinker.schemas.excel.97-2003"))
                        {            
                            string columnName = schema.DefaultView[i].Row[data.SchemaType[data.SchemaTypeName].columnMapping].ToString();
                            //if the table is a system table? or created from a cell reference or is an unknown Excel table
                            if (columnName.EndsWith("$_") || columnName.EndsWith("$'_"))
                            {
                                schema.DefaultView[i--].Delete();
                            }
                            else if (columnName.StartsWith("MmExcelLinker_"))
                            {
                                // Names with this prefix are removed only when the rest, with
                                // underscores turned into hyphens, parses as a Guid; otherwise the
                                // constructor throws and the name stays.
                                string guid = columnName.Replace("MmExcelLinker_", "");
                                guid = guid.Replace("_", "-");
                                try
                                {
                                    Guid tempGuid = new Guid(guid);
                                    schema.DefaultView[i--].Delete();
                                }
                                catch { }
                            }
                        }
                    }
                }
                object[] tableNames2 = new object[schema.DefaultView.Count];
                try
                {
                    // The view is sorted only when the mapped column exists. If reading names
                    // throws, the remaining array slots stay null.
                    if (schema.Columns.Contains(data.SchemaType[data.SchemaTypeName].columnMapping))
                    {
                        schema.DefaultView.Sort = data.SchemaType[data.SchemaTypeName].columnMapping;
                    }
                    for (int i = 0; i < schema.DefaultView.Count; i++)
                    {
                        tableNames2[i] = schema.DefaultView[i].Row[data.SchemaType[data.SchemaTypeName].columnMapping].ToString();
                    }
                }
                catch { }
                return tableNames2;
            }
            return null;
        }


        /// <summary>
        /// Opens a connection and reads the schema collection named by the current schema type. On
        /// any failure it returns the Error table, and only a DbException also shows a warning. The
        /// outer catch covers failures outside the connection attempt, such as GetFactory failing
        /// for the provider name.
        /// </summary>
        public static DataTable GetSchema(DataObject data)
        {
            DataTable schema = new DataTable();

            //Remove the database if using a filebased or folderbased connection because the connection cannot contain the database
            string[] connectionstrings = data.ConnectionString.Split(';');
            string connectionstring = "";
            foreach (string str in connectionstrings)
            {
                // When listing databases, any connection-string part that still holds {database}
                // is dropped, because no database is chosen yet.
                if (str.Contains(DatabaseLinker.WildcardDatabase) && data.SchemaTypeName == DatabaseLinker.SchemaTypeDatabases)
                {
                    continue;
                }
                connectionstring += str + ";";
            }
            // Removes the trailing semicolon added by the loop. Split always yields at least one
            // part, so the string is never empty here.
            connectionstring = connectionstring.Remove(connectionstring.Length - 1);

            connectionstring = CheckUserPassword(data, connectionstring);
            try
            {
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory(data.ProviderName);
                DbConnection dbConn = dbFactory.CreateConnection();
                DbCommand dbComm = dbFactory.CreateCommand();
                DbDataAdapter dbDAdap = dbFactory.CreateDataAdapter();
                try
                {
                    dbConn.ConnectionString = connectionstring;
                    dbConn.Open();
                    schema = dbConn.GetSchema(data.SchemaType[data.SchemaTypeName].collectionName);
                }
                catch (DbException ex)
                {
                    Elnerex.Utility.ShowWarning(ex.Message);
                    return new DataTable("Error", "uri:elnerex.dblinker.error");
                }
                catch
                {
                    return new DataTable("Error", "uri:elnerex.dblinker.error");
                }
                finally
                {
                    dbConn.Close();
                }
            }
            catch
            {
                return new DataTable("Error", "uri:elnerex.dblinker.error");
            }
            return schema;
        }

        public static bool TestConnection(DataObject data)
        {
            // Returns true only when the connection opens and the schema collection can be read;
            // every exception becomes false. Folder and file sources must first have a non-empty
            // server path that exists on disk.
            if (data.SchemaType.serverType == ServerType.Folder)
            {
                if (data.Connection.server == string.Empty)
                {
                    return false;
                }
                DirectoryInfo dir = new DirectoryInfo(data.Connection.server);
                if (!dir.Exists)
                {
                    return false;
                }
            }

            if (data.SchemaType.serverType == ServerType.File)
            {
                if (data.Connection.server == string.Empty)
                {
                    return false;
                }
                FileInfo file = new FileInfo(data.Connection.server);
                if (!file.Exists)
                {
                    return false;
                }
            }

            DataTable schema = new DataTable();
            bool success = false;
            // Splitting and rejoining on ';' leaves the connection string as it was; unlike
            // GetSchema, no part is dropped.
            string[] connectionstrings = data.ConnectionString.Split(';');
            string connectionstring = "";
            foreach (string str in connectionstrings)
            {
                connectionstring += str + ";";
            }
            connectionstring = connectionstring.Remove(connectionstring.Length - 1);
            connectionstring = CheckUserPassword(data, connectionstring);

            try
            {
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory(data.ProviderName);
                DbConnection dbConn = dbFactory.CreateConnection();
                DbCommand dbComm = dbFactory.CreateCommand();
                DbDataAdapter dbDAdap = dbFactory.CreateDataAdapter();
                try
                {
                    dbConn.ConnectionString = connectionstring;
                    dbConn.Open();
                    schema = dbConn.GetSchema(data.SchemaType[data.SchemaTypeName].collectionName);
                    success = true;
                }
                catch (Exception)
                {
                    success = false;
                }
                finally
                {
                    dbConn.Close();
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Works like Query, but a failure returns the Error table without reporting anything to
        /// the user.
        /// </summary>
        public static DataTable Query1(string sql, DataObject data)
        {
            string connectionstring = CheckUserPassword(data, data.ConnectionString);
            DataSet ds = new DataSet();
            try
            {
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory(data.ProviderName);
                DbConnection dbConn = dbFactory.CreateConnection();
                DbCommand dbComm = dbFactory.CreateCommand();
                DbDataAdapter dbDAdap = dbFactory.CreateDataAdapter();
                dbConn.ConnectionString = connectionstring;
                dbComm.CommandType = CommandType.Text;
                dbComm.CommandText = sql;
                if (data.CurrentTable.Rows.Count > 0)
                {
                    dbComm.Parameters.AddRange(AddParameters(dbFactory, data.CurrentTable, 0));
                }
                if (data.ParentTable.Rows.Count > 0)
                {
                    dbComm.Parameters.AddRange(AddParameters(dbFactory, data.ParentTable, count));
                }
                dbComm.Connection = dbConn;
                dbDAdap.SelectCommand = dbComm;
                dbDAdap.Fill(ds);
            }
            catch (DbException)
            {
                return new DataTable("Error", "uri:elnerex.dblinker.error");
            }
            catch
            {
                return new DataTable("Error", "uri:elnerex.dblinker.error");
            }

            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return new DataTable();
        }

        /// <summary>
        /// Fills a DataTable from the SQL using parameters from CurrentTable, then ParentTable. An
        /// error is reported and returns a table in the error namespace.
        /// </summary>
        public static DataTable Query(string sql, DataObject data)
        {
            string connectionstring = CheckUserPassword(data, data.ConnectionString);
            DataSet ds = new DataSet();
            try
            {
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory(data.ProviderName);
                DbConnection dbConn = dbFactory.CreateConnection();
                DbCommand dbComm = dbFactory.CreateCommand();
                DbDataAdapter dbDAdap = dbFactory.CreateDataAdapter();
                dbConn.ConnectionString = connectionstring;
                dbComm.CommandType = CommandType.Text;
                dbComm.CommandText = sql;
                if (data.CurrentTable.Rows.Count > 0)
                {
                    dbComm.Parameters.AddRange(AddParameters(dbFactory, data.CurrentTable, 0));
                }
                if (data.ParentTable.Rows.Count > 0)
                {
                    // ParentTable parameters continue from the index the CurrentTable call left in
                    // count. If CurrentTable has no rows, the start is whatever count last held.
                    dbComm.Parameters.AddRange(AddParameters(dbFactory, data.ParentTable, count));
                }
                dbComm.Connection = dbConn;
                dbDAdap.SelectCommand = dbComm;
                // Fill opens and closes the connection itself, so there is no explicit Open here.
                dbDAdap.Fill(ds);
            }
            catch (DbException ex)
            {
                Elnerex.Utility.HandleError("Error while executing database query.", ex);
                return new DataTable("Error", "uri:elnerex.dblinker.error");
            }
            catch (Exception ex)
            {
                Elnerex.Utility.HandleError(ex);
                return new DataTable("Error", "uri:elnerex.dblinker.error");
            }

            // A command that returns no result set gives an empty DataTable rather than null.
            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return new DataTable();
        }

        /// <summary>
        /// Runs a statement such as UPDATE or DELETE, binding ModifiedTable values from Parameter0
        /// and then CurrentTable values after them. A DbException is reported; other exceptions
        /// propagate to the caller.
        /// </summary>
        public static void Execute(string sql, DataObject data)
        {
            string connectionstring = CheckUserPassword(data, data.ConnectionString);
            try
            {
                DbProviderFactory dbFactory = DbProviderFactories.GetFactory(data.ProviderName);
                DbConnection dbConn = dbFactory.CreateConnection();
                DbCommand dbComm = dbFactory.CreateCommand();
                DbDataAdapter dbDAdap = dbFactory.CreateDataAdapter();
                dbConn.ConnectionString = connectionstring;
                dbComm.CommandType = CommandType.Text;
                dbComm.CommandText = sql;
                if (data.ModifiedTable.Rows.Count > 0)
                {
                    dbComm.Parameters.AddRange(AddParameters(dbFactory, data.ModifiedTable, 0));
                }
                if (data.CurrentTable.Rows.Count > 0)
                {
                    dbComm.Parameters.AddRange(AddParameters(dbFactory, data.CurrentTable, count));
                }
                dbComm.Connection = dbConn;
                try
                {
                    dbConn.Open();
                    // The statement runs through ExecuteReader, and its result is not read.
                    dbComm.ExecuteReader();
                }
                catch (DbException ex)
                {
                    Elnerex.Utility.HandleError("Error while executing database query.", ex);
                }
                finally
                {
                    dbConn.Close();
                }
            }
            catch (DbException ex)
            {
                Elnerex.Utility.HandleError("Error while executing database query.", ex);
            }
        }
    }
}
