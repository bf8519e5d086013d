using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // Second half of BusinessTypeOffline: the read-only type a disconnected topic takes.
    internal partial class BusinessTypeOffline
    {
        /// <summary>
        /// The offline type of a topic is its own type with the offline prefix, so it keeps the same properties.
        /// </summary>
        public void CreateBusinessType(Topic topic)
        {
            string uri = topic.BusinessTopic.BusinessTypeUri
                .Replace(DatabaseLinker.UriBusinessTypeIdentifier, DatabaseLinker.UriBusinessTypeOffline)
                .Replace(DatabaseLinker.UriBusinessTypeNoIdentifier, DatabaseLinker.UriBusinessTypeOffline);
            RegisterBusinessType(uri, topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri),
                _application.GetPath(MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathBusinessTypeOffline);
            if (_isCreated)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeOfflineToolTip;
                AddAttributes(topic);
            }
        }

        protected override void AddHandlers()
        {
            _customPropertiesDefinition.CanShowBasicOrAllProperties += _customPropertiesDefinition_CanShowBasicOrAllProperties;
        }
    }
}
