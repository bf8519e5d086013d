/*
 * Refreshes the topics under one map part from a SharePoint source: either the items of a list,
 * folders included, or the results of a site search. Execute finds the map part by the guid of the
 * refresh context's target topic, turns off map events for the run, and takes the list path or the
 * query path depending on which constructor filled its source. Both paths look up an existing
 * topic by the item's identity, move it under the grouping topic chosen for it or create a new
 * one, then write the item's data while that topic's own events are disabled. Folders recurse
 * through the same list path. The refresh context is shared state whose OriginalTopicSet loses
 * each matched topic, and topic references are released in finally blocks, with the map part held
 * until dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Elnerex.MindManager.Interop;
using DraraVan.Connectors;
using DraraVan.Columns;
using DraraVan.Utilities;

using TelmeTro.Data;
using TelmeTro.MMHelpers;
using TelmeTro.Utilities;

using static Elnerex.ComUtilities;
using File = System.IO.File;

namespace TelmeTro.Commands
{
    /// <summary>
    /// One instance drives one refresh; the fields below hold the source and shared context that
    /// Execute and the sync helpers read.
    /// </summary>
    public class TopicSetUpdater : SPCommand
    {
       /// <summary>
       /// Set only by the list constructor; Execute takes the list path when it is non-null.
       /// </summary>
       private List _spList = null;
        /// <summary>
        /// Cached list type, checked to add thumbnails to folder topics of image lists and passed
        /// to the folder hyperlink setup.
        /// </summary>
        private List.ListTypes _spListType = 0;
        /// <summary>
        /// Set only by the search constructor and used when _spList is null.
        /// </summary>
        private List<QueryResultItem> _queryResultItems = null;
        private List<FieldSwitch> _fieldSwitches;
        /// <summary>
        /// Map part found in Execute; it is held for the whole run and released by dispose, so the
        /// helpers must not release it.
        /// </summary>
        private Topic _spaiMapPart = null;
        /// <summary>
        /// Shared refresh state: target topic, groupings, original and orphaned topic sets, and the
        /// import and collapse flags.
        /// </summary>
        private MMRefreshContext _refreshContext = null;
        /// <summary>
        /// Replaced with a new instance for each non-folder list item to time UpdateTopicFromSP.
        /// </summary>
        private Metrics _metrics = null;

        /// <summary>
        /// Binds the command to a list; when a sub reporter exists, the list's activity reporter is
        /// pointed at it so list activity nests under this command. Any failure goes to handleError
        /// instead of being thrown.
        /// </summary>
        public TopicSetUpdater(List spList, List<FieldSwitch> fieldSwitches,  MMRefreshContext refreshContext, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            try
            {
                _logCmdNamd = "TOPUP";
                _commandName = Utils.StringFormat(TelmeTro.Operation_UpdateTopic, spList.DisplayName);
                _refreshContext = refreshContext;
                _spList = spList;
                _spListType = SPUtils.GetListType(spList);
                if (_galvomexSubReporter != null)
                {
                    _spList.ActivityReporter = _galvomexSubReporter;
                }
                _spContext = new SharePointContext(spList);
                _fieldSwitches = fieldSwitches;
                _operation = CommandErrors.SPOperation.UpdateMapPartListTopics;
            }
            catch (Exception e)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
            }
        }

        /// <summary>
        /// Binds the command to search results; _spList stays null, which is what sends Execute
        /// down the query path.
        /// </summary>
        public TopicSetUpdater(SPSiteSearchResults searchResults, List<FieldSwitch> fieldSwitches, MMRefreshContext refreshContext, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            try
            {
                _commandName = TelmeTro.Operation_UpdateTopicsFromQuery;
                _refreshContext = refreshContext;
                _spContext = new SharePointContext(searchResults);
                _queryResultItems = searchResults.Results;
                _fieldSwitches = fieldSwitches;
                reportCommandCreation();
            }
            catch (Exception e)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
            }
        }

        public void Execute( IDocument doc)
        {
            bool result = true;

            try
            {
                // Check to make sure doc is writable

                if (MMUtils.IsMapEditableFor(doc) == false)
                    return;

                // Suspends the map event handlers under this command's key so the refresh's own
                // topic edits do not trigger them; endExecution restores them under the same key.
                MMAppContext.Instance.EventHandlers.ChangeAllEventsEnabledState(false, _key);

                // Calls the base implementation directly, bypassing the override below that
                // returns false.
                base.startExecution();

                reportMessage("Executing topic updater");

                reportMessage("getSPAIMapPart", "Finding map Part", true);
                // Looks the map part up by guid across all topics of the document to obtain a
                // reference that this command owns.
                _spaiMapPart = doc.Range(MmRange.mmRangeAllTopics, true).FindByGuid(_refreshContext.TargetTopic.Guid) as Topic;
                // Without the map part nothing is synced and the command ends as Failed.
                if (_spaiMapPart == null)
                {
                    result = false;
                    updateMessage("getSPAIMapPart", "Finding map Part - Unsuccessful", true);
                }
                else
                {
                    updateMessage("getSPAIMapPart", "Finding map Part - Successful", true);

                    // Use the spai map part as the criteria target to establish which
                    // groupings apply to it.
                    GroupingManager.CreateFilterTargetTopics(_spaiMapPart, _refreshContext.SyncGroupings,
                        _spContext, _refreshContext.OriginalTopicSet);

                    // If neither source is set, nothing is synced and the result stays true.
                    if (_spList != null)
                    {
                        result = updateTopicsFromList();
                    }
                    else if (_queryResultItems != null)
                    {
                        result = updateTopicsFromQueryResults();
                    }
                    if (_refreshContext.CollapseTopics == true)
                        _spaiMapPart.Collapsed = true;
                }
                // The return still runs the finally block, so endExecution reports the result
                // gathered above.
                return;
            }

            catch (Exception e)
            {
                result = false;
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
            }

            finally
            {
                // Runs on every exit from the try, including the early return for a non-editable
                // map, and restores event handlers through the override below.
                endExecution(result ? CommandResult.Successful : CommandResult.Failed);
            }

        }

        protected override bool startExecution()
        {
            // True to continue, false if part already refeshing and set to cancel.
            return false;
        }

        /// <summary>
        /// Releases the map part and drops the source references; disposeSpaiMapPart makes a
        /// repeated call harmless.
        /// </summary>
        protected override void dispose()
        {
            base.dispose();
            disposeSpaiMapPart();
            _spList = null;
            _queryResultItems = null;
        }
        
        /// <summary>
        /// Restores the event state before the base class finishes, so handlers are active again
        /// whatever the result.
        /// </summary>
        protected override void endExecution(CommandResult result)
        {
            MMAppContext.Instance.EventHandlers.RestoreAllEventsEnabledState(_key);
            base.endExecution(result);
        }

        /// <summary>
        /// Chooses the parent for the list items and hands the whole item set to syncSPListItems.
        /// Without item-based grouping, one target topic is resolved once with no item and every
        /// item goes under it; with item-based grouping, the map part is passed and getTargetTopic
        /// resolves a grouping topic per item.
        /// </summary>
        private bool updateTopicsFromList()
        {
            bool result = true;
            Topic parentTopic = null;

            try
            {
                reportMessage("update topics");
                Utils.DebugWriteLine("UpdateTopics");
                var lookForGrouping = false;

                var schema = _spList.Schema;
                lookForGrouping = GroupingManager.HasItemBasedGrouping(_refreshContext.SyncGroupings);
                if (lookForGrouping == false)
                {
                    reportMessage("partopic", "Getting Parent Map Part", true);
                    parentTopic = GroupingManager.GetTargetTopic(_spaiMapPart, _refreshContext.SyncGroupings,
                        null, _spContext, _refreshContext.OriginalTopicSet);
                    updateMessage("partopic", "Getting Parent Map Part - Successful", true);
                }

                else
                {
                    parentTopic = _spaiMapPart;
                }
                // Re-checks editability on the parent's own document before any topic changes; if
                // access is lost the user sees an error and the result stays true.
                if (MMUtils.IsMapEditableFor(parentTopic.Document) == true)
                {
                    // Top-level items start with no template path and an empty folder path; nested
                    // folders extend the folder path during recursion.
                    syncSPListItems(parentTopic, lookForGrouping, _spList.Items, schema, _refreshContext.IsImport,
                        string.Empty, string.Empty);
                }

                else
                {
                    reportMessage("Error encounter in 'updateTopicsFromList'.  The map part doc is not editable.", ReporterMessageType.Error);

                    UIMessaging.ShowErrorMsg(Utils.StringFormat("Unable to finish the refresh of the {0} map part.  You no longer have access to the map.", Utils.GetAppName()));
                }
            }

            catch (Exception e)
            {
                result = false;
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
            }

            finally
            {
                // The caller releases parentTopic, unless it is the map part, which dispose
                // releases. This is why syncSPListItem and syncQueryItem never release a target
                // that is the same topic.
                if (!ReferenceEquals(parentTopic, _spaiMapPart))
                    Release(parentTopic);
            }

            return result;
        }

        /// <summary>
        /// Synchonizes Map Part Topics with SP List
        /// </summary>
        private bool syncSPListItems(Topic parentTopic, bool lookForGrouping, List<Item> spItems, SortedList<string, BaseColumn> schema, bool import,
            string topicTemplatePath, string spFolderPath)
        {
            // The reporter key gains a 'syncitems' segment for the loop and the saved key is put
            // back in finally, so each nesting level of folders adds a segment and unwinds on
            // exit.
            string saveReporterKeyPath = _fullReporterKey;
            int count = 0;
            Utils.DebugWriteLine("syncSPListItems" + count.ToString());

            var result = true;
            reportMessage("syncitems", "Iterating through SP Items", true);

            try
            {
                count = spItems.Count;
                _fullReporterKey = NestedActivityReporter.AppendKey(_fullReporterKey, "syncitems");

                // Orphan deletion runs only without groupings or when the first grouping has no
                // criteria, and it runs again on each recursive call for a folder.
                if (_fatalError == false)
                {
                    // Delete orphaned items
                    if (_refreshContext.SyncGroupings == null || _refreshContext.SyncGroupings.Count == 0 ||
                        _refreshContext.SyncGroupings.Groupings[0].Criteria == null)
                    {
                        // OrphanedTopicSet is walked as a non-generic dictionary whose keys are
                        // topic guid strings; each guid is searched under the target topic and, if
                        // found, that topic is deleted and its reference released.
                        var iter = _refreshContext.OrphanedTopicSet.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            var entry = (DictionaryEntry)iter.Current;
                            var topic = MMUtils.FindTopicByGuid(_refreshContext.TargetTopic, entry.Key as string);
                            if (topic != null)
                            {
                                MMUtils.DeleteTopic(topic);
                                Release(topic);
                            }
                        }
                    }
                }

                // result holds only the last item's outcome: if item A fails without a fatal error
                // and item B then succeeds, the method returns true. The loop stops early only
                // when a failure comes with a fatal error.
                foreach (Item item in spItems)
                {
                    result = syncSPListItem(parentTopic, lookForGrouping, item, schema, import, topicTemplatePath, spFolderPath);

                    reportMessage("removeitem" + item.ID, "Removing item from list.", true);
                    updateMessage("removeitem" + item.ID, "Removing item from list - Successful",
                        ReporterMessageType.Standard, true, false);

                    if (result == false && _fatalError == true)
                        break;

                }
            }

            catch (Exception e)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
                result = false;
            }

            finally
            {
                _fullReporterKey = saveReporterKeyPath;
                updateMessage("syncitems", "Iterating through SP Items - Finishde", true);

                Utils.DebugWriteLine("END syncSPListItems " + count.ToString());
            }

            return result;

        }

        /// <summary>
        /// Synchronizes the map part Topic with the sp list item
        /// Call when the map part and sp list are already binded
        /// </summary>
        /// <param name="spItem"></param> The list item
        private bool syncSPListItem(Topic parentTopic, bool lookForGrouping, Item spItem, SortedList<string, BaseColumn> schema, bool import,
            string topicTemplatePath, string spFolderPath)
        {
            // Each item reports under its own key built from its ID, nested in the caller's key;
            // every exit path restores the saved key.
            string saveReporterKeyPath = _fullReporterKey;
            string itemReporterKey = "syncSPListItem" + spItem.ID;
            bool result = true;
            bool found = false;
            string refreshedGuid = string.Empty;
            string cleanupMessage = string.Empty;
            string spItemQualifiedID = string.Empty;
            Topic targetTopic = null, topic = null, parent = null;

            reportMessage(itemReporterKey, "Syncing SP Item " + spItem.DisplayName, true);

            cleanupMessage = string.Empty;

            try
            {
                _fullReporterKey = NestedActivityReporter.AppendKey(_fullReporterKey, itemReporterKey);
                // The qualified ID combines the list ID and the item, and is the value matched
                // against existing topics below.
                spItemQualifiedID = SPUtils.CreateQualifiedServerID(_spList.ID, spItem);

                // Falls back to parentTopic when grouping is off or when resolving the grouping
                // fails.
                targetTopic = getTargetTopic(parentTopic, lookForGrouping, spItem);

                // On import every item gets a new topic; otherwise an existing topic under the map
                // part with a matching qualified SP ID is reused.
                if (import == false)
                {
                    topic = MMUtils.FindTopicByValue(_spaiMapPart, spItemQualifiedID,
                        new MMUtils.GetTopicPropertyCallback(MMTopic.GetTopicQualifiedSPID), true);

                    // A reused topic is moved under the target when it sits elsewhere, and only a
                    // topic already in place is reported to TopicRefreshed; either way its guid is
                    // removed from OriginalTopicSet.
                    if (topic != null)
                    {
                        parent = topic.ParentTopic;
                        if (parent.Guid != targetTopic.Guid)
                        {
                            // This can happen if an existing topic has the same url that was
                            // determined as the result of a change to the non-linked object, i.e.
                            // item.name changed but the dependent topic doesn't get re-linked.

                            MMUtils.EnsureNotFlowchart(targetTopic);
                            MMUtils.InsertTopicAsChild(targetTopic, topic);
                        }

                        else
                        {
                            _refreshContext.TopicRefreshed(topic.Guid);
                        }
                        Utils.RemoveTableItem(_refreshContext.OriginalTopicSet, topic.Guid);
                    }
                }

                if (topic == null)
                {
                    // New topics are added under the target's subtopics after making sure the
                    // target is not a flowchart.
                    MMUtils.EnsureNotFlowchart(targetTopic);
                    topic = MMUtils.AddTopic(targetTopic.AllSubTopics, topicTemplatePath);
                }

                found = true;
                refreshedGuid = topic.Guid;
                // Events are disabled for this topic only while it is written; found is set first,
                // so finally re-enables them even if the update throws.
                MMAppContext.Instance.EventHandlers.DisableTopicEvents(refreshedGuid);

                // A folder topic is filled in, then its children are synced under it with grouping
                // off, while _spContext.FolderPath is set to the folder's path and restored
                // afterwards. The folder path string grows one segment per level: a top-level
                // folder Docs gives its children \Docs, and a subfolder Sub inside it gives
                // \Docs\Sub.
                if (spItem.CanContainSubItems == true)
                {
                    var context = _spContext.FolderPath;

                    result = updateSPFolderTopic(topic, spItem);
                    _spContext.FolderPath = SPUtils.GetSPFolderPath(spItem);
                    syncSPListItems(topic, false, spItem.SubItems, schema, import, topicTemplatePath, spFolderPath + @"\" + spItem.DisplayName);
                    // The folder topic's SP properties are written after its subtree has been
                    // synced.
                    TopicUpdater.SetTopicSPProperties(topic, _spList, spItem, _spaiMapPart.Guid, spItemQualifiedID, spFolderPath, true);

                    _spContext.FolderPath = context;

                    if (_spListType == List.ListTypes.Images)
                        TopicUpdater.AssignThumbnailToTopic(_spList, spItem, topic, handleItemError);
                }
                else
                {
                    _metrics = new Metrics();
                    // Non-folder items have their fields written by TopicUpdater, which reports
                    // through this command's reportMessage and handleItemError callbacks and adds
                    // to _errors.
                    TopicUpdater.UpdateTopicFromSP(topic, _spList, spItem, spFolderPath, _fieldSwitches, _spaiMapPart.Guid, _spContext,
                        reportMessage, handleItemError, ref _errors);
                    _metrics.reportElapsed("UpdateTopicFromSP");
                }

                _fullReporterKey = saveReporterKeyPath;

                // This first update sends the still-empty cleanupMessage; the success text follows
                // once the target is collapsed.
                updateMessage(itemReporterKey, cleanupMessage, ReporterMessageType.Standard, true, false);

                if ((targetTopic != null) && (_refreshContext.CollapseTopics == true))
                {
                    targetTopic.Collapsed = true;
                }
                cleanupMessage = "Syncing SP Item " + spItem.DisplayName + " - Successful";

                _fullReporterKey = saveReporterKeyPath;
                updateMessage(itemReporterKey, cleanupMessage, ReporterMessageType.Standard, true, false);
            }

            catch (Exception e)
            {
                handleItemError(spItem, TelmeTro.ErrMsg_UpdatingTopicFromSP + "  " + e.Message);
                result = false;
            }

            finally
            {
                // parent is the separate reference taken from topic.ParentTopic and topic is this
                // item's topic, both released here; the target is released only when its guid
                // differs from parentTopic, which the caller owns.
                Release(parent);
                Release(topic);
                if ((targetTopic != null) && (targetTopic.Guid != parentTopic.Guid))
                {
                    Release(targetTopic);
                }
                _fullReporterKey = saveReporterKeyPath;

                if (found)
                {
                    MMAppContext.Instance.EventHandlers.EnableTopicEvents(refreshedGuid);
                }
           }

            return result;
        }

        /// <summary>
        /// Returns false for every item, so syncQueryItem marks each query topic as read.
        /// </summary>
        private bool isQueryItemUnread(QueryResultItem spQueryItem)
        {
            return false;
        }
        
        /// <summary>
        /// Syncs all query results directly under the map part; errors are passed to handleError.
        /// </summary>
        private bool updateTopicsFromQueryResults()
        {
            bool result = true;
            Utils.DebugWriteLine("updateTopicsWithQueryResults");
 
            try
            {
                syncSPQueryItems(_spaiMapPart, _queryResultItems, _refreshContext.IsImport);
            }

            catch (Exception e)
            {
                result = true;
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
            }

            return result;

        }

        /// <summary>
        /// count is incremented after the fatal-break check, so it includes items that failed
        /// without a fatal error. With three results where the second fails fatally, count is 1 and
        /// ContentSearchFoundItems is still set.
        /// </summary>
        private bool syncSPQueryItems(Topic parentTopic, List<QueryResultItem> queryResultItems, bool import)
        {
            bool result = true;
            try
            {
                int count = 0;
                // Query topics are always created without a template.
                string topicTemplatePath = string.Empty;

                foreach (QueryResultItem queryResultItem in queryResultItems)
                {
                    result = syncQueryItem(parentTopic, queryResultItem, import, topicTemplatePath);
                    if (result == false && _fatalError == true)
                        break;
                    count++;
                }
                if (count > 0)
                    _refreshContext.ContentSearchFoundItems = true;
            }

            catch (Exception e)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + e.Message, _spContext, true);
                result = false;
            }

            return result;
        }

        private bool syncQueryItem(Topic parentTopic, QueryResultItem queryResultItem, bool import, string topicTemplatePath)
        {
            bool found = false;
            string refreshedGuid = string.Empty;
            Topic targetTopic = null;
            Topic topic = null;
            Topic parent = null;

            // The target is resolved with no item, so every query result goes under the same
            // grouping topic; this call sits outside the try, so its exceptions reach the handler
            // in syncSPQueryItems.
            targetTopic = GroupingManager.GetTargetTopic(_spaiMapPart, _refreshContext.SyncGroupings, null,
                _spContext, _refreshContext.OriginalTopicSet);
            // The target itself is removed from OriginalTopicSet, in addition to each matched
            // topic below.
            Utils.RemoveTableItem(_refreshContext.OriginalTopicSet, targetTopic.Guid);
            bool result = true;

            try
            {
                // Outside import, an existing topic is matched by the result's URL and moved under
                // the target when its parent differs; unlike the list path, no TopicRefreshed call
                // is made for a topic already in place.
                if (import == false)
                {
                    topic = MMUtils.FindTopicByValue(_spaiMapPart, queryResultItem.Url,
                        new MMUtils.GetTopicPropertyCallback(MMTopic.GetSPItemURL), true);
                    if (topic != null)
                    {
                        parent = topic.ParentTopic;
                        if (parent.Guid != targetTopic.Guid)
                        {
                            // This can happen if an existing topic has the same url that was
                            // determined as the result of a change to the non-linked object, i.e.
                            // item.name changed but the dependent topic doesn't get re-linked.

                            MMUtils.EnsureNotFlowchart(targetTopic);
                            MMUtils.InsertTopicAsChild(targetTopic, topic);
                        }
                        Utils.RemoveTableItem(_refreshContext.OriginalTopicSet, topic.Guid);
                    }
                }
                if (topic == null)
                {
                    // New topics are added here without the flowchart check the list path
                    // performs.
                    topic = MMUtils.AddTopic(targetTopic.AllSubTopics, topicTemplatePath);
                }
                refreshedGuid = topic.Guid;
                found = true;
                MMAppContext.Instance.EventHandlers.DisableTopicEvents(refreshedGuid);
 
                topic.Title.Text = queryResultItem.DisplayName;

                Utils.DebugWriteLine("List type is documents");

                // A blank extension skips the icon, and an icon path is used only if that file
                // exists on disk.
                string fileType = queryResultItem.FileExtension.Trim();
                if (!string.IsNullOrEmpty(fileType))
                {
                    string imagePath = MMUtils.GetFileTypeImagePath(fileType, true);
                    if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                    {
                        topic.CreateImage(imagePath);
                    }
                }

                if (!Utils.IsBlank(queryResultItem.Url))
                {
                    topic.CreateHyperlink(queryResultItem.Url);
                }
                if (isQueryItemUnread(queryResultItem))
                {
                    MMTopic.MarkUnread(topic);
                }
                else
                {
                    MMTopic.MarkRead(topic);
                }
                MMTopic.SetTopicAttrVal(topic, MMTopic.TopicAttrs.ItemURL, queryResultItem.Url);
            }

            catch (Exception e)
            {
                // The error context is a clone of _spContext carrying the item name, so the shared
                // context is left unchanged.
                SharePointContext itemContext = (SharePointContext)_spContext.Clone();
                if (queryResultItem != null)
                {
                    itemContext.ItemName = queryResultItem.DisplayName;
                }
                

                handleError(TelmeTro.ErrMsg_UpdatingTopicFromSP + "  " + e.Message, itemContext, true);
                result = false;
            }

            finally
            {
                Release(parent);
                Release(topic);
                // As in the list path, the target is released only when it is not the caller's
                // parentTopic.
                if ((targetTopic != null) && (targetTopic.Guid != parentTopic.Guid))
                {
                    Release(targetTopic);
                }

                if (found)
                {
                    MMAppContext.Instance.EventHandlers.EnableTopicEvents(refreshedGuid);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns parentTopic when grouping is off. If GroupingManager throws, the error goes to
        /// handleError with false as its last argument, unlike the other handlers, and parentTopic
        /// is still returned because it was assigned first.
        /// </summary>
        private Topic getTargetTopic(Topic parentTopic, bool lookForGrouping, Item groupableItem)
        {
            Topic result = null;
            try
            {
                result = parentTopic;
                if (lookForGrouping == true)
                {
                    result = GroupingManager.GetTargetTopic(parentTopic, _refreshContext.SyncGroupings,
                        groupableItem, _spContext, _refreshContext.OriginalTopicSet);
                }
            }
            catch (Exception e)
            {
                handleError(TelmeTro.ErrMsg_CreatingTopicGrouping + "  " + e.Message, _spContext, false);
            }
            return result;
        }

        /// <summary>
        /// Fills a folder topic with its title, a folder icon when the image file exists, the
        /// folder enabled states, a hyperlink for the list type and the external control strip. A
        /// failure is recorded against the item and the method returns false.
        /// </summary>
        private bool updateSPFolderTopic(Topic aTopic, Item spItem)
        {
            bool result = true;

            try
            {
                aTopic.Title.Text = spItem.DisplayName;
                string imagePath = MMUtils.GetFolderImagePath(spItem.FileExtension, true);
                if ((!Utils.IsBlank(imagePath)) && File.Exists(imagePath))
                    aTopic.CreateImage(imagePath);

                // Hide the expand and collapse indicators on this topic -- workaround fix for bug 6684 and FB
                // 1932 and 1388

                MMUtils.SetFolderTopicEnabledStates(aTopic);

                MMTopic.SetTopicHyperlink(aTopic, spItem, _spListType);

                aTopic.AddControlStripType(SPAIControlStrips.GetExternalSPControlStripUri());
            }

            catch (Exception e )
            {
                handleItemError(spItem, TelmeTro.ErrMsg_UpdatingTopicFromSP + "  " + e.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Nulls the field after release so repeated dispose calls do not release the map part
        /// twice.
        /// </summary>
        private void disposeSpaiMapPart()
        {
            if (_spaiMapPart != null)
            {
                Release(_spaiMapPart);
                _spaiMapPart = null;
            }
        }
    }
}
