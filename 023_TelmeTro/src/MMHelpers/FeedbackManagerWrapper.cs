/*
 * Sends custom add-in feedback events to the host's feedback manager. Each action value is turned
 * into a fixed label text, and query actions also get a source label built from the sync
 * definition's object types. SendEvent uses a per-document feedback manager when a document is
 * given and the application-wide one otherwise. Any exception is swallowed, so callers never see a
 * failure from sending feedback.
 */
using Elnerex.MindManager.Interop;
using TelmeTro.Data;
using System.Linq;

namespace TelmeTro.MMHelpers
{
    internal static class FeedbackManagerWrapper
    {
        internal static void SendEvent(Elnerex.MindManager.Interop.Document document, EmjFeedbackAction action, SyncDefinition syncDef = null)
        {
            try
            {
                // Actions that ActionToString has no case for produce an empty action text, which
                // is still sent.
                string actionTxt = ActionToString(action);
                string sourceLabel = string.Empty;
                // Only the three query outcomes carry a source label. QueryRefreshed and the
                // send-to actions go out with an empty label.
                switch (action)
                {
                    case EmjFeedbackAction.QuerySucceded:
                    case EmjFeedbackAction.QueryFailed:
                    case EmjFeedbackAction.QuerySelected:
                        {
                            // has to be one of the sources we monitor
                            sourceLabel = GetFeedbackLabel(syncDef);
                        }
                        break;
                    default:
                        {
                            break;
                        }
                }

                if (document != null)
                {
                    // The per-document manager is fetched on every call and released right after
                    // the event. The application-level manager on the else branch is not fetched
                    // here, so it is not released.
                    IDocumentFeedbackManager feedbackDoc = MMAppContext.Instance.FeedbackManager.GetDocumentManager(document);
                    feedbackDoc.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryAddIns, actionTxt, sourceLabel);
                    Elnerex.ComUtilities.Release(feedbackDoc);
                }
                else
                {
                    MMAppContext.Instance.FeedbackManager.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryAddIns, actionTxt, sourceLabel);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Example: object types "Tasks" and "Issues" give "Tasks, Issues". A null definition or an
        /// empty type list gives an empty string.
        /// </summary>
        private static string GetFeedbackLabel(SyncDefinition syncDef)
        {
            string returning = string.Empty;
            if (syncDef != null)
            {
                returning = string.Join(", ", syncDef.ObjectTypes);
            }

            return returning;
        }

        /// <summary>
        /// Maps each action to its fixed label text. Any value not listed below returns the empty
        /// string set here.
        /// </summary>
        private static string ActionToString(EmjFeedbackAction action)
        {
            string returning = string.Empty;
            switch (action)
            {
                case EmjFeedbackAction.QueryFailed:
                    {
                        returning = "SP query - failed";
                    }
                    break;
                case EmjFeedbackAction.QueryRefreshed:
                    {
                        returning = "SP query - refreshed";
                    }
                    break;
                case EmjFeedbackAction.QuerySelected:
                    {
                        returning = "SP query - selected";
                    }
                    break;
                case EmjFeedbackAction.QuerySucceded:
                    {
                        returning = "SP query - succeeded";
                    }
                    break;
                case EmjFeedbackAction.SendToFailed:
                    {
                        returning = "SP linker send to - failed";
                    }
                    break;
                case EmjFeedbackAction.SendToSelected:
                    {
                        returning = "SP linker send to - selected";
                    }
                    break;
                case EmjFeedbackAction.SendToSucceded:
                    {
                        returning = "SP linker send to - succeeded";
                    }
                    break;
            }
            return returning;
        }
    }
}
