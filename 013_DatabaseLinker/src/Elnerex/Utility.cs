/*
 * Shared static helpers for the add-in: flag values kept under one per-user registry key, file and
 * folder housekeeping that reports failures in message boxes, COM release, hex hashing, and
 * encrypted string storage in which SaveInReg writes an IV-prefixed ciphertext that LoadFromReg
 * reads back with the same derived key. It also turns the index schema of a connection into a row
 * filter that sets a DataTable's primary key, rebuilds a table from DataSet XML, reads custom
 * topic attributes and business types while releasing the COM wrappers, and creates and saves a
 * default connection. SaveInReg and LoadFromReg must keep the same key constant, key path and byte
 * layout, or stored values can no longer be read.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DatabaseLinker;
using DatabaseLinker.Properties;
using Microsoft.Win32;

namespace Elnerex
{
    internal static class Utility
    {
        /// <summary>
        /// Used as the connection type of the default connection built in CreateConnection.
        /// </summary>
        private const string __schemaUri = "uri:elnerex.mindmanager.databaselinker.schemas.access.97-2003";
        private const string __connectionUri = "B59541CF-F635-4b8e-B272-ACF8EEE3EDF5";
        private const string __connectionUriHash = "8f7ff7c84ae13b621e0bad08c69b3c1f";
        private const string __encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER"; // Secret key for encryption
        /// <summary>
        /// SetKey and GetKey read values directly under this key, while RemoveKey, SaveInReg and
        /// LoadFromReg work on a subkey of the connection folder below it.
        /// </summary>
        private const string __registryKey = @"Software\Elnerex\MindManager\23\AddIns\Elnerex.DatabaseLinker.AddIn.23"; // Registry key for this add-in


        // Assembly Title
        public static string AssemblyTitle => ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), true)).Title;

        // Returns the user directory path
        public static string UserDir => Component.application.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectoryLocal) + @"\Database Linker\";

        // Remove a key from the DatabaseLinker key
        public static void RemoveKey(string name)
        {
            try
            {
                // DeleteSubKey throws ArgumentException when the subkey does not exist, so a
                // missing key is ignored silently and only other failures produce a warning.
                Registry.CurrentUser.DeleteSubKey(__registryKey + @"\" + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + name);
            }
            catch (ArgumentException)
            {
            }
            catch
            {
                ShowWarning(Resources.ErrorDeleteRegistryKey);
            }
        }

        // Write a key to the DatabaseLinker key
        public static void SetKey(string name, object value, bool overwrite)
        {
            try
            {
                // The non-short-circuit | evaluates both sides; the value is written only when it
                // is absent or overwrite is true, and a missing base key raises an exception that
                // the empty catch swallows.
                if (Registry.CurrentUser.OpenSubKey(__registryKey, false).GetValue(name) == null | overwrite)
                {
                    // Stored as a DWord, so value must be convertible to a 32-bit integer or the
                    // write fails silently.
                    Registry.CurrentUser.OpenSubKey(__registryKey, true).SetValue(name, value, RegistryValueKind.DWord);
                }
            }
            catch
            {
            }
        }

        // Read a key from the DatabaseLinker key
        public static bool GetKey(string name)
        {
            try
            {
                // A missing value is null and a non-DWord value cannot be cast, so both throw into
                // the catch and end as false; only the stored number 1 returns true, while 0 or
                // any other number falls through to false.
                switch ((int)Registry.CurrentUser.OpenSubKey(__registryKey, false).GetValue(name))
                {
                    case 0x1:
                        return true;
                }
            }
            catch
            {

            }
            return false;
        }

        // Delete a file
        public static void DeleteFile(string name)
        {
            try
            {
                // File.Delete raises no error for a file that is already gone, and an invalid path
                // raises ArgumentException, which is ignored; access or IO failures show a warning
                // instead.
                File.Delete(name);
            }
            catch (ArgumentException)
            {
            }
            catch
            {
                ShowWarning(Resources.ErrorDeleteFile);
            }
        }

        // Create a folder
        public static void CreateFolder(string name)
        {
            try
            {
                // Creation is skipped for an existing folder, so repeated calls are harmless.
                if (!Directory.Exists(name))
                {
                    Directory.CreateDirectory(name);
                }
            }
            catch
            {
                ShowWarning(Resources.ErrorFolderCreation);
            }
        }

        // Exception handling
        public static void HandleError(Exception se)
        {
            // The message and the stack trace go into one error box titled with the assembly
            // title.
            var exceptionError = $"{se.Message}\n{se.StackTrace}";
            MessageBox.Show(null, exceptionError, AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Database exception handling
        public static void HandleError(string message, DbException dbe)
        {
            // Headers and values are parallel arrays, so each entry in values must stay at the
            // same index as its header.
            string[] headers = { "Message", "ErrorCode", "StackTrace" };
            string[] values = { dbe.Message, dbe.ErrorCode.ToString(), dbe.StackTrace };
            // Message box
            DialogError dialogExceptionError = new DialogError(message, headers, values);
            dialogExceptionError.ShowDialog();
        }

        // Release com objects
        public static int Release(object reference)
        {
            // Only COM objects are released; the result is the remaining reference count, or 0 for
            // null or a managed object.
            if (reference != null && reference.GetType().IsCOMObject)
            {
                return Marshal.ReleaseComObject(reference);
            }
            return 0;
        }

        // Create MD5 hash
        public static string CreateHash(string value)
        {
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // Encoding.Default is the system code page, so the hash of a non-ASCII string depends
            // on the machine it is computed on.
            byte[] hashBytes = hasher.ComputeHash(Encoding.Default.GetBytes(value));
            string uriHash = string.Empty;
            foreach (byte hashByte in hashBytes)
            {
                // Bytes below 16 get a leading zero so every byte gives exactly two hex digits,
                // for example 0x0A gives "0a" and 0xAB gives "ab", and the 16-byte MD5 result
                // becomes a 32-character string.
                if (hashByte < 16)
                {
                    uriHash = uriHash + '0' + hashByte.ToString("x");
                    continue;
                }
                uriHash = uriHash + hashByte.ToString("x");
            }
            return uriHash;
        }

        // Show warning
        public static DialogResult ShowWarning(string message)
        {
            return MessageBox.Show(message, DatabaseLinker.DatabaseLinker.DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        // Show error
        public static DialogResult ShowError(string message)
        {
            return MessageBox.Show(message, DatabaseLinker.DatabaseLinker.DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Show question box
        public static DialogResult ShowQuestion(string message)
        {
            // The second button, Cancel, is the default, so pressing Enter does not confirm.
            return MessageBox.Show(message, DatabaseLinker.DatabaseLinker.DialogTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        }

        // Show information
        public static DialogResult ShowInformation(string message)
        {
            return MessageBox.Show(message, DatabaseLinker.DatabaseLinker.DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // Write a encrypted value to the registry
        public static void SaveInReg(string keyName, string valueName, string value)
        {
            // CreateSubKey opens the subkey or creates it, so the first save for a connection
            // needs no prior setup.
            var xLegKey = Registry.CurrentUser.CreateSubKey(__registryKey + @"\" + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + keyName);
            // Create SymmetricAlgorithm instance
            RijndaelManaged algorithmInstance = new RijndaelManaged();
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // Get hash from key and configure instance key with it
            byte[] keyHash = hasher.ComputeHash(Encoding.UTF8.GetBytes(__encryptionKey));
            byte[] valueArray = Encoding.UTF8.GetBytes(value);
            hasher.Clear();
            algorithmInstance.Key = keyHash;
            // A new random IV is made on each save, so saving the same value twice stores
            // different text.
            algorithmInstance.GenerateIV();
            byte[] returnValue;
            // Create MemoryStream for initialization vector
            byte[] iv = algorithmInstance.IV;
            // The stream receives the 16 IV bytes first and the ciphertext after them; LoadFromReg
            // depends on this exact layout.
            MemoryStream outputStream = new MemoryStream();
            // write initialization vector to the stream
            outputStream.Write(iv, 0, iv.Length);
            // Create CryptoStream object
            CryptoStream dataStream = new CryptoStream(outputStream, algorithmInstance.CreateEncryptor(), CryptoStreamMode.Write);
            // Write data to the final stream
            dataStream.Write(valueArray, 0, valueArray.Length);
            // FlushFinalBlock pads and writes the last block; without it ToArray would miss the
            // end of the data. For example, a 5-byte value pads to 16 bytes, giving 32 bytes with
            // the IV and 44 Base64 characters.
            dataStream.FlushFinalBlock();
            returnValue = outputStream.ToArray();
            xLegKey.SetValue(valueName, Convert.ToBase64String(returnValue), RegistryValueKind.String);
            dataStream.Close();
            algorithmInstance.Clear();
        }

        // Load a encrypted value from the registry
        public static string LoadFromReg(string keyName, string valueName)
        {
            // Try to load a value from the registry
            var xLegKey = Registry.CurrentUser.OpenSubKey(__registryKey + @"\" + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + keyName);
            // Returns null when either the connection subkey or the value is missing, so callers
            // must handle null rather than an empty string.
            if (xLegKey == null || xLegKey.GetValue(valueName) == null)
            {
                return null;
            }
            // Create SymmetricAlgorithm instance
            RijndaelManaged algorithmInstance = new RijndaelManaged();
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            // Get hash from key and configure instance
            byte[] keyHash = hasher.ComputeHash(Encoding.UTF8.GetBytes(__encryptionKey));
            byte[] valueArray = Convert.FromBase64String(xLegKey.GetValue(valueName).ToString());
            byte[] returnValue;
            // The 16 bytes match both the IV length written by SaveInReg and the Rijndael default
            // block size.
            byte[] ivValue = new byte[16];
            hasher.Clear();
            // Create MemoryStream Object around input stream
            MemoryStream aLegInputStream = new MemoryStream(valueArray);
            aLegInputStream.Read(ivValue, 0, 16);
            algorithmInstance.IV = ivValue;
            algorithmInstance.Key = keyHash;
            CryptoStream aLegCryptoStream = new CryptoStream(aLegInputStream, algorithmInstance.CreateDecryptor(), CryptoStreamMode.Read);
            // The buffer holds as many bytes as the ciphertext, which is never fewer than the
            // unpadded plaintext; only the count returned by Read is decoded, so leftover room in
            // the buffer is ignored.
            returnValue = new byte[aLegInputStream.Length - 16];
            string returnString = Encoding.UTF8.GetString(returnValue, 0, aLegCryptoStream.Read(returnValue, 0, returnValue.Length));
            aLegCryptoStream.Close();
            algorithmInstance.Clear();
            return returnString;
        }

        // Check if a column is a foreign key column
        public static bool IsForeignKey(string columnName, System.Data.DataTable results, Connection connection)
        {
            // A column counts as a key column if it is the primary key or the foreign key of any
            // relation on this table, matched by exact table and column name.
            foreach (Relation relation in connection.Relations)
            {
                if (relation.primaryTable == results.TableName && columnName == relation.primaryKey)
                {
                    return true;
                }
                if (relation.foreignTable == results.TableName && columnName == relation.foreignKey)
                {
                    return true;
                }
            }
            return false;
        }

        // Check if a column is a primary key column
        public static bool IsPrimaryKey(string columnName, System.Data.DataTable results)
        {
            // A table without a primary key has an empty array here and so returns false.
            foreach (System.Data.DataColumn key in results.PrimaryKey)
            {
                if (key.ColumnName == columnName)
                {
                    return true;
                }
            }
            return false;
        }

        // Set primary keys
        public static void SetPrimaryKeys(System.Data.DataTable results, Connection connection, SchemaType schemaType)
        {
            // Get schema information
            System.Data.DataTable schemaTable = DataLayer.GetSchema(new DatabaseLinker.DataObject(connection, schemaType, DatabaseLinker.DatabaseLinker.SchemaTypeIndexes));

            string filterExpression = string.Empty;
            // Single quotes are doubled so the table name can sit inside a quoted literal in the
            // row filter.
            string tableName = results.TableName.Replace("'", "''");

            // The restrictions list of the index schema type is sorted in place before
            // CheckRestriction sets the three flags for each index.
            schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions.Sort();
            for (int i = 0; i < schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions.Count; i++)
            {
                bool sameRestriction = false;
                bool lastRestriction = false;
                bool firstRestriction = false;
                Restriction.CheckRestriction(schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions, i, out sameRestriction, out lastRestriction, out firstRestriction);
                Restriction restriction = schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions[i];
                string whereOperator = schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].Restrictions[i].like ? @" LIKE " : @" = ";
                // Each restriction adds a "column = 'value'" or "column LIKE 'value'" piece; when
                // sameRestriction is set, the lastRestriction case opens a parenthesis and ends
                // with OR, middle entries end with OR, and the firstRestriction case closes the
                // parenthesis with AND.
                if (lastRestriction && sameRestriction)
                {
                    filterExpression = filterExpression +
                                        @"( " + restriction.columnName + whereOperator + @"'" +
                                        restriction.columnValue + @"' OR ";
                }
                if (!lastRestriction && !firstRestriction && sameRestriction)
                {
                    filterExpression = filterExpression + restriction.columnName + whereOperator + @"'" +
                                        restriction.columnValue + @"' OR ";
                }
                if (firstRestriction && sameRestriction)
                {
                    filterExpression = filterExpression + restriction.columnName + whereOperator + @"'" +
                                        restriction.columnValue + @"' ) AND ";
                }
                // A restriction without the sameRestriction flag stands alone and is always joined
                // with AND.
                if (!sameRestriction)
                {
                    filterExpression = filterExpression + restriction.columnName + whereOperator + @"'" +
                                        restriction.columnValue + @"' AND ";
                }
                // Replace wildcards
                filterExpression = filterExpression.Replace(DatabaseLinker.DatabaseLinker.WildcardServer, connection.server);
                filterExpression = filterExpression.Replace(DatabaseLinker.DatabaseLinker.WildcardDatabase, connection.database);
                filterExpression = filterExpression.Replace(DatabaseLinker.DatabaseLinker.WildcardTable, tableName);
            }
            // Removes the final five characters, the trailing " AND ", which the last piece is
            // expected to end with; an empty expression stays empty and the filter then matches
            // every schema row.
            filterExpression = filterExpression.Length > 0 ? filterExpression.Remove(filterExpression.Length - 5) : filterExpression;

            // Select primary key from schema informations
            schemaTable.DefaultView.RowFilter = filterExpression;

            // One key column per schema row that passes the filter; columnMapping names the schema
            // column holding the key column's name, which is looked up in results.
            System.Data.DataColumn[] columns = new System.Data.DataColumn[schemaTable.DefaultView.Count];
            for (int i = 0; i < schemaTable.DefaultView.Count; i++)
            {
                columns[i] = results.Columns[schemaTable.DefaultView[i].Row[schemaType[DatabaseLinker.DatabaseLinker.SchemaTypeIndexes].columnMapping].ToString()];
            }
            // Replaces any primary key already set on results.
            results.PrimaryKey = columns;
        }

        // Check original columns in reverse columns
        public static bool CheckColumns(System.Data.DataColumn[] columns, string columnName)
        {
            // Linear search by exact column name; an empty array returns false.
            foreach (System.Data.DataColumn column in columns)
            {
                if (column.ColumnName == columnName)
                {
                    return true;
                }
            }
            return false;
        }

        // Create new datatable from data in xml (DataSet format)
        public static System.Data.DataTable GetTable(string dataSetXml)
        {
            var dataSet = new System.Data.DataSet();
            // DTD processing is prohibited and no resolver is set, so the XML cannot pull in
            // external content while it is read.
            var readerSettings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
            using (var xmlReader = System.Xml.XmlReader.Create(new StringReader(dataSetXml), readerSettings))
            {
                dataSet.ReadXml(xmlReader);
            }
            // Only the first table is returned; XML that yields no table makes this index throw.
            return dataSet.Tables[0];
        }

        public static string[] GetFiles(string path, string searchPattern)
        {
            try
            {
                // Any failure, such as a missing folder, gives an empty array instead of an
                // exception.
                return Directory.GetFiles(path, searchPattern);
            }
            catch
            {
                return new string[] { };
            }
        }

        // Returns the custom attribute value from a topic
        public static string GetAttributeValue(Elnerex.MindManager.Interop.Topic topic, string localName)
        {
            // The attribute collection under the add-in URI is released right after the read so
            // its COM wrapper is not kept alive.
            var customAttributes = topic[DatabaseLinker.DatabaseLinker.Uri];
            var attributeValue = customAttributes.GetAttributeValue(localName);
            Release(customAttributes);
            return attributeValue;
        }

        // Checks whether a topic has the custom attribute
        public static bool HasAttribute(Elnerex.MindManager.Interop.Topic topic, string localName)
        {
            var customAttributes = topic[DatabaseLinker.DatabaseLinker.Uri];
            var attributeExist = customAttributes.HasAttribute(localName);
            Release(customAttributes);
            return attributeExist;
        }

        // Compares whether the BusinessTopic of a topic is from a specific uri
        public static bool CompareBusinessTopicUri(Elnerex.MindManager.Interop.Topic topic, string uri)
        {
            // The BusinessTopic wrapper is released once the URI has been compared.
            var businessTopic = topic.BusinessTopic;
            var compare = businessTopic.BusinessTypeUri == uri;
            Release(businessTopic);
            return compare;
        }

        // Copy the default database from the program folder to the user folder
        public static void CopyDefaultDatabase(string sourceFileName, string destinationFileName)
        {
            // The copy happens only when the destination file does not exist, so an existing user
            // copy is never overwritten.
            if (!new FileInfo(destinationFileName).Exists)
            {
                try
                {
                    File.Copy(sourceFileName, destinationFileName);
                    // Resets the copied file's attributes to Normal, clearing attributes such as
                    // read-only carried over from the source.
                    File.SetAttributes(destinationFileName, System.IO.FileAttributes.Normal);
                }
                catch (FileNotFoundException)
                {
                    ShowWarning(Resources.ErrorFindOriginalDatabase);
                }
                catch
                {
                    ShowWarning(Resources.ErrorCreateDefaultDatabase);
                }
            }
        }

        // Create default connection
        public static void CreateConnection(string fileName)
        {
            // Create new connection to hard-coded database
            Connection connection = new Connection();
            // The URI is the connection prefix, a dot and a fixed hash constant, so each call
            // gives the default connection the same URI.
            var connectionUri = DatabaseLinker.DatabaseLinker.UriConnection + "." + __connectionUriHash;
            var connectionName = Resources.StringsDefaultSampleDatabaseName;
            var existingConnection = Connection.GetConnection(connectionUri);
            // When the resource name is already in use, the name returned by GetConnectionName is
            // used instead.
            connection.name = Connection.CheckConnectionName(connectionName) ? Connection.GetConnectionName(connectionName) : connectionName;
            connection.enabled = true;
            connection.server = fileName;
            connection.type = __schemaUri;
            connection.uri = connectionUri;
            // The connection joins the shared in-memory list first, then is saved to the user
            // connection folder in a file named after its URI without the prefix and dot, plus the
            // connection extension.
            Component.connections.Add(connection);
            // Save new connection to file
            Connection.SaveConnection(connection, UserDir + DatabaseLinker.DatabaseLinker.FolderConnection + @"\" + connection.uri.Replace(DatabaseLinker.DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.DatabaseLinker.ExtensionConnection);
        }
    }
}
