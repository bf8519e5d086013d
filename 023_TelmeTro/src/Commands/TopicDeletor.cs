/*
 * Removes a mind map topic that mirrors a SharePoint item, or in mark-only mode flags it as
 * deleted when the item is no longer found. startExecution finds the topic and its parent by GUID
 * and reads the topic's SharePoint identifiers, then checkForTopicDeletion decides whether the
 * topic's list took part in this sync. getTopicItem either deletes the topic at once or looks the
 * item up in the cache, sometimes after an asynchronous list read that resumes in
 * spList_ReadCompleted, and processTopicDeletion applies the outcome. Each path ends in
 * endExecution or handleError, and dispose releases the COM topics and detaches the read handler.
 */
using System;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace TelmeTro.Commands
{
    class TopicDeletor : SPCommand
    {
        /// <summary>
        /// When true, a topic is only acted on if its site URL and list ID appear in
        /// _listsSynchronized; when false that check is skipped.
        /// </summary>
        private bool _checkListSuccess = true;
        private string _parentTopicGuid;
        private string _spTopicGuid;
        /// <summary>
        /// Keyed by site URL; each value holds the IDs of the lists synchronized on that site.
        /// </summary>
        private SortedList<string, List<string>> _listsSynchronized;
        private string _siteUrl = "";
        private string _listID = "";
        private string _qualifiedID = "";
        private string _itemId = "";
        private string _folderPath = "";
        private Topic _topicDelCandidate;
        private Topic _parentTopic;
        private DraraVan.Connectors.Item _spItem;
        private DraraVan.Connectors.List _spList;
        /// <summary>
        /// Kept in a field so disconnectListReader can remove the same delegate from the list's
        /// ReadCompleted event.
        /// </summary>
        private DraraVan.Connectors.BaseConnector.DraraVanSharePointCallback _listReadCompleted;
        private IDocument _map;
        private Data.SyncDefinition _syncDef;
        /// <summary>
        /// Defaults to true; when set false the topic is deleted without consulting SharePoint at
        /// all.
        /// </summary>
        public bool OnlyMarkAsDeleted { get; set; } = true;

        public TopicDeletor(Data.SyncDefinition syncDef, IDocument map, string parentTopicGuid,
            string spTopicGuid, SortedList<string, List<string>> listsSynchronized,  
            bool checkListSuccess, string reporterKeyPath, ref CommandErrors errors) : base(reporterKeyPath, ref errors)
        {
            _map = map;
            _logCmdNamd = "TOPDEL";
            _parentTopicGuid = parentTopicGuid;
            _spTopicGuid = spTopicGuid;
            _listsSynchronized = listsSynchronized;
            _checkListSuccess = checkListSuccess;
            _syncDef = syncDef;
            _key = spTopicGuid;
        }

        protected override bool startExecution()
        {
            bool retVal = true;
            try
            {
                string tempStr = "";
                base.startExecution();
                // The parent topic is only held here so that it can be released during disposal.
                _parentTopic = (Topic)_map.Range(MmRange.mmRangeAllTopics).FindByGuid(_parentTopicGuid);
                _topicDelCandidate = (Topic)_map.Range(MmRange.mmRangeAllTopics).FindByGuid(_spTopicGuid);
                // A topic no longer present in the map leaves nothing to delete, so the command
                // ends successfully.
                if (_topicDelCandidate == null)
                {
                    endExecution(CommandResult.Successful);
                }
                else 
                { 
                    // On failure tempStr carries the message passed to handleError.
                    if (!global::TelmeTro.MMHelpers.MMTopic.GetTopicSPIDProperties(_topicDelCandidate, out _siteUrl, 
                                                                    out _listID, out _qualifiedID, 
                                                                    out _folderPath, out tempStr))
                    {
                        handleError(tempStr);
                    }
                    else
                    {
                        // The qualified ID is taken to begin with the list ID, so stripping that
                        // prefix leaves the item ID; for example list ID "L1" and qualified ID
                        // "L142" give item ID "42".
                        _itemId = _qualifiedID.Remove(0, _listID.Length);
                        checkForTopicDeletion(_syncDef, OnlyMarkAsDeleted, _listsSynchronized, _checkListSuccess);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception reports a failure and releases both COM topics here, since the
                // command may not reach dispose normally.
                retVal = false;
                this.handleError(TelmeTro.ErrMsg_DeleteSPTopics + "  " + ex.Message, null, true, false);
                this.disposeParentTopic();
                this.disposeTopic();
            }
            return retVal;
        }

        #region SPWork
        private void checkForTopicDeletion(Data.SyncDefinition syncDef, bool onlyMarkAsDelete, 
            SortedList<string, List<string>> listsSynchronized, bool checkListSuccess)
        {
            List<string> listIDsSynced = null;

            // With the check disabled the topic goes straight to deletion handling.
            if (checkListSuccess == false)
            {
                getTopicItem(_topicDelCandidate, onlyMarkAsDelete);
            }
            else
            {
                // A site or list that was not recorded as synchronized leaves the topic untouched
                // and still counts as success.
                if ((listsSynchronized != null) && (listsSynchronized.ContainsKey(_siteUrl)))
                {
                    listIDsSynced = listsSynchronized[_siteUrl];
                    if ((listIDsSynced != null) && (listIDsSynced.Contains(_listID)))
                    {
                        getTopicItem(_topicDelCandidate, onlyMarkAsDelete);
                    }
                    else
                    {
                        endExecution(CommandResult.Successful);
                    }
                }
                else
                {
                    endExecution(CommandResult.Successful);
                }
            }
        }       

        private void getTopicItem(Topic aTopic, bool onlyMarkAsDelete)
        {

            if (onlyMarkAsDelete)
            {
                // Mark-only mode needs the cached list; if it is absent the topic is left alone
                // and the command succeeds.
                DraraVan.Connectors.List spList = MMAppContext.Instance.SPCache.GetSPList(_siteUrl, _listID);
                if (spList == null)
                {
                    this.endExecution(CommandResult.Successful);
                    return;
                }
                // Without a recent query the cached item is used directly; otherwise the list is
                // re-read and processing continues in spList_ReadCompleted.
                if (spList.MostRecentQuery == null)
                {
                    DraraVan.Connectors.Item spItem = MMAppContext.Instance.SPCache.GetSPItem(_siteUrl, _listID, _itemId);
                    processTopicDeletion(spItem, OnlyMarkAsDeleted);
                }
                else
                {
                    _listReadCompleted = new DraraVan.Connectors.BaseConnector.DraraVanSharePointCallback(this.spList_ReadCompleted);
                    // The handler is attached before Read is called so that the completion event
                    // is not missed.
                    spList.ReadCompleted += _listReadCompleted;
                    bool readSuccess = false;
                    // Calendar lists are read with a null view instead of the default read call.
                    if (SPUtils.GetListType(spList) == DraraVan.Connectors.List.ListTypes.Calendar)
                    {
                        this.reportMessage("List Type is Calendar.  Calling list.Read and passing in null as a view.");
                        readSuccess = spList.Read(null, true);
                    }
                    else
                    {
                        readSuccess = spList.Read(true);
                    }
                    // Only a read that fails to start ends the command here; a started read keeps
                    // the command open until the callback runs.
                    if (readSuccess == false)
                    {
                        this.endExecution(CommandResult.Failed);
                    }
                }
            }
            else
            {
                global::TelmeTro.MMUtils.DeleteTopic(aTopic);
                this.endExecution(CommandResult.Successful);
            }
        }

        void spList_ReadCompleted(object sender)
        {
            _spList = sender as DraraVan.Connectors.List;
            try
            {
                // A failed read is reported and processing stops. The item is looked up in
                // the cache and the topic processed only after a successful read, unless the command was cancelled.
                if (_spList.Success == false)
                {
                    this.handleError(CommandErrors.SPOperation.ReadList, CommandErrors.ErrorCode.Unknown,
                        "", _spContext, null, true, false);
                }
                else if (_cancelled)
                {
                    endExecution(CommandResult.Cancelled);
                }
                else
                {
                    // The item is fetched from the cache, which the completed read has just
                    // refreshed.
                    _spItem = MMAppContext.Instance.SPCache.GetSPItem(_siteUrl, _listID, _itemId);
                    processTopicDeletion(_spItem, OnlyMarkAsDeleted);
                }
            }
            catch (Exception ex)
            {
                // _spList is null when the sender was not a List, so no SharePoint context can be
                // built for the error.
                if (_spList != null)
                {
                    _spContext = new Data.SharePointContext(_spList);
                    this.handleError(CommandErrors.SPOperation.ReadList, CommandErrors.ErrorCode.Unknown,
                                                    ex.Message, _spContext, null, true, false);
                }
                else
                {
                    this.handleError(CommandErrors.SPOperation.ReadList, CommandErrors.ErrorCode.Unknown,
                                                    ex.Message, null, null, true, false);
                }
            }
        }

        private void processTopicDeletion(DraraVan.Connectors.Item spItem, bool onlyMarkAsDeleted)
        {
            // Only a missing item in mark-only mode sets the Deleted variation; any other case,
            // including an item still found in the cache, deletes the topic.
            if ((spItem == null) && (onlyMarkAsDeleted == true))
            {
                global::TelmeTro.MMHelpers.TopicVariation.SetVariation(_topicDelCandidate, MMUtils.SPMapPartVariation.Deleted);
            }
            else
            {
                global::TelmeTro.MMUtils.DeleteTopic(_topicDelCandidate);
            }

            endExecution(CommandResult.Successful);

        }
        #endregion

        #region dispose
        /// <summary>
        /// The base class is disposed first, then both COM topics are released and the read handler
        /// detached before the SharePoint references are cleared.
        /// </summary>
        protected override void dispose()
        {
            base.dispose();
            this.disposeParentTopic();
            this.disposeTopic();
            this.disconnectListReader();

            _spList = null;
            _spItem = null;
        }
        private void disconnectListReader()
        {
            try
            {
                // _spList is only set once the read callback has run, so before that the handler
                // is not removed and only the delegate field is cleared.
                if ((_listReadCompleted != null) && (_spList != null))
                {
                    _spList.ReadCompleted -= _listReadCompleted;
                }
                _listReadCompleted = null;
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown so the rest of dispose still runs.
                Logging.LogException(ex, "Error disconnecting list reader");
            }
        }

        private void disposeTopic()
        {
            // Releases the COM reference to the topic and clears the field so it is not released
            // twice.
            Elnerex.ComUtilities.Release(_topicDelCandidate);
            _topicDelCandidate = null;
        }

        private void disposeParentTopic()
        {
            Elnerex.ComUtilities.Release(_parentTopic);
            _parentTopic = null;
        }
        #endregion
    }
}
