/*
 * Binds one MindManager document to a database connection and a schema type, and mirrors the
 * connection's settings as a map: the central topic stands for the database, its subtopics for
 * tables, their subtopics for columns, and relationships between column topics for relations.
 * transaction_Execute builds or refreshes the map from the live schema and the connection's stored
 * relations, hidden tables and marked columns, then saves the document. SaveConfigurationMap does
 * the reverse: it rebuilds the connection's lists from topic and relationship attributes, writes
 * the connection file and refreshes the business types bound to it. Topics are found again by
 * their text together with the uri attribute written during the build, so both steps depend on
 * those attributes staying in place.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Interop = Elnerex.MindManager.Interop;
using Elnerex;

using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// Configuration map object
    /// </summary>
    internal partial class ConfigurationMap : IDisposable
    {
        #region Variables

        /// <summary>
        /// Handle to the application object
        /// </summary>
        private readonly Interop.Application _application;
        /// <summary>
        /// Handle to the document
        /// </summary>
        private Interop.Document _document;
        /// <summary>
        /// Handle to the document bar
        /// </summary>
        private Interop.DocumentBar _documentBar;
        /// <summary>
        /// Document bar object
        /// </summary>
        private DocumentBar documentBar;
        /// <summary>
        /// Handle to the connection
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Handle to the schema type
        /// </summary>
        private SchemaType _schemaType;
        /// <summary>
        /// Connection validity
        /// </summary>
        bool _valid;
        /// <summary>
        /// Connection uri
        /// </summary>
        private string _uri;

        /// <summary>
        /// The document this configuration map is bound to; Dispose releases it.
        /// </summary>
        public Interop.Document Document
        {
            get{return _document;}
        }
        #endregion

        #region Methods
        #region GetTopic()
        /// <summary>
        /// Method for getting a topic based on its text
        /// </summary>
        /// <param name="topicText">Text to be searched</param>
        /// <param name="topic">Parent topic</param>
        /// <param name="attribute">Attribute that acts as an uri</param>
        /// <returns>Topic</returns>
        private Interop.Topic GetTopic(string topicText, Interop.Topic topic, string attribute)
        {
            // Looks only at the subtopics of the given parent topic and returns the first one
            // whose text and uri attribute both match, or null if none does. A topic with the same
            // text but without the matching uri attribute, for example one the user added by hand,
            // is never reused.
            foreach (Interop.Topic subTopic in topic.AllSubTopics)
            {
                if (subTopic.Text == topicText)
                {
                    if (subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == attribute)
                    {
                        return subTopic;
                    }
                }
            }
            return null;
        }
        #endregion

        #region GetRelationship()
        /// <summary>
        /// Returns the configuration relationship that runs from primaryTopic to secondaryTopic, or
        /// null. It scans the active document, not _document, so it expects the configuration map
        /// to be the active document.
        /// </summary>
        private Interop.Relationship GetRelationship(Interop.Topic primaryTopic, Interop.Topic secondaryTopic)
        {
            foreach (Interop.Relationship relationship in _application.ActiveDocument.Range(Interop.MmRange.mmRangeAllRelationships, true))
            {
                if (relationship.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationRelation)
                {
                    // Both ends are checked to be topics before the casts below, because a
                    // relationship may also connect other kinds of document objects.
                    if (relationship.ConnectedObject1.Type == Elnerex.MindManager.Interop.MmDocumentObjectType.mmDocumentObjectTypeTopic)
                    {
                        if (relationship.ConnectedObject2.Type == Elnerex.MindManager.Interop.MmDocumentObjectType.mmDocumentObjectTypeTopic)
                        {
                            Interop.Topic connectedObject1 = (Interop.Topic)relationship.ConnectedObject1;
                            Interop.Topic connectedObject2 = (Interop.Topic)relationship.ConnectedObject2;

                            if (connectedObject1.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn)
                            {
                                if (connectedObject2.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn)
                                {
                                    // Direction matters: a relationship stored from B to A is not
                                    // found when asked for A to B, and the caller then adds a
                                    // second one. Topics are compared by Guid, not by reference.
                                    if (connectedObject1.Guid == primaryTopic.Guid)
                                    {
                                        if (connectedObject2.Guid == secondaryTopic.Guid)
                                        {
                                            return relationship;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region HideDocumentBar()
        /// <summary>
        /// Method for hiding the document bar
        /// </summary>
        public void HideDocumentBar()
        {
            // Hides every document bar on the document, not only the one added in
            // transaction_Execute.
            foreach (Interop.DocumentBar item in _document.DocumentBars)
            {
                item.IsVisible = false;
            }
        }
        #endregion

        #region RemoveAllInformation()
        /// <summary>
        /// Method for removing all information on the configuration map
        /// </summary>
        public void RemoveAllInformation()
        {
            // Deletes every attribute in the add-in namespace on every topic, which removes the
            // table, column, hidden, basic and text marks. A SaveConfigurationMap call afterwards
            // would find no marked tables or columns. Relationship and document attributes are
            // left alone, because only topics are visited.
            foreach (Interop.Topic topic in _document.Range(Interop.MmRange.mmRangeAllTopics, true))
            {
                topic.GetAttributes(DatabaseLinker.Uri).DeleteAll();
            }
        }
        #endregion

        #region SaveConfigurationMap()
        /// <summary>
        /// Method for saving the configuration map
        /// </summary>
        public void SaveConfigurationMap()
        {
            // The four lists are emptied first, so the connection is rebuilt only from what is
            // marked on the map; anything not marked there is lost on save.
            _connection.Relations.Clear();
            _connection.Columns.Clear();
            _connection.Tables.Clear();
            _connection.TopicTitles.Clear();
            foreach (Interop.Relationship item in _document.Range(Interop.MmRange.mmRangeAllRelationships, true))
            {
                // Any relationship that carries the uri attribute is read, whatever its value.
                // Both ends are cast to Topic, and their parent topics supply the table names.
                if (item.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeUri))
                {
                    //Relation variables are stored as topic.Text
                    Relation relation = new Relation();
                    relation.primaryTable = ((Interop.Topic)item.ConnectedObject1).ParentTopic.Text;
                    relation.foreignTable = ((Interop.Topic)item.ConnectedObject2).ParentTopic.Text;
                    relation.primaryKey = ((Interop.Topic)item.ConnectedObject1).Text;
                    relation.foreignKey = ((Interop.Topic)item.ConnectedObject2).Text;
                    // The name comes from the first callout (the collection is indexed from 1);
                    // otherwise a name is built, e.g. primary Customers.Id and foreign
                    // Orders.CustomerId give "Customers: Id -> Orders: CustomerId".
                    relation.relationName = item.AllCalloutTopics.Count != 0 ?
                        item.AllCalloutTopics[1].Text :
                        String.Format("{0}: {1} -> {2}: {3}", relation.primaryTable, relation.primaryKey, relation.foreignTable, relation.foreignKey);
                    // The uri is a hash of the two table names and the two key names joined
                    // together, so renaming the callout does not change it.
                    relation.uri = Utility.CreateHash(relation.primaryTable + relation.foreignTable + relation.primaryKey + relation.foreignKey);
                    _connection.Relations.Add(relation);
                }
            }
            foreach ( Interop.Topic topic in _document.Range(Interop.MmRange.mmRangeAllTopics, true))
            {
                //Topics that represents a table in the database
                if ((topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationTable))
                {
                    //Table is present in the database, but was hidden in the configuration map 
                    if(topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeTableHidden))
                    {
                        // Only tables marked hidden go into Tables, so Tables lists the hidden
                        // tables; transaction_Execute reapplies the hidden mark to each of them.
                        _connection.Tables.Add(topic.Text);
                    }
                }
                //Topics that represents a column in the database
                if ((topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn))
                {
                    //The column was marked as a basic or a header column
                    if (topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnBasic) || topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnText))
                    {
                        // A column is stored only if it is marked basic or header; both flags are
                        // recorded, so one entry can be both.
                        Column column = new Column();
                        column.header = topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnText);
                        column.basic = topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnBasic);
                        column.columnName = topic.Text;
                        column.tableName = topic.ParentTopic.Text;
                        _connection.Columns.Add(column);
                    }
                }
            }
            // Collects each table that has at least one stored column once, in the order it first
            // appears in Columns.
            List<string> tableNames = new List<string>();
            foreach (Column column in _connection.Columns)
            {
                if (!tableNames.Contains(column.tableName))
                {
                    tableNames.Add(column.tableName);
                }
            }
            // Builds each table's title from its header columns in Columns order. Example: header
            // columns Name and City give "[Name]: [City]: ", and removing the last two characters
            // leaves "[Name]: [City]".
            foreach (string tableName in tableNames)
            {
                string title = "";
                foreach (Column column in _connection.Columns)
                {
                    
                    if (column.tableName == tableName)
                    {
                        if (column.header)
                        {
                            title += "[" + column.columnName + "]: ";
                        }
                    }
                }
                // A table with only basic columns keeps an empty title, but it still gets a
                // TopicTitle entry, so Connection.ContainsHeaderColumns returns true for it.
                if(title.Length > 0)
                title = title.Remove(title.Length - 2);
                _connection.TopicTitles.Add(new TopicTitle(tableName, title));
            }

            // The file name is the connection uri with the UriConnection prefix and its dot
            // removed, plus the connection extension, in the user connection folder. This is the
            // same path Connection.AddConnection saves to, so the file for this connection is
            // overwritten.
            Connection.SaveConnection(_connection, Utility.UserDir + DatabaseLinker.FolderConnection + "\\" + _connection.uri.Replace(DatabaseLinker.UriConnection + ".", String.Empty) + DatabaseLinker.ExtensionConnection);

            // Business types bound to this connection rebuild their relation commands so the saved
            // relations take effect.
            foreach (BusinessType businessType in Component.businessTypes)
            {
                if (businessType.ConnectionUri == _connection.uri)
                {
                    businessType.UpdateRelationCommands();
                }
            }
        }
        #endregion

        #region transaction_Execute
        /// <summary>
        /// Handler for transaction.Execute event
        /// </summary>
        /// <param name="pDocument">Document involved in the transaction</param>
        private void transaction_Execute(Interop.Document pDocument)
        {
            // The .NET documentBar control is hosted through its window handle as a bar at the top
            // of the document, sized to the control's preferred size.
            _documentBar = _document.DocumentBars.Add((int)documentBar.Handle, false);
            _documentBar.BarPlacement = Interop.MmBarPlacement.mmBarPlacementTop;
            _documentBar.Size = documentBar.PreferredSize;
            _documentBar.IsVisible = true;

            // SchemaTypeTables selects the schema query that DataLayer.GetSchemaWithRestrictions
            // uses to list the tables.
            DataObject dataObject = new DataObject(_connection, _schemaType, DatabaseLinker.SchemaTypeTables);
            // Marks the document as a configuration map and records which connection it belongs
            // to.
            _document.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfiguration);
            _document.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeConnectionUri, _connection.uri);

            // The central topic shows the connection name and is made read-only.
            _document.CentralTopic.Title.Text = _connection.name;
            _document.CentralTopic.Title.ReadOnly = true;

            _document.CentralTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationDatabase);
            _document.CentralTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, _connection.name);

            // With an invalid connection only the document and central topic are tagged; no tables
            // are read and the map is not saved, but the document bar is still refreshed.
            if (!_valid)
            {
                Utility.ShowWarning(Resources.ErrorConfiguratonConnectionInvalid);
            }
            else
            {
                //Gets the list of tables
                object[] schema = DataLayer.GetSchemaWithRestrictions(dataObject);
                // Control strips are removed from all topics before they are added again below, so
                // the strips show only the connection's stored state.
                foreach (Interop.Topic topic in _document.Range(Interop.MmRange.mmRangeAllTopics, true))
                {
                    ControlStrips.RemoveAllControlStrips(topic);
                }

                // If no table list comes back, no table topics are added or refreshed, but the
                // stored relations, hidden tables and columns below are still applied.
                if (schema != null)
                {
                    foreach (object table in schema)
                    {
                        //Checks if the table topic already exists
                        Interop.Topic tableTopic = GetTopic(table.ToString(), _document.CentralTopic, DatabaseLinker.UriConfigurationTable);
                        // An existing table topic is reused so running this again does not create
                        // duplicates; its attributes are rewritten each time.
                        tableTopic = tableTopic == null ? _document.CentralTopic.AddSubTopic(table.ToString()) : tableTopic;

                        tableTopic.Title.ReadOnly = true;
                        tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationTable);
                        tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, _document.CentralTopic.Text);
                        tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTable, tableTopic.Text);

                        // CurrentTable tells DataLayer.GetColumns which table to read columns for.
                        dataObject.CurrentTable = new DataTable(table.ToString());
                        //Gets the columnsList the selected table
                        foreach (DataColumn column in DataLayer.GetColumns(dataObject).Columns)
                        {
                            //Only adds supported colum types | Unable to add varbinary column type
                            if (column.DataType != typeof(sbyte) && column.DataType != typeof(byte[]) && column.DataType != typeof(byte))
                            {
                                // Column topics are reused or created under their table topic in
                                // the same way as table topics.
                                Interop.Topic childTopic = GetTopic(column.ColumnName, tableTopic, DatabaseLinker.UriConfigurationColumn);
                                childTopic = childTopic == null ? tableTopic.AddSubTopic(column.ColumnName) : childTopic;

                                childTopic.Title.ReadOnly = true;
                                childTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationColumn);
                                childTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, _document.CentralTopic.Text);
                                childTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTable, tableTopic.Text);
                                childTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeColumn, childTopic.Text);
                                // Stores the CLR type name of the column, e.g. "System.String",
                                // from DataType.ToString().
                                childTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue("Type", column.DataType.ToString());
                            }
                        }
                    }
                }
                // Each stored relation is drawn between the column topics found through their
                // table topics. A matching relationship is reused; otherwise a new one is added
                // from the primary to the foreign column.
                foreach (Relation relation in _connection.Relations)
                {
                    Interop.Topic primaryTopic = GetTopic(relation.primaryKey, GetTopic(relation.primaryTable, _document.CentralTopic, DatabaseLinker.UriConfigurationTable), DatabaseLinker.UriConfigurationColumn);
                    Interop.Topic foreignTopic = GetTopic(relation.foreignKey, GetTopic(relation.foreignTable, _document.CentralTopic, DatabaseLinker.UriConfigurationTable), DatabaseLinker.UriConfigurationColumn);

                    Interop.Relationship relationship = GetRelationship(primaryTopic, foreignTopic);
                    relationship = relationship == null ? primaryTopic.AllRelationships.AddToTopic(foreignTopic, relation.relationName) : relationship;
                    // A callout with the relation name is added only when none exists, so the
                    // callout text of an existing relationship is kept.
                    if (relationship.AllCalloutTopics.Count == 0)
                    {
                        relationship.AllCalloutTopics.Add(String.Empty).Text = relation.relationName;
                    }
                    // The tag lets GetRelationship find this relationship next time and lets
                    // SaveConfigurationMap read it back.
                    relationship.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationRelation);
                }
                // Hidden tables get the table control strip and the hidden attribute;
                // SaveConfigurationMap only checks whether that attribute is present, not its
                // "True" value.
                foreach (string table in _connection.Tables)
                {
                    Interop.Topic tableTopic = GetTopic(table, _document.CentralTopic, DatabaseLinker.UriConfigurationTable);
                    tableTopic.AddControlStripType(DatabaseLinker.UriControlStripConfigurationTable);
                    tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTableHidden, true.ToString());
                }
                // A column marked header gets the topic strip and the text attribute, a basic
                // column gets the basic strip and the basic attribute; a column can receive both.
                foreach (Column column in _connection.Columns)
                {
                    //Topic representing a column in the database
                    Interop.Topic columnTopic = GetTopic(column.columnName, GetTopic(column.tableName, _document.CentralTopic, DatabaseLinker.UriConfigurationTable), DatabaseLinker.UriConfigurationColumn); 
                    if (column.header)
                    {
                        columnTopic.AddControlStripType(DatabaseLinker.UriControlStripConfigurationTopic);
                        columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeColumnText, true.ToString());
                    }
                    if (column.basic)
                    {
                        columnTopic.AddControlStripType(DatabaseLinker.UriControlStripConfigurationBasic);
                        columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeColumnBasic, true.ToString());
                    }
                }                

                // The active document is saved in the connection folder under the same file stem
                // as the connection file, with the configuration map extension.
                _application.ActiveDocument.SaveAs(Utility.UserDir + DatabaseLinker.FolderConnection + "\\" + _connection.uri.Replace(DatabaseLinker.UriConnection + ".", String.Empty) + DatabaseLinker.ExtensionConfigurationMap, false);
            }
            // Runs whether or not the connection was valid, so the bar always reflects the current
            // state.
            documentBar.UpdateData();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the hosted bar control, deletes the document bar from the document if
        /// transaction_Execute added one, and releases the COM references.
        /// </summary>
        public void Dispose()
        {
            documentBar.Dispose();
            documentBar = null;
            if (_documentBar != null)
            {
                _documentBar.Delete();
                Utility.Release(_documentBar);
            }
            Utility.Release(_document);
            GC.SuppressFinalize(this);

        }
        #endregion
        #endregion
    }
}
