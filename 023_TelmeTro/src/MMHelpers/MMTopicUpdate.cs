/*
 * Looks up one topic by GUID across all topics of a MindManager document, passes it with the
 * stored parameters to a caller-supplied callback, and then releases the topic's COM reference.
 * The constructor captures the GUID, callback and parameters; Execute does the lookup, callback
 * and release in that order.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using TelmeTro.ErrorsAndReporting;
using DraraVan.Connectors;

namespace TelmeTro.MMHelpers
{
   public class MMTopicUpdate
   {
      public delegate void TopicCallback(Topic aTopic, object[] parms);
      TopicCallback _topicCallback;
      object[] _parms;

      /// <summary>
    /// Topic GUID of topic being updated or created from a Sp Item (for "create/update"
    /// command instance only).
    /// </summary>
      private string _topicGUID = "";
      public MMTopicUpdate(string topicGUID, TopicCallback aTopicCallback, object[] parms)
      {
         _topicGUID = topicGUID;
         _topicCallback = aTopicCallback;
         _parms = parms;
      }

      public void Execute(IDocument doc)
      {
         Topic topic = null;
         try
         {
            topic = (Topic)doc.Range(MmRange.mmRangeAllTopics, true).FindByGuid(_topicGUID);

            _topicCallback(topic, _parms);
         }
         catch (System.Exception exc)
         {
            // Exceptions from the lookup or the callback are handled here and not rethrown to the
            // caller of Execute.
            ErrorHandling.HandleException(exc);
         }
         finally
         {
            // The release runs only after the callback returns, so the callback must not keep the
            // topic for later use.
            if (topic != null)
            {
               ComUtilities.Release(topic);
            }
         }
      }

   }
}
