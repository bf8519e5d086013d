using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class BusinessTypeOffline : BusinessType, IDisposable
    {
        // Create new business type
        public BusinessTypeOffline()
        {
        }

        // Create from an existing business type
        public BusinessTypeOffline(Elnerex.MindManager.Interop.Topic topic)
        {
            // Real configuration is loaded from the connection document when the topic is added to a document
            CreateBusinessType(topic);
        }

        /// <summary>
        /// Values come from the DataSet XML stored in the topic's AttributeData attribute. Control
        /// strips are then removed from the topic.
        /// </summary>
        protected override void _businessType_BusinessTopicAdded(Elnerex.MindManager.Interop.Document pDocument, Elnerex.MindManager.Interop.Topic pTopic)
        {
            SetAttributes(pTopic, Utility.GetTable((string)pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData)));
            ControlStrips.RemoveAllControlStrips(pTopic);
        }

        private void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
        {
            // Always allows both the basic and the full property view.
            pCanShowBasicOrAllProperties = true;
        }
    }
}
