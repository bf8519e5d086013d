/*
 * Retrieves one SharePoint item for a topic in a map, using the site URL, list ID and item ID
 * stored as attributes on that topic. Execution is asynchronous and chained through event
 * handlers. startExecution loads the topic and then takes one of three paths: it fetches the
 * site's lists when no list was supplied, reads the list's views when its schema or views are
 * stale, or goes straight to the item read. Each handler starts the next step, and onReadComleted
 * keeps the found item and ends the command as successful. _spList and _itemTopic are shared by
 * every step. Failures go through handleAndSaveTopicErrorMessage, which writes the message onto
 * the topic before reporting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Elnerex;
using Elnerex.MindManager.Interop;


using DraraVan.Columns;
using DraraVan.Connectors;

using TelmeTro.Commands;
using TelmeTro.Data;
using TelmeTro.MMHelpers;
using DraraVan.Utilities;

namespace TelmeTro.Commands
{
    /// <summary>
    /// Class used to retrieve a single item from SharePoin to update topic
    /// for a given SPTopicReferece
    /// </summary>
    public class SPItemRetriever : SPCommand
    {
        /// <summary>
        /// Set by retrieveList when no list is passed in; disconnectGalvomex clears it.
        /// </summary>
        private DraraVan.Connectors.Site _site = null; // Stores site that contains the desired View
        
        /// <summary>
        /// Supplied by the constructor or the SPList setter, or else found by ID in the lists
        /// retriever's site; disconnectGalvomex removes its event handlers and nulls it.
        /// </summary>
        private DraraVan.Connectors.List _spList = null; // Stores the List that contains the desired Item
        private DraraVan.Connectors.Item _spItem = null; // Stores the item retrieved from SharePoint

        private string _topicGuid = string.Empty; // Stores the guid of the topic to be updated
        private string _topicMapIdentifier = string.Empty; // Stores the map identifier of the map that stores the topic to be updated
        private Topic _itemTopic = null; // Stores the topic to be updated.
        private IDocument _topicMap = null; // Stores the document/map of the topic


        private string _siteUrl = string.Empty; // Stores the URL of the SharePoint sit that contains the specified list
        private string _listID = string.Empty; // Stores the ID of the SharePoint List that contains the specified item
        /// <summary>
        /// Holds the stored qualified server ID as read from the topic; GetItemID strips everything
        /// up to its last closing brace to get the ID passed to RefreshItem and FindItem.
        /// </summary>
        private string _itemID = string.Empty; // Stores the ID of the SharePoint Item that contains the topic values

        private string _folderPath = String.Empty; // Stores the folder path of the item in the psecified list

        /// <summary>
        /// Created only by retrieveList; cancelOperation asks it to cancel and dispose releases it
        /// through disposeListsRetriever.
        /// </summary>
        private SPListsRetriever _listsRetriever = null;

        /// <summary>
        /// Initialize with the topic to be updated
        /// </summary>
        /// <param name="topic"></param>
        public SPItemRetriever(string mapIdentifier, string topicGuid,string key, string itemname, DraraVan.Connectors.List parentList, CommandErrors errors)
            : base(string.Empty, ref errors)
        {
            // The base gets an empty reporter key and _key is set here instead. A null parentList
            // makes startExecution load the lists from the site URL stored on the topic.
            _topicGuid = topicGuid;
            _topicMapIdentifier = mapIdentifier;
            _key = key;
            _spList = parentList;
            _commandName = Utils.StringFormat(TelmeTro.Operation_ItemUpdate, itemname);
            _operation = CommandErrors.SPOperation.RetrieveItem;
        }

        /// <summary>
        /// Gets or sets the Site URL to get the List from.
        /// </summary>
        public string SiteUrl
        {
            get { return _siteUrl; }
            set { _siteUrl = value; }
        }

        public DraraVan.Connectors.Site Site
        {
            get { return _site; }
            set { _site = value; }
        }

        /// <summary>
        /// Gets or sets the ID of the List where the item can be found.
        /// </summary>
        public string SPListID
        {
            get { return _listID; }
            set { _listID = value; }
        }

        /// <summary>
        /// Gets or sets the SPList to retrieve the item from.  If set, it is used as opposed to using the URL and List ID of the topic
        /// </summary>
        public DraraVan.Connectors.List SPList
        {
            get { return _spList; }
            set { _spList = value; }
        }

        /// <summary>
        /// Get the item retrieved from SharePoint
        /// </summary>
        public DraraVan.Connectors.Item SPItem { get { return _spItem; } set { _spItem = value; } }

        /// <summary>
        /// Null until getTopicSPProperties has found the topic, and null again after dispose.
        /// </summary>
        public Topic ItemTopic 
        { 
            get { return _itemTopic; }
        }

        #region Overrides
        /// <summary>
        /// Returning true only means the first step started; the outcome arrives later through
        /// endExecution in a completion handler or through handleError. An exception thrown while
        /// starting is saved on the topic and makes this return false.
        /// </summary>
        protected override bool startExecution()
        {
            base.startExecution();

            bool success = true;

            Logging.Log("Beginning Item Retrieval");

            try
            {
                if (!getTopicSPProperties())
                {
                    // reportError has already recorded why the map, topic or a required attribute
                    // was missing, so handleError gets empty details here.
                    handleError(string.Empty);
                    success = false;
                }
                else
                {
                    // Clears error text left on the topic by an earlier run, so only a failure of
                    // this run stays on it.
                    MMTopic.ClearErrorDetails(_itemTopic);

                    // A list queued in SyncManager's refresh set goes through readViews even when
                    // it is not marked dirty, so its schema is refreshed before the item is read.
                    if (_spList==null)
                    {
                        retrieveList();
                    }
                    else if (_spList.IsSchemaDirty || _spList.IsViewsDirty || SyncManager.Instance.SpListsToRefreshSchema.Contains(_spList.ID))
                    {
                        readViews();
                    }
                    else
                    {
                        retrieveSPItem();
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                handleAndSaveTopicErrorMessage(ex.Message);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Disposes the lists retriever and hands the topic and map to ComUtilities.Release; any
        /// exception is logged rather than thrown to the caller.
        /// </summary>
        protected override void dispose()
        {
            try
            {
                base.dispose();

                disposeListsRetriever();

                ComUtilities.Release(_itemTopic);
                _itemTopic = null;

                ComUtilities.Release(_topicMap);
                _topicMap = null;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disposing Item Updater");
            }
        }

        /// <summary>
        /// Detaches both list handlers before dropping the list, so a late completion cannot call
        /// back into this command; afterwards SPList, SPItem and Site all return null.
        /// </summary>
        protected override void disconnectGalvomex()
        {
            try
            {
                if (_spList != null)
                {
                    _spList.ReadCompleted -= onReadComleted;
                    _spList.ReadViewsCompleted -= onReadViewsCompleted;
                    _spList = null;
                }
                _spItem = null;
                _site = null;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disconnecting site event handlers");
            }
        }

        /// <summary>
        /// Both the lists retriever and the base are asked to cancel even when the first refuses;
        /// the result is false if either reports failure.
        /// </summary>
        protected override bool cancelOperation()
        {
            bool success = true;
            if (_listsRetriever!=null)
            {
                if (!_listsRetriever.Cancel()) success = false;
            }

            if (!base.cancelOperation()) success = false;

            return success;
        }

        #endregion

        #region Execution Steps

        /// <summary>
        /// Retrieves a list from the specified List ID or Folder Path
        /// </summary>
        private void retrieveList()
        {
            // The site comes from the URL read off the topic. The lists retriever loads its lists
            // asynchronously and listsRetriever_ExecutionFinished continues from there, so this
            // method returns before the list is known.
            _site = SPUtils.GetGALVOMEXSite(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, _siteUrl, true);

            _listsRetriever = new SPListsRetriever(_site);
            _listsRetriever.IsSilent = false;
            _listsRetriever.ExecutionFinished += listsRetriever_ExecutionFinished;
            _listsRetriever.Execute(false);
            Logging.Log("Done");
        }

        #endregion
        #region Helper methods

        /// <summary>
        /// Gets the topic, the topic site and list IDs and the item id from the values stored on the topic
        /// </summary>
        /// <returns></returns>
        private bool getTopicSPProperties()
        {
            // Fills _topicMap and _itemTopic through the out parameters. A topic that is not
            // synchronized skips the attribute reads and still returns true, leaving the URL and
            // IDs as they were. For a synchronized topic, the first blank value among site URL,
            // list ID and item ID stops with an error; the folder path may be blank.
            string errorMsg = null;
            if (! MMTopic.GetMapAndTopic(_topicMapIdentifier, _topicGuid, out _topicMap, out _itemTopic, out errorMsg)  || _topicMap == null || 
                _itemTopic == null)
            {
                reportError(errorMsg);
                return false;
            }

            if (MMTopic.IsSynchronizedTopic(_itemTopic))
            {
                // Get the settings needed to retrieve SharePoint Item

                Logging.Log("Getting Stored SP Site URL");
                _siteUrl = MMTopic.GetTopicAttrVal(_itemTopic, MMTopic.TopicAttrs.SiteURL);
                if (Utils.IsBlank(_siteUrl))
                {
                    reportError("No valid SharePoint Site URL stored with the topic.");
                    return false;
                }
                Logging.Log("SP Site URL is " + _siteUrl);

                Logging.Log("Getting Stored SP List ID");
                _listID = MMTopic.GetTopicAttrVal(_itemTopic, MMTopic.TopicAttrs.ListID);
                if (Utils.IsBlank(_listID))
                {
                    reportError("No valid SharePoint List ID stored with the topic.");
                    return false;
                }
                Logging.Log("SP List ID is " + _listID);

                Logging.Log("Getting Stored SP Item ID");
                _itemID = MMTopic.GetTopicAttrVal(_itemTopic, MMTopic.TopicAttrs.QualifiedServerID);
                _folderPath = MMTopic.GetTopicAttrVal(_itemTopic, MMTopic.TopicAttrs.FolderPath);
                if (Utils.IsBlank(_itemID))
                {
                    reportError("No valid SharePoint Item ID stored with the topic.");
                    return false;
                }
                Logging.Log("SP Item ID is " + _itemID);
            }
            return true;
        }

        /// <summary>
        /// Unsubscribes first so the handler runs once for this retriever. A cancel ends as
        /// cancelled. A failure saves the site's message on the topic when there is one and
        /// otherwise ends as failed. On success the list is looked up by the stored list ID in the
        /// retriever's site, and a missing list ends as failed.
        /// </summary>
        private void listsRetriever_ExecutionFinished(object Sender)
        {
            try
            {
                var hdlr = Sender as SPListsRetriever;
                if (hdlr != null)
                {
                    hdlr.ExecutionFinished -= listsRetriever_ExecutionFinished;
                }
                if (_listsRetriever.Cancelled)
                {
                    endExecution(CommandResult.Cancelled);
                }
                else if (_listsRetriever.Failed)
                {
                    if (!Utils.IsBlank(_site?.Message))
                    {
                        handleAndSaveTopicErrorMessage(_site.Message);
                    }
                    else
                    {
                        endExecution(CommandResult.Failed);
                    }
                }
                else
                {
                    _spList = SPUtils.GetListByID(_listsRetriever.Site, _listID);
                    if (_spList!=null)
                    {
                        readViews();
                    }
                    else
                    {
                        endExecution(CommandResult.Failed);
                    }
                }
            }
            catch (Exception ex)
            {
                // Builds a SharePoint context from the list when one was found, so handleError can
                // report which list was involved.
                if (_spList != null)
                {
                    _spContext = new Data.SharePointContext(_spList);
                }
                
                handleAndSaveTopicErrorMessage(CommandErrors.SPOperation.GetLists, ex.Message);
            }
        }

        private void readViews()
        {
            try
            {
                // The handler is attached before ReadViews is called so that a completion raised
                // during the call is still caught.
                _spList.ReadViewsCompleted += onReadViewsCompleted;
                reportMessage("readViews", "Read views. Read with query");

                // Marking the list dirty and removing its ID from the refresh set makes the forced
                // schema refresh happen once for each time the list is queued.
                if (SyncManager.Instance.SpListsToRefreshSchema.Contains(_spList.ID))
                {
                    _spList.MakeSchemaAndViewsDirty();
                    SyncManager.Instance.SpListsToRefreshSchema.Remove(_spList.ID);
                }

                _spList.ReadViews(false);
            }
            catch (Exception ex)
            {
                if (_spList != null)
                {
                    // Detaches the handler on failure so a later completion cannot start the item
                    // read after the error was reported.
                    _spList.ReadViewsCompleted -= onReadViewsCompleted;
                    _spContext = new Data.SharePointContext(_spList);
                }

                handleAndSaveTopicErrorMessage(CommandErrors.SPOperation.ReadList, ex.Message);
            }
        }

        /// <summary>
        /// Failure is checked before cancellation, so a failed read is reported as an error even if
        /// a cancel was requested meanwhile. Only a successful, uncancelled read goes on to
        /// retrieveSPItem.
        /// </summary>
        private void onReadViewsCompleted(object sender)
        {
            _spList.ReadViewsCompleted -= onReadViewsCompleted;

            reportDetailsMsg("onReadViewsCompleted");
            try
            {
                if (!_spList.Success)
                {
                    updateMessage("readViews", "Read views Unsuccessful", ReporterMessageType.Error, true, false);
                    reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "readViews"), "error", _spList.Message, ReporterMessageType.Error, false);
                    
                    handleAndSaveTopicErrorMessage(_spList.Message);
                }
                else if (_cancelled)
                {
                    reportMessage("_cancelled  is true.  Calling endExecution");
                    endExecution(CommandResult.Cancelled);
                }
                else
                {
                    updateMessage("readViews", "Read Views Successful");
                    retrieveSPItem();
                }
            }
            catch (Exception ex)
            {
                if (_spList!=null)
                {
                    _spContext = new Data.SharePointContext(_spList);
                }
                handleAndSaveTopicErrorMessage(CommandErrors.SPOperation.ReadViews, ex.Message);
            }
        }

        /// <summary>
        /// Returns the text after the last closing brace, reading the attribute again when _itemID
        /// is empty. Example: "{X}42" gives LastIndexOf 2, index 3 and ID "42". With no brace,
        /// LastIndexOf is -1, index is 0 and the whole string is returned; a null attribute gives
        /// null.
        /// </summary>
        private string GetItemID()
        {
            string ID = null;

            if (String.IsNullOrEmpty(_itemID))
            {
                _itemID = MMTopic.GetTopicAttrVal(_itemTopic, MMTopic.TopicAttrs.QualifiedServerID);
            }
            if (_itemID != null)
            {
                int index = _itemID.LastIndexOf("}") + 1;
                ID = _itemID.Substring(index);
            }

            return ID;
        }
        /// <summary>
        /// Refreshes only the one item, using the view ID stored on the topic; onReadComleted
        /// continues once the list signals completion.
        /// </summary>
        private void retrieveSPItem()
        {
            try
            {
                string itemID = GetItemID();

                string viewID = MMTopic.GetTopicAttrVal(_itemTopic, MMTopic.TopicAttrs.SPViewID);
                _spList.ReadCompleted += onReadComleted;
                _spList.RefreshItem(itemID, viewID, false);
            }
            catch (Exception ex)
            {
                if (_spList!=null)
                {
                    _spList.ReadCompleted -= onReadComleted;
                    _spContext = new Data.SharePointContext(_spList);
                }
                handleAndSaveTopicErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Called on completion of the item read
        /// </summary>
        /// <param name="sender"></param>
        void onReadComleted(object sender)
        {
            try
            {
                // Unsubscribes before checking the result, so each subscription made in
                // retrieveSPItem is answered once.
                _spList.ReadCompleted -= onReadComleted;

                if (!_spList.Success)
                {
                    handleAndSaveTopicErrorMessage(_spList.Message);
                }
                else
                {
                    // The item is kept in _spItem, where the caller can read it through SPItem
                    // after the command ends.
                    _spItem = _spList.FindItem(GetItemID());
                    endExecution(CommandResult.Successful);
                }
            }
            catch (Exception ex)
            {
                handleAndSaveTopicErrorMessage(ex.Message);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns false only when Dispose throws; in that case the exception is logged and
        /// _listsRetriever stays set.
        /// </summary>
        private bool disposeListsRetriever()
        {
            bool success = true;
            try
            {
                if (_listsRetriever!=null)
                {
                    _listsRetriever.Dispose();
                    _listsRetriever = null;
                }
            }
            catch (Exception ex)
            {
                success = false;
                Logging.LogException(ex, "Error disposing of the Lists retriever in the ItemUpdater.");
            }

            return success;
        }
        #endregion
        #region Error Handling

        /// <summary>
        /// Gets a message to associate the topic with based on the specified operation
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="details"></param>
        /// <returns></returns>
        string getErrorMessage(CommandErrors.SPOperation operation, string details)
        {
            // Whether the title is required is decided by this command's own _operation, while the
            // message text is chosen by the operation passed in. A topic that is not loaded gives
            // an empty title.
            object[] operationDetails = (ErrorHandling.IsObjectTitleRequiredByOperationCode(_operation)) ? 
                                                    new object[] { _itemTopic?.Title.Text??string.Empty, details } :
                                                    new object[] { details };
            string errMsg = ErrorHandling.GetErrorOperationMessage(operation, operationDetails);
            
            return errMsg;
        }

        /// <summary>
        /// Writes the message onto the topic only when the topic is loaded and the message is not
        /// empty. It then reports through handleError with _spContext, which the catch blocks fill
        /// when a list is known.
        /// </summary>
        void handleAndSaveTopicErrorMessage(CommandErrors.SPOperation operation, CommandErrors.ErrorCode errorCode, string details)
        {
            if (_itemTopic != null)
            {
                
                string errMsg = getErrorMessage(operation, details);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    MMTopic.SetErrorDetails(_itemTopic, errMsg);
                }
            }
            handleError(operation, errorCode, details, _spContext, null, true, false);
        }
        /// <summary>
        /// These overloads default the error code to Unknown, and the shortest one also uses the
        /// command's own _operation, RetrieveItem, set in the constructor.
        /// </summary>
        void handleAndSaveTopicErrorMessage(CommandErrors.SPOperation operation, string details)
        {
            handleAndSaveTopicErrorMessage(operation, CommandErrors.ErrorCode.Unknown, details);
        }

        void handleAndSaveTopicErrorMessage(string details)
        {
            handleAndSaveTopicErrorMessage(_operation, details);
        }

        #endregion
    }
}
