using System;
using System.Data;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    /// <summary>
    /// Business type for topics whose source is unknown.
    /// </summary>
    internal class BusinessTypeUnkown : BusinessTypeTopic, IDisposable
    {
        // Register new business type
        public BusinessTypeUnkown()
        {
        }

        // Create from an existing business type
        public BusinessTypeUnkown(Elnerex.MindManager.Interop.Topic topic)
        {
            // Real configuration is loaded from the connection document when the topic is added to a document
            CreateBusinessType(topic);
        }

        // Create new business type
        public BusinessTypeUnkown(string uri, System.Data.DataTable results, Connection connection, System.Data.DataColumn[] columns, bool includeConfig)
        {
            CreateBusinessType(uri, results, connection, columns, includeConfig);
        }

        // Register a new business type
        private void RegisterBusinessType(string uri, string connectionUri)
        {
            // The icon path is the application's system directory plus
            // ImagePathBusinessTypeUnknown.
            RegisterBusinessType(uri, connectionUri, _application.GetPath(Elnerex.MindManager.Interop.MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathBusinessTypeUnknown);
            // Tooltip and UI mask are set only when _isCreated is true after registration.
            if (_isCreated)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeUnknownToolTip;
                // Adds 256 + 16 + 1 = 273 to the existing mask value.
                _businessType.DisableUiMask = _businessType.DisableUiMask + 256 + 16 + 1;
            }
        }

        public void CreateBusinessType(Elnerex.MindManager.Interop.Topic topic)
        {
            // Uses the topic's own business type uri and its stored connection uri.
            RegisterBusinessType(topic.BusinessTopic.BusinessTypeUri, topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            _tableName = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            if (_isCreated)
            {
                // Real configuration is loaded from the connection document when the topic is added to a document
                AddAttributes(topic);
                AddRealtions();
            }
            // The relation control strip is added even when _isCreated is false.
            AddRelationControlStrip(topic);
        }

        // Finish creation of the new business type
        public void CreateBusinessType(string uri, System.Data.DataTable results, Connection connection, System.Data.DataColumn[] columms, bool includeConfig)
        {
            RegisterBusinessType(uri, connection.uri);
            _tableName = results.TableName;
            if (_isCreated)
            {
                // Add attributes
                AddAttributes(results, columms, connection, includeConfig);
                // Add realtions
                AddRealtions();
            }
        }

        /// <summary>
        /// Empty override: a refresh leaves the topic unchanged.
        /// </summary>
        protected override void _businessType_Refresh(Elnerex.MindManager.Interop.Document pDocument, Elnerex.MindManager.Interop.Topic pTopic)
        {
        }

        /// <summary>
        /// Order: relation first, then attributes from the stored DataSet XML, then the control
        /// strip.
        /// </summary>
        protected override void _businessType_BusinessTopicAdded(Elnerex.MindManager.Interop.Document pDocument, Elnerex.MindManager.Interop.Topic pTopic)
        {
            // Add relation for this topic
            SetRelation(pTopic);
            // Add attributes
            SetAttributes(pTopic, Utility.GetTable((string)pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData)));
            // Add control strip
            AddRelationControlStrip(pTopic);
        }

        /// <summary>
        /// Empty override: submitting the editor changes nothing.
        /// </summary>
        protected override void _dataContainerDefinition_SubmitEditor(Elnerex.MindManager.Interop.Topic pTopic)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
