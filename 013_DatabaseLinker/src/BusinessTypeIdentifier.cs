/*
 * Links a mind map topic to one database row as a business type: it registers the type with an
 * image and tooltip, loads the row's columns as topic attributes, refreshes them from the database
 * and writes edits back. The row is kept as XML with its schema in the topic's data attribute.
 * Refresh replaces that row with the one read again, and SubmitEditor updates it with the edited
 * values before passing it and a one-row table of changed columns to DataLayer.Update. When
 * Refresh reads no row, the topic is moved to an offline business type.
 */
using System;
using System.Data;
using System.IO;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal class BusinessTypeIdentifier : BusinessTypeTopic, IDisposable
    {
        /// <summary>
        /// Leaves the type unregistered, so one of the CreateBusinessType overloads must be called
        /// before the instance is used.
        /// </summary>
        public BusinessTypeIdentifier()
        {

        }

        /// <summary>
        /// Registers from the topic's stored attributes, then checks its connection with false,
        /// where Refresh passes true.
        /// </summary>
        public BusinessTypeIdentifier(Topic topic)
        {
            CreateBusinessType(topic);
            BusinessType.CheckConnection(topic, false);
        }

        public BusinessTypeIdentifier(string uri, DataTable results, Connection connection, DataColumn[] columns, bool includeConfig)
        {
            CreateBusinessType(uri, results, connection, columns, includeConfig);
        }

        private void RegisterBusinessType(string uri, string connectionUri)
        {
            // The image path is the host's system directory joined with the identifier image path.
            base.RegisterBusinessType(uri, connectionUri, _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathBusinessTypeIdentifier);
            // The tooltip is set only when _isCreated holds after registration.
            if (_isCreated)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeIdentifierToolTip;
            }
        }

        public void CreateBusinessType(Topic topic)
        {
            RegisterBusinessType(topic.BusinessTopic.BusinessTypeUri, topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            _tableName = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            // Attributes and relations are added only when _isCreated holds after registration.
            if (_isCreated)
            {
                AddAttributes(topic);
                AddRealtions();
            }
            // This runs whether or not _isCreated holds, so every topic passed here gets the
            // relation strip.
            AddRelationControlStrip(topic);
        }

        public void CreateBusinessType(string uri, DataTable results, Connection connection, DataColumn[] columms, bool includeConfig)
        {
            RegisterBusinessType(uri, connection.uri);
            _tableName = results.TableName;
            if (_isCreated)
            {
                AddAttributes(results, columms, connection, includeConfig);
                AddRealtions();
            }
        }

        protected override void _businessType_Refresh(Document pDocument, Topic pTopic)
        {
            // The connection is fetched before the check but used only when the check passes.
            Connection connection = Connection.GetConnection(_connectionUri);
            if (BusinessType.CheckConnection(pTopic, true))
            {
                SchemaType schema = SchemaType.GetSchemaType(connection.type);
                DataTable stored = Elnerex.Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                DataTable results = DataLayer.Select(new DataObject(connection, schema, stored));
                // A result in this namespace marks a failed select, so the topic is left
                // unchanged.
                if (results.Namespace == "uri:elnerex.dblinker.error")
                {
                    return;
                }
                switch (results.Rows.Count)
                {
                    // With no row returned, the strip for the current type is removed, and the
                    // business type uri and its attribute copy both point to a new offline type.
                    // Only then are the remaining strips removed.
                    case 0:
                        ControlStrips.RemoveControlStrip(pTopic, pTopic.BusinessTopic.BusinessTypeUri);
                        BusinessTypeOffline businessType = new BusinessTypeOffline();
                        businessType.CreateBusinessType(pTopic);
                        pTopic.BusinessTopic.BusinessTypeUri = businessType.Uri;
                        pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, businessType.Uri);
                        ControlStrips.RemoveAllControlStrips(pTopic);
                        break;

                    default:
                        // The stored row, which captions are built from, takes the values read again
                        // (its schema keeps the table name and key), as SubmitEditor writes it.
                        stored.Rows[0].ItemArray = results.Rows[0].ItemArray;
                        // Writing with the schema keeps the column types and key, so GetTable can
                        // rebuild the same table later.
                        StringWriter writer = new StringWriter();
                        stored.WriteXml(writer, XmlWriteMode.WriteSchema);
                        pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeData, writer.ToString());
                        SetRelation(pTopic);
                        SetAttributes(pTopic, results);
                        AddRelationControlStrip(pTopic);
                        break;
                }
            }
        }

        protected override void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
        {
            SetRelation(pTopic);
            // The exists flag makes attributes load from the stored row only on the first add,
            // while relation and strip are set every time.
            if (!pTopic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeExists))
            {
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeExists, true.ToString());
                SetAttributes(pTopic, Elnerex.Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData)));
            }
            AddRelationControlStrip(pTopic);
        }

        /// <summary>
        /// Sends only the edited, writable, non-key columns: modifiedResults starts as an empty
        /// copy of the stored table's schema and loses every column that must not be written.
        /// </summary>
        protected override void _dataContainerDefinition_SubmitEditor(Topic pTopic)
        {
            Connection connection = Connection.GetConnection(_connectionUri);
            SchemaType schema = SchemaType.GetSchemaType(connection.type);
            DataObject data = new DataObject(connection, schema);

            DataTable currentResults = Elnerex.Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
            DataTable modifiedResults = currentResults.Clone();

            // The key columns are saved first because the key must be cleared before its columns
            // can be removed from the table.
            DataColumn[] primaryKeys = (DataColumn[])modifiedResults.PrimaryKey.Clone();
            modifiedResults.PrimaryKey = null;
            foreach (DataColumn column in primaryKeys)
            {
                modifiedResults.Columns.Remove(column.ColumnName);
            }

            // Byte, signed byte and byte array columns are never written back.
            foreach (DataColumn column in currentResults.Columns)
            {
                if (column.DataType == typeof(sbyte) || column.DataType == typeof(byte[]) || column.DataType == typeof(byte))
                {
                    modifiedResults.Columns.Remove(column.ColumnName);
                }
            }
            foreach (CustomProperty property in pTopic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                property.Value.ToString();
                currentResults.Rows[0][property.Uri].ToString();
                // A column whose property value equals the stored value as text is unchanged and
                // dropped. The Contains check skips columns already removed.
                if (modifiedResults.Columns.Contains(property.Uri) && property.Value.ToString() == currentResults.Rows[0][property.Uri].ToString())
                {
                    modifiedResults.Columns.Remove(property.Uri);
                }
            }
            if (modifiedResults.Columns.Count > 0)
            {
                for (int index = 0; index < modifiedResults.Columns.Count; index++)
                {
                    // Stepping index back after a removal makes the column that shifts into that
                    // position get checked too.
                    if (Elnerex.Utility.IsPrimaryKey(modifiedResults.Columns[index].ColumnName, currentResults))
                    {
                        modifiedResults.Columns.Remove(modifiedResults.Columns[index--].ColumnName);
                    }
                }
                object[] values = new object[modifiedResults.Columns.Count];
                int count = 0;
                foreach (DataColumn column in modifiedResults.Columns)
                {
                    values[count++] = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(column.ColumnName);
                    // A TimeSpan column keeps only the time of day from the property's date, e.g.
                    // 2000-01-01 14:30:05 becomes 14:30:05.
                    if (column.DataType == typeof(TimeSpan))
                    {
                        DateTime value = Convert.ToDateTime(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(column.ColumnName));
                        values[count - 1] = new TimeSpan(value.Hour, value.Minute, value.Second);
                        currentResults.Rows[0][column.ColumnName] = values[count - 1];
                    }
                    else
                    {
                        currentResults.Rows[0][column.ColumnName] = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(column.ColumnName);
                    }
                }
                // Values were filled in column order, so this single row lines up with
                // modifiedResults' columns.
                modifiedResults.Rows.Add(values);
                data.CurrentTable = currentResults;
                data.ModifiedTable = modifiedResults;
                // The stored row, now holding the edited values, is saved to the topic before the
                // update is sent.
                StringWriter writer = new StringWriter();
                currentResults.WriteXml(writer, XmlWriteMode.WriteSchema);
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeData, writer.ToString());
                DataLayer.Update(data);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
