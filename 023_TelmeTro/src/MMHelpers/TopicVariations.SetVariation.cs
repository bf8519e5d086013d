// Written for the build: the member of TopicVariation the part's files call that the first commit lacks, from its callers.
using System;
using Elnerex.MindManager.Interop;

namespace TelmeTro.MMHelpers
{
    public partial class TopicVariation
    {
        /// <summary>
        /// Sets the business-type variation of one of the add-in's topics for the state (Normal clears it),
        /// in a host transaction when asked. Unless forced, a topic already in that state is left alone.
        /// </summary>
        public static bool SetVariation(Topic aTopic, MMUtils.SPMapPartVariation variation, string variationText, bool useMMTransaction, bool force)
        {
            bool success = true;
            try
            {
                string typeUri = MMTopic.GetBussinesTypeUri(aTopic);
                if (typeUri == null || !typeUri.StartsWith(MMUtils.BaseAddInUri))
                {
                    return true;
                }
                string variationUri = GetVariationUri(typeUri.Substring(MMUtils.BaseAddInUri.Length), variation);
                if (!force && (aTopic.BusinessTopic.BusinessTypeVariationUri ?? "") == variationUri)
                {
                    return true;
                }

                MMTopic.TopicCallback apply = (topic, parameters) => topic.BusinessTopic.BusinessTypeVariationUri = variationUri;
                if (useMMTransaction)
                    MMTopic.PerformTopicTransaction(aTopic, apply, null, TelmeTro.UndoCaption_UpdateTopicVariation);
                else
                    apply(aTopic, null);

                if (variationUri.Length == 0)
                    sTopicVariationsChanged.Remove(aTopic.Guid);
                else
                    sTopicVariationsChanged.Add(aTopic.Guid);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error setting topic variation " + variation + " " + variationText);
                success = false;
            }
            return success;
        }
    }
}
