using System;
using System.Data;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of BusinessTypeRelation: registering the relation type and reading the related rows on refresh.
    partial class BusinessTypeRelation
    {
        /// <summary>
        /// A relation topic holds its paging and search as properties: start (1-based row), count and search.
        /// </summary>
        public void CreateBusinessType(string uri, string connectionUri)
        {
            RegisterBusinessType(uri, connectionUri, _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathBusinessTypeRelation);
            _connection = Connection.GetConnection(connectionUri);
            if (_isCreated)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeRelationToolTip;
                AddAttribute(DatabaseLinker.AttributeStart, DatabaseLinker.AttributeStart, true, "System.Int32");
                AddAttribute(DatabaseLinker.AttributeCount, DatabaseLinker.AttributeCount, true, "System.Int32");
                AddAttribute(DatabaseLinker.AttributeSearch, DatabaseLinker.AttributeSearch, true, "System.String");
            }
        }

        protected override void AddHandlers()
        {
            _businessType.Refresh += _businessType_Refresh;
            _dataContainerDefinition.SubmitEditor += _dataContainerDefinition_SubmitEditor;
            _customPropertiesDefinition.CanShowBasicOrAllProperties += _customPropertiesDefinition_CanShowBasicOrAllProperties;
        }

        /// <summary>
        /// Reads the rows related to the stored row (one page from start, count rows, narrowed by search) and
        /// adds, marks or orphans the child topics in one undo step.
        /// </summary>
        private void _businessType_Refresh(Document pDocument, Topic pTopic)
        {
            if (CheckConnection(pTopic, true) == false)
                return;

            CustomAttributes attributes = pTopic.GetAttributes(DatabaseLinker.Uri);
            _connection = Connection.GetConnection(attributes.GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            _schemaType = SchemaType.GetSchemaType(_connection.type);
            Relation relation = _connection.GetRelation(attributes.GetAttributeValue(DatabaseLinker.AttributeRelationUri).Replace(DatabaseLinker.UriCommandRelation + "." + _connection.uri.Replace(DatabaseLinker.UriConnection + ".", String.Empty) + ".", String.Empty));
            if (relation == null)
            {
                Utility.ShowWarning(Properties.Resources.WarningRelationNotAllowed);
                return;
            }

            DataObject data = new DataObject(_connection, _schemaType, Utility.GetTable(attributes.GetAttributeValue(DatabaseLinker.AttributeData)));
            data.Relation = relation;
            data.Start = Convert.ToInt32(attributes.GetAttributeValue(DatabaseLinker.AttributeStart));
            data.Limit = Convert.ToInt32(attributes.GetAttributeValue(DatabaseLinker.AttributeCount));
            DataTable results = DataLayer.GetRelation(data);
            if (results.Namespace == "uri:elnerex.dblinker.error")
                return;
            results.TableName = relation.foreignTable;
            Utility.SetPrimaryKeys(results, _connection, _schemaType);
            _results = results;
            ApplyRowFilter(_results, attributes.GetAttributeValue(DatabaseLinker.AttributeSearch));

            Transaction transaction = pDocument.NewTransaction(Properties.Resources.TransactionCreateRelation);
            transaction.Execute += transaction_Execute;
            transaction.Start();
        }
    }
}
