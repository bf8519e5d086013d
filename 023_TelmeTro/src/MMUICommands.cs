/*
 * Builds and tears down the add-in's ribbon commands in the mind-map host, and carries out the
 * actions they trigger. The background-worker base runs doWork, which calls initializeUICommands.
 * Add registers each MMUICommand only once by name in _uiCommands, so a later Add with the same
 * name reuses the existing command in another control collection. addButtonToRibbon places the
 * main command's button in a ribbon group and fills its dropdown with send, query, refresh and
 * import entries, each wired to a handler below. CleanUp cleans every registered command, detaches
 * the main command's handlers and releases the COM objects held in fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Elnerex;
using Elnerex.MindManager.Interop;
using TelmeTro.Commands;
using TelmeTro.Data;
using static DraraVan.Connectors.List;
using TelmeTro.MMHelpers;
using TelmeTro.SharePointItems;
using TelmeTro.SiteConnections;
using TelmeTro.Utilities;

namespace TelmeTro
{
    internal partial class MMUICommands : SPAIBackGroundWorker
    {
        /// <summary>
        /// COM control references; CleanUp releases each one that is set and then nulls it.
        /// </summary>
        private Control _mainSPAIDropdown = null;
        private Control _taskSPAIDropdown = null;
        /// <summary>
        /// Main dropdown command; its UpdateState handler decides whether it is enabled and visible
        /// in the ribbon.
        /// </summary>
        private Command _mainSPAICommand = null;
        /// <summary>
        /// The subscribed delegates are kept in fields so that CleanUp can detach the same
        /// instances with -=.
        /// </summary>
        private ICommandEvents_UpdateStateEventHandler _mainCmdUpdateState = null;
        private ICommandEvents_UpdateCommandEventHandler _mainCmdUpdateCommand = null;
        /// <summary>
        /// Every command created through Add, searched by display name so that one command is never
        /// created twice.
        /// </summary>
        private List<MMUICommand> _uiCommands;

        private const string ribbonSendToGroupUri = @"http://www.elnerex.com/MindManager/Ribbon/2007/SendTasksToGroup";
        private const string ribbonQueriesGroupUri = @"http://www.elnerex.com/MindManager/Ribbon/2007/QueriesGroup";

        public MMUICommands()
        {
            _uiCommands = new List<MMUICommand>();
            _logOperationDescription = "Adding Ribbon Commands";
        }

        /// <summary>
        /// Shorthand overload with no dynamic menu, and with state not derived from all selected
        /// topics.
        /// </summary>
        public void Add(string cmdName, string cmdToolTipShort, string cmdToolTipLong, string accelerator,
                        MMUICommand.CommandScope location, MMUICommand.commandCallback commandMethod, Controls ctrlCollection)
        {
            Add(cmdName, cmdToolTipShort, cmdToolTipLong, accelerator,
                        location, commandMethod, ctrlCollection, MmDynamicMenu.mmDynamicMenuNone, false);
        }

        public void Add(string cmdName, string cmdToolTipShort, string cmdToolTipLong, string accelerator,
                        MMUICommand.CommandScope location, MMUICommand.commandCallback commandMethod, Controls ctrlCollection, MmDynamicMenu dynamicMenu,
                        bool checkAllSelectedForState)
        {
            // A linear search on the display name cmdName, while a new command's internal name
            // comes from MMUtils.GetInternalCommandName(cmdName).
            MMUICommand command = _uiCommands.Find(delegate(MMUICommand uiCommand)
            {
                return (uiCommand.CommandName == cmdName);
            });

            // On a duplicate name no new command is built, and the passed tooltips, accelerator,
            // scope, callback and flags are ignored. Only the existing MmCommand's button is added
            // to ctrlCollection, so one command can appear in several menus.
            if (command != null)
            {
                ctrlCollection.AddButton(command.MmCommand);
            }
            else
            {
                // A new command receives ctrlCollection and dynamicMenu together with its texts,
                // scope and callback.
                MMUICommand newCommand = new MMUICommand(MMUtils.GetInternalCommandName(cmdName), cmdName, cmdToolTipShort, cmdToolTipLong, accelerator,
                                            location, commandMethod, ctrlCollection, dynamicMenu);

                // Set after construction, so it is not part of the constructor's arguments.
                newCommand.UseAllSelectedToDetermineState = checkAllSelectedForState;
                _uiCommands.Add(newCommand);
            }
        }

        /// <summary>
        /// Cleans the registered commands first, then the main command, then the two dropdown
        /// controls. Every field is nulled, so a second call finds nothing left to release.
        /// </summary>
        public void CleanUp()
        {
            foreach (MMUICommand uiCommand in _uiCommands)
            {
                uiCommand.CleanUp();
            }

            if (null != _mainSPAICommand)
            {
                // Each handler is detached with its stored delegate before the command is
                // released; then the delegate field is cleared.
                _mainSPAICommand.UpdateState -= _mainCmdUpdateState;
                _mainCmdUpdateState = null;
                _mainSPAICommand.UpdateCommand -= _mainCmdUpdateCommand;
                _mainCmdUpdateCommand = null;
                ComUtilities.Release(_mainSPAICommand);
            }
            _mainSPAICommand = null;

            if (null != _mainSPAIDropdown)
            {
                ComUtilities.Release(_mainSPAIDropdown);
                _mainSPAIDropdown = null;
            }

            if (null != _taskSPAIDropdown)
            {
                ComUtilities.Release(_taskSPAIDropdown);
                _taskSPAIDropdown = null;
            }
        }

        /// <summary>
        /// Both arguments are ignored; the work is only building the UI commands.
        /// </summary>
        protected override void doWork(BackgroundWorker worker = null, DoWorkEventArgs e = null)
        {
            initializeUICommands();
        }

        #region Private Methods

        // 2013-06-12: the st2 ribbon has it's own way of doing things.
        //    if the ST1 ribbon is trying to add seperate ribbon commands, it will mess stuff up.
        //
        //    We cannot just delete the entire RibbonGroup in st1, because any changes we have 
        //    made to the SPList Ribbon group by adding our Commands, would be gone and
        //    we would crash if we tried to add the Commands again below.
        //    So, instead, we search the ribbon group for our main command button and just remove that

        private void removeSpaiRibbonCommand(RibbonGroup cmdRibbonGroup)
        {
            // Captions are compared by exact string equality with the main button title, so a
            // control whose caption differs in any way is left in place.
            foreach (Control control in cmdRibbonGroup.GroupControls)
            {
                if (control.Caption.Equals(TelmeTro.Cmd_MainButton_Title))
                {
                    // Only the first match is deleted; returning right away stops the loop over
                    // the collection that was just changed.
                    control.Delete();
                    return;
                }
            }
        }

        /// <summary>
        /// Needs _mainSPAICommand to be set beforehand, because its button is added first and
        /// becomes the dropdown host. The order of the AddLabel and Add calls is the menu order:
        /// send, then query label with list and search, then management label with refresh selected
        /// and refresh all, then import label with resources and categories.
        /// </summary>
        private Control addButtonToRibbon(RibbonGroup ribbonGroup)
        {
            Control retControl = ribbonGroup.GroupControls.AddButton(_mainSPAICommand);

            // The send entry uses the SendTo dynamic menu and is limited to non-business topics,
            // and its state is checked against all selected topics rather than one.
            Add(TelmeTro.SendToSPRibbon_SendBtnTitle, string.Empty, string.Empty, TelmeTro.SendToSPRibbon_SendHotKey, MMUICommand.CommandScope.AllNonBusinessTopics,
                    sendTopicToSP_Click, retControl.Controls, MmDynamicMenu.mmDynamicMenuSendTo, true);

            retControl.Controls.AddLabel(TelmeTro.Ribbon_Query_Menu_Label);
            Add(TelmeTro.Cmd_List_Title, TelmeTro.Cmd_List_ToolTipShort, TelmeTro.Cmd_List_ToolTip, TelmeTro.Cmd_List_Accelerator,
                     MMUICommand.CommandScope.None, addSharePointListMapPart_Click, retControl.Controls);
            Add(TelmeTro.Cmd_Search_Title, TelmeTro.Cmd_Search_ToolTipShort, TelmeTro.Cmd_Search_ToolTip, TelmeTro.Cmd_Search_Accelerator,
                     MMUICommand.CommandScope.None, addSearchMapPart_Click, retControl.Controls);

            retControl.Controls.AddLabel(TelmeTro.Ribbon_Management_Menu_Label);
            // Refresh Selected is scoped to SP topics, while Refresh All is universal; both derive
            // state from all selected topics.
            Add(TelmeTro.SendToSPRibbon_RefreshSelectedBtnTitle, string.Empty, string.Empty, TelmeTro.SendToSPRibbon_RefreshSelectedBtnHotkey, MMUICommand.CommandScope.AllSPCTopics,
                    refreshSelected_Click, retControl.Controls, MmDynamicMenu.mmDynamicMenuNone, true);
            Add(TelmeTro.SendToSPRibbon_RefreshAllBtnTitle, string.Empty, string.Empty, TelmeTro.SendToSPRibbon_RefreshAllBtnHotkey, MMUICommand.CommandScope.Universal,
                    refreshAll_Click, retControl.Controls, MmDynamicMenu.mmDynamicMenuNone, true);

            retControl.Controls.AddLabel(TelmeTro.Ribbon_Import_Menu_Label);
            Add(TelmeTro.Cmd_ImportResources_Title, TelmeTro.Cmd_ImportResources_ToolTipShort, TelmeTro.Cmd_ImportResources_ToolTip, TelmeTro.Cmd_ImportResources_Accelerator,
                     MMUICommand.CommandScope.None, importSPResources_Click, retControl.Controls);
            Add(TelmeTro.Cmd_ImportCategories_Title, TelmeTro.Cmd_ImportCategories_ToolTipShort, TelmeTro.Cmd_ImportCategories_ToolTip, string.Empty,
                     MMUICommand.CommandScope.None, importSPCategories_Click, retControl.Controls);

            return retControl;
        }

        private void _mainSPAICommand_UpdateCommand()
        {
        }

        /// <summary>
        /// Enabled only while the add-in is enabled and the active document, if there is one, is
        /// not a slide deck; with no active document the command stays enabled. pChecked is never
        /// changed.
        /// </summary>
        private void _mainSPAICommand_UpdateState(ref bool pEnabled, ref bool pChecked)
        {
            if (!MMAppContext.Instance.AddInEnabled)
            {
                pEnabled = false;
            }
            else
            {
                pEnabled = true;
            }

            if (pEnabled)
            {
                Document activeDoc = MMAppContext.Instance.MMApp.ActiveDocument;
                if (null != activeDoc)
                {
                    pEnabled = (activeDoc.Type != MmDocumentType.mmDocumentTypeSlideDeck);
                }
            }

            // Visibility is recomputed on every state update from the host's edition, apart from
            // the enabled result.
            _mainSPAICommand.VisibleInRibbon = MMUtils.IsSPEnabledByEdition(MMAppContext.Instance.MMApp);
        }

        private void addMapPart(SyncDefinitionType syncDefType)
        {
            try
            {
                // Only list and search types create a map part; any other type does nothing.
                if (SyncDefinitionType.SharePointList == syncDefType ||
                    SyncDefinitionType.SharePointSearch == syncDefType)
                {
                    // The wrapper is disposed when the using block ends, and IsValid guards
                    // against a missing active document.
                    using (var doc = ComUtilities.CreateComObjectWrapper(MMAppContext.Instance.MMApp.ActiveDocument))
                    {
                        if (doc.IsValid && MMUtils.CanAddMapPart(doc.Item))
                        {
                            MMAppContext.Instance.SPAIBusinessTopic.CreateMapPart(doc.Item, syncDefType);
                        } // doc is valid
                    } // using
                } // if list or query
            } // try
            catch (Exception e)
            {
                // Any failure while creating the part is passed to ErrorHandling with the
                // add-map-part message instead of propagating.
                ErrorHandling.HandleException(e, TelmeTro.ErrMsg_AddingNewMapPart, true);
            } // catch
        }

        private void sendSelectedToSharePoint()
        {
            // Fetched before the try, so a failure here leaves nothing to release.
            var selectedTopics = MMUtils.GetSelectedTopics();
            try
            {
                // The send dialog is limited to these four list types.
                List<ListTypes> allowedTypes = new List<ListTypes>
                    {ListTypes.Announcements, ListTypes.Calendar, ListTypes.Hyperlinks, ListTypes.Tasks};
                SPItem.DialogCreate(AppSiteConnections.Connections, allowedTypes, false, selectedTopics);
            }
            finally
            {
                // Each selected topic's COM reference is released even if the dialog throws.
                selectedTopics.ForEach(selectedTopic => ComUtilities.Release(selectedTopic));
            }
        }

        #endregion Private Methods

        #region UI Event Handlers

        private void addSharePointListMapPart_Click()
        {
            addMapPart(SyncDefinitionType.SharePointList);
        }

        private void addSearchMapPart_Click()
        {
            addMapPart(SyncDefinitionType.SharePointSearch);
        }

        private void sendTopicToSP_Click()
        {
            sendSelectedToSharePoint();
        }

        private void refreshSelected_Click()
        {
            // 2012-02-08: This refresh operation will look for all selected map parts
            //    and refresh those, and then look for all selected topics that are "enabled"
            //    for synchronization and refresh those.
            var selectedTopics = MMUtils.GetSelectedTopics();
   
            try
            {
                Document activeDocument = MMAppContext.Instance.MMApp.ActiveDocument;

                // Keyed by topic Guid so that each topic is refreshed at most once.
                Dictionary<string, Topic> topicsToRefresh = new Dictionary<string, Topic>();

                // start by finding all the selected map parts
                foreach (Topic o365ListTopic in selectedTopics.Where(t => t.IsSPAIMapPart()))
                {
                    // Map parts are collected first so the loop below can skip topics that belong
                    // to a selected part. Dictionary.Add throws if two selected parts share a
                    // Guid, which ends in the catch below.
                    topicsToRefresh.Add(o365ListTopic.Guid, o365ListTopic);
                    MMUtils.AddSpListsToRefreshSchemaList(o365ListTopic);
                }

                // now loop through any selected o365 topics
                foreach (Topic o365Topic in selectedTopics.Where(t => t.IsSynchronizedTopic()))
                {
                    string operationGuid =
                        o365Topic.GetTopicAttrVal(MMHelpers.MMTopic.TopicAttrs.SpaiMapPartGuid);

                    // if neither the operation guid or the guid for the topic is found in
                    // the list of topics to refresh, then it needs to be updated
                    if (!topicsToRefresh.ContainsKey(operationGuid) &&
                        !topicsToRefresh.ContainsKey(o365Topic.Guid))
                    {
                        topicsToRefresh.Add(o365Topic.Guid, o365Topic);
                        MMUtils.AddSpListsToRefreshSchemaList(o365Topic);
                    } // if            
                } // foreach

                // now we need to sort our map parts (since they could have
                // parent topics that are selected).
                foreach (Topic refreshTopic in MMUtils.SortTopicsForRefreshing(topicsToRefresh.Values))
                {
                    // Map parts go through RefreshMapPart with true; every other collected topic
                    // is refreshed one at a time.
                    if (refreshTopic.IsSPAIMapPart())
                        SyncManager.Instance.RefreshMapPart(refreshTopic, true);
                    else // otherwise just update the topic
                        SyncManager.Instance.RefreshTopic(refreshTopic);
                } // foreach

                // Sent only if every refresh above completed without throwing.
                FeedbackManagerWrapper.SendEvent(activeDocument, EmjFeedbackAction.QueryRefreshed);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than rethrown, so the finally block still
                // releases the topics.
                UIMessaging.ShowEx(ex, TelmeTro.ErrMsg_RefreshingSelected);
            }
            finally
            {
                // NOTE: wrap this in a finally so that it will execute, despite the exception
                // always release COM objects
                selectedTopics.ForEach(t => ComUtilities.Release(t));
            }
        }

        private void refreshAll_Click()
        {
            // 2010-07-09: first find any map parts on the page, and refresh those groups 
            //    send the results back through the connector, so that it can update things
            Document activeDocument = MMAppContext.Instance.MMApp.ActiveDocument;
            
            if (activeDocument != null)
            {
                // The refresh is keyed by the map identifier and queued through RefreshMapDelayed,
                // not done inline.
                string mapIdentifier = MMUtils.GetMapIdentifier(activeDocument);
                SyncManager.Instance.RefreshMapDelayed(mapIdentifier);
            }

            // HasSPTopics is called even when there is no active document. The feedback event is
            // sent only when the map has SP topics.
            if (MMUtils.HasSPTopics(activeDocument))
            {
                FeedbackManagerWrapper.SendEvent(activeDocument, EmjFeedbackAction.QueryRefreshed);
            }
        }

        private void importSPResources_Click()
        {
            // Passes a fresh import-resources SyncDefinition to MMUtils.EditSyncDefinition; the
            // categories handler below does the same with the import-categories type.
            MMUtils.EditSyncDefinition(new SyncDefinition(SyncDefinitionType.ImportResources));
        }

        private void importSPCategories_Click()
        {
            MMUtils.EditSyncDefinition(new SyncDefinition(SyncDefinitionType.ImportCategories));
        }

        #endregion UI Event Handlers

    }
}
