using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of BusinessType: registering the host business type, the connection check and disposal.
    internal abstract partial class BusinessType
    {
        /// <summary>
        /// Takes the registered type with this uri, or registers it (with its variations, context commands and
        /// handlers) when it is new; _isCreated tells which.
        /// </summary>
        protected void RegisterBusinessType(string uri, string connectionUri, string imagePath)
        {
            _connectionUri = connectionUri;
            _businessType = GetBusinessType(uri);
            _isCreated = _businessType == null;
            if (_isCreated)
            {
                _businessType = _application.BusinessTypeRegistry.RegisterBusinessType(uri, imagePath);
                _dataContainerDefinition = _businessType.DataContainerDefinition;
                _customPropertiesDefinition = _dataContainerDefinition.CustomPropertiesDefinition;

                _businessType.BusinessTopicAdded += _businessType_BusinessTopicAdded;
                _dataContainerDefinition.StartEditor += _dataContainerDefinition_StartEditor;
                _customPropertiesDefinition.CanDefineProperties += _customPropertiesDefinition_CanDefineProperties;
                AddHandlers();

                string system = _application.GetPath(MmDirectory.mmDirectorySystem);
                AddVariation(DatabaseLinker.UriBusinessTypeVariationNew, system + DatabaseLinker.ImagePathBusinessTypeVariationNew, Properties.Resources.BusinessTypeVariationNewToolTip);
                AddVariation(DatabaseLinker.UriBusinessTypeVariationRead, system + DatabaseLinker.ImagePathBusinessTypeVariationRead, Properties.Resources.BusinessTypeVariationReadToolTip);
                AddVariation(DatabaseLinker.UriBusinessTypeVariationOutOfDate, system + DatabaseLinker.ImagePathBusinessTypeVariationOutOfDate, Properties.Resources.BusinessTypeVariationOutOfDateToolTip);
                AddVariation(DatabaseLinker.UriBusinessTypeVariationOrphan, system + DatabaseLinker.ImagePathBusinessTypeVariationOrphan, Properties.Resources.BusinessTypeVariationOrphanToolTip);
                AddVariation(DatabaseLinker.UriBusinessTypeVariationDeleted, system + DatabaseLinker.ImagePathBusinessTypeVariationDeleted, Properties.Resources.BusinessTypeVariationDeletedToolTip);
                AddVariation(DatabaseLinker.UriBusinessTypeVariationNoConnection, system + DatabaseLinker.ImagePathBusinessTypeVariationNoConnection, Properties.Resources.BusinessTypeVariationNoConnectionToolTip);

                AddContextCommand(DatabaseLinker.UriCommandInfo, 1);
                AddContextCommand(DatabaseLinker.UriCommandEdit, 2);
                AddContextCommand(DatabaseLinker.UriCommandDisconnect, 3);
                AddContextCommand(DatabaseLinker.UriCommandConvert, 4);

                Component.businessTypes.Add(this);
            }
        }

        /// <summary>
        /// Wires the handlers a business type class declares itself (refresh, submit, property views).
        /// </summary>
        protected virtual void AddHandlers()
        {
        }

        /// <summary>
        /// True when the topic's connection is among the loaded connections and its schema type is loaded; the
        /// topic shows the no-connection variation while it is not. showMessage tells the user why.
        /// </summary>
        public static bool CheckConnection(Topic topic, bool showMessage)
        {
            Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            bool valid = connection != null && SchemaType.GetSchemaType(connection.type) != null;
            BusinessTopic businessTopic = topic.BusinessTopic;
            _topic = topic;
            if (!valid && businessTopic.BusinessTypeVariationUri != DatabaseLinker.UriBusinessTypeVariationNoConnection)
            {
                Transaction transaction = topic.Document.NewTransaction(Properties.Resources.TransactionSetAttribute);
                transaction.Execute += transaction_SetBusinessTypeNoConnection_Execute;
                transaction.Start();
            }
            else if (valid && businessTopic.BusinessTypeVariationUri == DatabaseLinker.UriBusinessTypeVariationNoConnection)
            {
                Transaction transaction = topic.Document.NewTransaction(Properties.Resources.TransactionSetAttribute);
                transaction.Execute += transaction_SetBusinessTypeEmpty_Execute;
                transaction.Start();
            }
            if (!valid && showMessage)
            {
                Utility.ShowWarning(Properties.Resources.StringsConnectionInvalid);
            }
            return valid;
        }

        public virtual void Dispose()
        {
            if (_isCreated && _businessType != null)
            {
                _application.BusinessTypeRegistry.UnRegisterBusinessType(_businessType.Uri);
            }
            Utility.Release(_businessType);
            _businessType = null;
            GC.SuppressFinalize(this);
        }
    }
}
