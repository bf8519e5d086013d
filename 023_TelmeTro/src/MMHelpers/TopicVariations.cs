using System;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;
using TelmeTro.MMHelpers;

namespace TelmeTro.MMHelpers
{
    /// <summary>
    /// Class to handle business topic variations.
    /// </summary>
    public partial class TopicVariation
    {
        /// <summary>
        /// Track changed state since SDK calls are XML approximations.
        /// </summary>
        static HashSet<string> sTopicVariationsChanged = new HashSet<string>();

        /// <summary>
        /// Identifies the busy state variation.
        /// </summary>
        public const string BusTopicBusyQualifier = "//SPConnectorBusy";
        /// <summary>
        /// Identifies the waiting state variation.
        /// </summary>
        public const string BusTopicWaitingQualifier = "//SPConnectorWaiting";
        /// <summary>
        /// Identifies the error state variation.
        /// </summary>
        public const string BusTopicBrokenQualifier = "//SPConnectorError";
        /// <summary>
        /// Identifies the cancel state variation.
        /// </summary>
        public const string BusTopicCancelledQualifier = "//SPConnectorCancelled";
        /// <summary>
        /// Identifies the deleted state variation.
        /// </summary>
        public const string BusTopicDeletedQualifier = "//SPDeleted";

        /// <summary>
        /// Set the variation of a topic.
        /// </summary>
        /// <param name="mapIdentifier"></param>
        /// <param name="topicGuid"></param>
        /// <param name="variation"></param>
        /// <returns></returns>
        public static bool SetVariation(string mapIdentifier, string topicGuid, MMUtils.SPMapPartVariation variation)
        {
            // Uses a Mind Manager transaction by default; callers inside an existing transaction
            // should use the overload that takes useTransaction.
            return SetVariation(mapIdentifier, topicGuid, variation, true);
        }

        /// <summary>
        /// Set the variation of a topic.
        /// </summary>
        /// <param name="mapIdentifier"></param>
        /// <param name="topicGuid"></param>
        /// <param name="variation"></param>
        /// <returns></returns>
        public static bool SetVariation(string mapIdentifier, string topicGuid, MMUtils.SPMapPartVariation variation, bool useTransaction)
        {
            // Starts as true so a topic that cannot be found counts as success and nothing is
            // changed.
            bool success = true;
            Topic aTopic = null;
            try
            {
                // Returns null when the GUID is not in the map; that case falls through and
                // reports success.
                aTopic = MMUtils.FindTopicByGuid(mapIdentifier, topicGuid);
                if (aTopic != null)
                {
                    success = SetVariation(aTopic, variation, useTransaction);
                }
            }
            catch(Exception ex)
            {
                // A lookup or COM failure is logged and reported as false instead of being thrown
                // to the caller.
                Logging.LogException(ex, "Error setting topic variation");
                success = false;
            }
            finally
            {
                // Runs in finally so the COM reference is released on both the success and the
                // failure path, including when aTopic is still null.
                Elnerex.ComUtilities.Release(aTopic);
            }

            return success;
        }

        /// <summary>
        /// Sets the variation of the topic.
        /// </summary>
        /// <param name="aTopic"></param>
        /// <param name="variation"></param>
        public static bool SetVariation(Topic aTopic, MMUtils.SPMapPartVariation variation)
        {
            // An empty variation text with a transaction and no forcing is the default here.
            return SetVariation(aTopic, variation, "");
        }

        /// <summary>
        /// Sets the variation of the topic.
        /// </summary>
        /// <param name="aTopic"></param>
        /// <param name="variation"></param>
        public static bool SetVariation(Topic aTopic, MMUtils.SPMapPartVariation variation, bool useMMTransaction)
        {
            // Passes an empty variation text and no forcing; only the choice of transaction is
            // left to the caller.
            return SetVariation(aTopic, variation, "", useMMTransaction, false);
        }

        /// <summary>
        /// Sets the variation of the topic.
        /// </summary>
        /// <param name="aTopic"></param>
        /// <param name="variation"></param>
        public static bool SetVariation(Topic aTopic, MMUtils.SPMapPartVariation variation, string variationText)
        {
            return SetVariation(aTopic, variation, variationText, true, false);
        }

        /// <summary>
        /// Take all variations set by this helper class and set them back to Normal.
        /// </summary>
        /// <param name="map"></param>
        public static void RevertVariations(IDocument map)
        {
            // A null map is ignored so that callers do not need to check it first.
            if (map != null)
            {
                // Floating topics are not reached from the central topic, so they are walked
                // separately before the central tree.
                foreach (Topic floatTopic in map.AllFloatingTopics)
                {
                    // Only topics recorded in sTopicVariationsChanged are reset, so variations
                    // that other code set are left alone.
                    if (sTopicVariationsChanged.Contains(floatTopic.Guid))
                    {
                        // Forced and outside a transaction, so the reset also happens on maps the
                        // user can only view.
                        SetVariation(floatTopic, MMUtils.SPMapPartVariation.Normal, "", false, true);
                    }
                }
                RevertVariations(map.CentralTopic);
            }
        }

        /// <summary>
        /// Take all variations set by this helper class and set them back to Normal.
        /// </summary>
        /// <param name="topic"></param>
        public static void RevertVariations(Topic topic)
        {
            if (topic != null)
            {
                // Same rule as for floating topics: only topics this helper changed are put back
                // to Normal.
                if (sTopicVariationsChanged.Contains(topic.Guid))
                {
                    SetVariation(topic, MMUtils.SPMapPartVariation.Normal, "", false, true);
                }
                // Depth-first recursion, so a very deep topic tree grows the call stack by the
                // same depth.
                foreach (Topic subTopic in topic.SubTopics)
                {
                    RevertVariations(subTopic);
                }
            }
        }

        /// <summary>
        /// Gets the variation of the topic.
        /// </summary>
        /// <param name="aTopic"></param>
        /// <returns></returns>
        public static MMUtils.SPMapPartVariation GetVariation(Topic aTopic)
        {
            return SPConnectorBusinessTopic.GetTopicVariation(aTopic);
        }

        /// <summary>
        /// Gets the file path of the icon to be used by a topic with a business variation.
        /// </summary>
        /// <param name="variationType"></param>
        /// <returns></returns>
        public static string GetSPAIMapPartIconPath(MMUtils.SPMapPartVariation variationType)
        {
            return GetSPAIMapPartIconPath(variationType, false);
        }

        /// <summary>
        /// Gets the file path of the icon to be used by a topic with a business variation.
        /// </summary>
        /// <param name="variationType"></param>
        /// <param name="isQuery"></param>
        /// <returns></returns>
        public static string GetSPAIMapPartIconPath(MMUtils.SPMapPartVariation variationType, bool isQuery)
        {
            // The switch appends a bare file name, so the returned directory path must already end
            // with a separator.
            string iconPath = MMUtils.GetPath(MMUtils.SPAIDirectory.AppResources, false);
            switch(variationType)
            {
                case MMUtils.SPMapPartVariation.Normal:
                    iconPath += isQuery ? "SP_AddIn_Query_16.png" : "SP_AddIn_16.png";
                    break;
                case MMUtils.SPMapPartVariation.Error:
                    iconPath += isQuery ? "SP_AddIn_Disconnected_Query_16.png" : "SP_AddIn_Disconnected_16.png";
                    break;
                // Busy and Waiting share one icon; only the variation URI tells them apart.
                case MMUtils.SPMapPartVariation.Busy:
                    iconPath += "BusTopicBusy.png";
                    break;
                case MMUtils.SPMapPartVariation.Waiting:
                    iconPath += "BusTopicBusy.png";
                    break;
                // Cancel uses the same icons as Error.
                case MMUtils.SPMapPartVariation.Cancel:
                    iconPath += isQuery ? "SP_AddIn_Disconnected_Query_16.png" : "SP_AddIn_Disconnected_16.png";
                    break;
                case MMUtils.SPMapPartVariation.Deleted:
                    iconPath += "SP_AddIn_Deleted_16.png";
                    break;
                // None and any unlisted value return the bare directory with no file name.
                default:
                    break;
            }
            return iconPath;
        }

        /// <summary>
        /// Gets the variation URI for the indicated state.
        /// </summary>
        /// <param name="busTopicUri"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string GetVariationUri(string busTopicUri, MMUtils.SPMapPartVariation state)
        {
            // Normal and None both map to an empty URI, which clears the business variation on the
            // topic.
            string variationUri = "";
            switch (state)
            {
                case MMUtils.SPMapPartVariation.Busy:
                    // Example: a topic URI T in the Busy state gives BaseAddInUri + T +
                    // "//SPConnectorBusy".
                    variationUri = MMUtils.BaseAddInUri + busTopicUri + BusTopicBusyQualifier;
                    break;
                case MMUtils.SPMapPartVariation.Waiting:
                    variationUri = MMUtils.BaseAddInUri + busTopicUri + BusTopicWaitingQualifier;
                    break;
                case MMUtils.SPMapPartVariation.Normal:
                    variationUri = "";
                    break;
                case MMUtils.SPMapPartVariation.Error:
                    variationUri = MMUtils.BaseAddInUri + busTopicUri + BusTopicBrokenQualifier;
                    break;
                case MMUtils.SPMapPartVariation.Cancel:
                    variationUri = MMUtils.BaseAddInUri + busTopicUri + BusTopicCancelledQualifier;
                    break;
                case MMUtils.SPMapPartVariation.Deleted:
                    variationUri = MMUtils.BaseAddInUri + busTopicUri + BusTopicDeletedQualifier;
                    break;
                case MMUtils.SPMapPartVariation.None:
                    variationUri = "";
                    break;
            }
            return variationUri;
        }

        /// <summary>
        /// Determines the variation from the URI string.
        /// </summary>
        /// <param name="busTopicUriQualifier"></param>
        /// <param name="variationUri"></param>
        /// <returns></returns>
        public static MMUtils.SPMapPartVariation GetVariationFromUri(string busTopicUriQualifier, string variationUri)
        {
            // This initial None is always overwritten; the method never returns None, and anything
            // that does not match falls back to Normal.
            MMUtils.SPMapPartVariation variation = MMUtils.SPMapPartVariation.None;
            // Busy and Waiting need an exact match, while Error, Cancel and Deleted only need the
            // URI to contain the expected form, so extra trailing text still counts.
            if (variationUri == GetVariationUri(busTopicUriQualifier, MMUtils.SPMapPartVariation.Busy))
            {
                variation = MMUtils.SPMapPartVariation.Busy;
            }
            else if (variationUri == GetVariationUri(busTopicUriQualifier, MMUtils.SPMapPartVariation.Waiting))
            {
                variation = MMUtils.SPMapPartVariation.Waiting;
            }
            else if (variationUri.Contains(GetVariationUri(busTopicUriQualifier, MMUtils.SPMapPartVariation.Error)))
            {
                variation = MMUtils.SPMapPartVariation.Error;
            }
            else if (variationUri.Contains(GetVariationUri(busTopicUriQualifier, MMUtils.SPMapPartVariation.Cancel)))
            {
                variation = MMUtils.SPMapPartVariation.Cancel;
            }
            else if (variationUri.Contains(GetVariationUri(busTopicUriQualifier, MMUtils.SPMapPartVariation.Deleted)))
            {
                variation = MMUtils.SPMapPartVariation.Deleted;
            }
            else
            {
                variation = MMUtils.SPMapPartVariation.Normal;
            }

            return variation;
        }
        
        /// <summary>
        /// Sets the variation for the topic.
        /// </summary>
        /// <param name="aTopic"></param>
        /// <param name="variation"></param>
        /// <param name="variationText"></param>
        private static void setTopicVariation(Topic aTopic, MMUtils.SPMapPartVariation variation, string variationText, bool force = false)
        {
            // A non-short-circuit OR, so the editability check always runs even when force is
            // true.
            if (MMUtils.IsMapEditableFor(aTopic.Document, MmContributorPermissions.mmContributorPermissionsView) | force)
            {
                try
                {
                    Logging.Log("Setting topic variation to " + variation.ToString());
                    // The variation URI is built from the topic's own business type URI, so it
                    // matches what GetVariationFromUri expects for that type.
                    string variationUri = GetVariationUri(aTopic.BusinessTopic.BusinessTypeUri, variation);
                    aTopic.BusinessTopic.BusinessTypeVariationUri = variationUri;
                }
                catch (Exception ex)
                {
                    // A failure is only logged; the caller is not told.
                    Logging.LogException(ex, "Error setting topic variation");
                }
            }            
        }
    }
}
