/*
 * Shows the create-item dialog. When topics were passed in and the user confirms, it queues them
 * for sending to the chosen list and shows a progress dialog for that queue command. Feedback
 * events are sent for the send request and for its outcome, through a handler that detaches itself
 * when the command finishes. Any exception is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using DraraVan.Connectors;
using TelmeTro.SiteConnections;
using TelmeTro.Commands;
using TelmeTro.UI_Components;
using TelmeTro.MMHelpers;

namespace TelmeTro.SharePointItems
{
    public static class SPItem
    {
        /// <summary>
        /// Shows create dialog to queue topic for creation.
        /// </summary>
        /// <param name="availableSiteConnections"></param>
        public static void DialogCreate(SPSiteConnections availableSiteConnections, List<DraraVan.Connectors.List.ListTypes> listTypes, bool isFolder)
        {
            // Passing null as the source topics opens the dialog without a topic source, so
            // nothing is queued afterward.
            DialogCreate(availableSiteConnections, listTypes, isFolder, null);
        }

        /// <summary>
        /// Shows create dialog to queue topic for creation.
        /// </summary>
        /// <param name="sourceTopics"></param>
        public static void DialogCreate(SPSiteConnections availableSiteConnections, List<DraraVan.Connectors.List.ListTypes> listTypes, bool isFolder, List<Topic> sourceTopics)
        {
            try
            {
                // A null list gives null here, and null > 0 is false, so both a null list and an
                // empty list count as no topics sent.
                bool isTopicSent = sourceTopics?.Count > 0;
                List bSendSelectedList = null;
                // With topics sent, the map is the first topic's document; otherwise it is the
                // active document. The feedback handler below captures it.
                Document map = (isTopicSent) ? sourceTopics.First().Document : MMAppContext.Instance.MMApp.ActiveDocument;

                using (frmCreateItem dlgInformation = new frmCreateItem())
                {
                    // Connections list in setter
                    if (isTopicSent)
                    {
                        dlgInformation.FormMode = frmCreateItem.CreateItemMode.UseTopicAsSource;
                    }
                    else
                    {
                        dlgInformation.FormMode = frmCreateItem.CreateItemMode.NoSource;
                    }

                    dlgInformation.SiteConnections = availableSiteConnections;

                    dlgInformation.IsFolder = isFolder;

                    if (listTypes != null)
                    {
                        dlgInformation.ListTypes = listTypes;
                    }

                    // Queueing happens only when the user confirms and topics were passed in; with
                    // no topics the dialog's result is not used here.
                    if (dlgInformation.ShowDialog(Utils.ParentWindow) == DialogResult.OK && isTopicSent)
                    {
                        bSendSelectedList = dlgInformation.SelectedList;
                        bool bSendSubTopics = dlgInformation.IncludeSubTopics;

                        CommandErrors errors = new CommandErrors();
                        // Appending the current time's ticks makes the command name differ between
                        // calls.
                        using (SPAddQueue commandAddQueue = new SPAddQueue("AddQueue" + DateTime.Now.Ticks.ToString(), "", ref errors))
                        {
                            // Topics are queued only when a list was picked, but the progress
                            // dialog below is shown either way.
                            if (!(bSendSelectedList is null))
                            {
                                FeedbackManagerWrapper.SendEvent(map, EmjFeedbackAction.SendToSelected, null);

                                foreach (Topic eachSentTopic in sourceTopics)
                                {
                                    Utils.DebugWriteLine("SEND " + eachSentTopic.Title.Text);
                                    commandAddQueue.AddToSendQueue(eachSentTopic, bSendSubTopics, bSendSelectedList, true);
                                }
                            }

                            // Declaring the handler as null first lets the lambda refer to itself
                            // and unsubscribe.
                            ExecutionFinishedEventHandler sendFinishedHandler = null;
                            sendFinishedHandler = (sender) =>
                                {
                                    SPCommand command = sender as SPCommand;
                                    if (command != null)
                                    {
                                        command.ExecutionFinished -= sendFinishedHandler;
                                        // The command's Success flag chooses the event: true sends
                                        // the succeeded event, false the failed one.
                                        EmjFeedbackAction action = command.Success ? EmjFeedbackAction.SendToSucceded : EmjFeedbackAction.SendToFailed;
                                        FeedbackManagerWrapper.SendEvent(map, action, null);
                                    }
                                };
                            commandAddQueue.ExecutionFinished += sendFinishedHandler;

                            using (frmProgressDialog progress = new frmProgressDialog(commandAddQueue))
                            {
                                progress.ShowDialog(Utils.ParentWindow);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
