/*
 * Refreshes one map topic from its SharePoint item. A command built from just a topic reads its
 * context from the topic; in startExecution it fetches the item, list and field switches with an
 * SPItemRetriever and then calls transactionPerformUpdate. A command built with all the data calls
 * it straight away. The update itself is the static UpdateTopicFromSP, which sets the topic type,
 * hyperlink and location, translates fields, writes linking attributes, marks read state and adds
 * a thumbnail for image lists. The topic shows a Busy variation meanwhile, and endExecution
 * replaces it according to the result, with event handling switched off under the command's key
 * while it changes the topic.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms.VisualStyles;
using System.IO;
using System.Windows.Forms;

using Elnerex.MindManager.Interop;
using DraraVan.Connectors;
using MM = Elnerex.MindManager.Interop;
using O365 = DraraVan.Connectors;
using DraraVan.Utilities;
using TelmeTro.Utilities;
using TelmeTro.Data;
using TelmeTro.MMHelpers;
using TelmeTro.SiteConnections;

namespace TelmeTro.Commands
{
    public partial class TopicUpdater : SPCommand
    {
        #region "Declarations"
        /// <summary>
        /// Created only when the item was not supplied; disposed and cancelled together with the
        /// command.
        /// </summary>
        private SPItemRetriever _spItemRetriever;
        private O365.Item _spItem;
        private O365.List _spList;
        /// <summary>
        /// Found again by Guid in startExecution, which is why _itemTopicGuid and
        /// _itemTopicDocument are kept.
        /// </summary>
        private MM.Topic _itemTopic;
        private string _itemTopicGuid;
        private MM.Document _itemTopicDocument;
        /// <summary>
        /// Field settings for the translator; taken from the retrieved list when they were not
        /// supplied.
        /// </summary>
        private List<FieldSwitch> _fieldSwitches;
        private string _spFolderPath = "";
        private string _spaiMapPartGuid = "";
        #endregion
        #region "Constructors"
        /// <summary>
        /// Reads the SharePoint context, folder path and map part Guid from the topic itself. Item,
        /// list and field switches stay null, which makes startExecution fetch them. _key joins the
        /// topic Guid and the current tick count, so commands started for the same topic at
        /// different ticks get different keys for saving and restoring event states.
        /// </summary>
        public TopicUpdater(MM.Topic itemTopic, ref CommandErrors errors) 
        { 
            _itemTopic = itemTopic;
            _itemTopicGuid = _itemTopic.Guid;
            _itemTopicDocument = itemTopic.Document;
            _spContext = MMUtils.GetSPContext(itemTopic);
            _spFolderPath = _spContext.FolderPath;
            _spaiMapPartGuid = global::TelmeTro.MMHelpers.MMTopic.GetTopicAttrVal(itemTopic, global::TelmeTro.MMHelpers.MMTopic.TopicAttrs.SpaiMapPartGuid);

            _key = itemTopic.Guid + DateTime.Now.Ticks.ToString();
            _errors = errors;
        }

        /// <summary>
        /// Takes everything the update needs, so startExecution skips retrieval and updates at
        /// once.
        /// </summary>
        public TopicUpdater(Topic itemTopic, 
            O365.List spList, O365.Item spItem, string spFolderPath, List<FieldSwitch> fieldSwitches, string spaiMapPartGuid, 
            SharePointContext spContext, ref CommandErrors errors)
        {

            _spItem = spItem;
            _spList = spList;
            _itemTopic = itemTopic;
            _itemTopicGuid = itemTopic.Guid;
            _itemTopicDocument = itemTopic.Document;
            _spFolderPath = spFolderPath;
            _spaiMapPartGuid = spaiMapPartGuid;
            _spContext = spContext;
            _fieldSwitches = fieldSwitches;

            _key = itemTopic.Guid + DateTime.Now.Ticks.ToString();
            _errors = errors;
        }
        #endregion
        #region "Properties"
        public Item SPItem
        {
            get
            {
                return _spItem;
            }
        }
        #endregion
        #region "Public Methods"

        /// <summary>
        /// When the editability check for view permission fails, the topic is left untouched and
        /// the command ends as Successful. Otherwise the topic is looked up again in the given
        /// document by Guid, with its events disabled, and the result of UpdateTopicFromSP picks
        /// Successful or Failed. Exceptions go to handleItemError without ending the command here.
        /// The looked-up topic is released and events re-enabled in every case.
        /// </summary>
        public void PerformUpdate(IDocument doc)
        {
            if (!MMUtils.IsMapEditableFor(doc, MmContributorPermissions.mmContributorPermissionsView))
            {
                endExecution(CommandResult.Successful);
                return;
            }

            MMAppContext.Instance.EventHandlers.DisableTopicEvents(_itemTopic.Guid);

            Topic itemTopic = null;

            try
            {
                itemTopic = doc.FindByGuid(_itemTopic.Guid) as Topic;

                try
                {
                    // A topic no longer in the document ends as Failed; the outer finally still
                    // releases it and re-enables events.
                    if (itemTopic == null)
                    {
                        endExecution(CommandResult.Failed);
                        return;
                    }

                    bool updated = TopicUpdater.UpdateTopicFromSP(
                        itemTopic,
                        _spList,
                        _spItem,
                        _spFolderPath,
                        _fieldSwitches,
                        _spaiMapPartGuid,
                        _spContext,
                        reportMessage,
                        handleItemError,
                        ref _errors);

                    endExecution(updated ? CommandResult.Successful : CommandResult.Failed);

                }
                catch (Exception exp)
                {
                    string msg = TelmeTro.ErrMsg_UpdatingTopicFromSP;
                    handleItemError(_spItem, msg + " " + exp.Message);
                }
            }
            catch (Exception ex)
            {
                string msg = TelmeTro.ErrMsg_UpdatingTopicFromSP;
                handleItemError(_spItem, msg + " " + ex.Message);

            }
            finally
            {
                ComUtilities.Release(itemTopic);
                MMAppContext.Instance.EventHandlers.EnableTopicEvents(_itemTopic.Guid);
            }
        }

        #endregion
        #region "Topic Updater Static Helpers"

        #region UpdateTopicFromSP
        /// <summary>
        /// Updates the item topic from the SharePoint item: topic type, translated fields, SharePoint properties,
        /// read state and, for picture libraries, the thumbnail.
        /// </summary>
        public static bool UpdateTopicFromSP(MM.Topic itemTopic, O365.List spList, O365.Item spItem, string spFolderPath, List<FieldSwitch> fieldSwitches, string spaiMapPartGuid,
            SharePointContext spContext, ReportMessageCallback reportMessage, HandleItemErrorCallback handleItemError, ref CommandErrors errors)
        {
            bool retVal = true;
            Document itemTopicMap = null;
            MM.DataContainer dataContainer = null;
            MM.MapMarkerGroup siteListMarkerGroup = null;
            // Computed before the try block, so an exception here reaches the caller instead of
            // handleItemError.
            string qualifiedServerID = SPUtils.CreateQualifiedServerID(spList.ID, spItem);
            string siteListPath = SPUtils.CreateSharePointPath(spList, false);
            string msg = TelmeTro.ErrMsg_UpdatingTopicFromSP;

            try
            {
                global::TelmeTro.Utilities.Metrics met = new global::TelmeTro.Utilities.Metrics();
                itemTopicMap = itemTopic.Document;

                // The marker group for the site and list path is created first because
                // UpdateSPItemTopicType uses it to set the topic's SharePoint location.
                siteListMarkerGroup = global::TelmeTro.MMHelpers.MMTopic.CreateSiteListMarker(itemTopicMap, siteListPath);
                met.reportElapsed("SiteListMarkerGroupCreation");
                reportMessage("Starting item translate  for topic '" + itemTopic.Title.Text + "'.");

                UpdateSPItemTopicType(itemTopic, spList, spItem, siteListPath, siteListMarkerGroup, reportMessage, handleItemError);
                met.reportElapsed("UpdateItemTopics");

                // The translator's result becomes the return value, but the later steps still run
                // when it is false.
                retVal = MMSPTranslator.TranslateFromSP(itemTopic, spList, spItem, fieldSwitches, spContext, ref errors);
                met.reportElapsed("TranslateFromSP");

                SetTopicSPProperties(itemTopic, spList, spItem, spaiMapPartGuid, qualifiedServerID, spFolderPath, false);
                met.reportElapsed("SetTopicProperties");

                // On every update, an item created within the last 24 hours is marked unread and
                // an older one read.
                if (IsListItemUnread(spItem))
                {
                    met.reportElapsed("MarkUnread");
                    global::TelmeTro.MMHelpers.MMTopic.MarkUnread(itemTopic);
                }
                else
                {
                    met.reportElapsed("MarkRead");
                    global::TelmeTro.MMHelpers.MMTopic.MarkRead(itemTopic);
                }

                if (SPUtils.GetListType(spList) == O365.List.ListTypes.Images)
                {
                    AssignThumbnailToTopic(spList, spItem, itemTopic, handleItemError);
                }

                // Hides the topic's data container as the last step; UpdateSPItemTopicType also
                // hides it in its finally block.
                dataContainer = itemTopic.DataContainer;
                dataContainer.Visible = false;
            }
            catch (Exception ex)
            {
                handleItemError(spItem, msg + "  " + ex.Message);
                retVal = false;
            }
            finally
            {
                // Releases the COM objects obtained in this method; itemTopic itself stays with
                // the caller.
                ComUtilities.Release(dataContainer);
                ComUtilities.Release(siteListMarkerGroup);
                ComUtilities.Release(itemTopicMap);
            }

            return retVal;
        }
        #endregion
        #region IsListItemUnread
        /// <summary>
        /// Returns true if the list item is newer then 24 hours
        /// 
        /// Returns false otherwise
        /// </summary>
        /// <param name="spListItem"></param>
        /// <returns></returns>
        public static bool IsListItemUnread(BaseConnector spListItem)
        {
            // Compares CreatedOn to the local current time. Example: an item created 23.5 hours
            // ago gives TotalHours 23.5, so true, while exactly 24 hours gives false. A CreatedOn
            // in the future gives a negative span and also counts as unread.
            TimeSpan spSpan = DateTime.Now.Subtract(spListItem.CreatedOn);

            return spSpan.TotalHours < 24;
        }
        #endregion
        #region AssignThumbNailToTopic
        /// <summary>
        /// Assigns an thumbnail to a topic if the item is a supported in the SharePoint Connector.
        /// The thumbnail must be a supported 
        /// </summary>
        /// <param name="spList"></param>
        /// <param name="spItem"></param>
        /// <param name="aTopic"></param>
        /// <param name="handleItemError"></param>
        public static void AssignThumbnailToTopic(O365.List spList, O365.Item spItem, MM.Topic aTopic, HandleItemErrorCallback handleItemError)
        {

            string thumbnailPath = "";

            try
            {
                // Takes the part of the file reference after the list folder URL and turns it into
                // a Windows path. Example: FileReference '/sites/a/Pics/trip/x.jpg' with
                // FolderRelativeUrl '/sites/a/Pics' gives pos 0 + 13 and thumbFile '\trip\x.jpg'.
                // With a display name of Pics, the path becomes the thumbnail dir +
                // '\Pics\trip\x.jpg'.
                int pos = spItem.FileReference.IndexOf(spList.FolderRelativeUrl);

                pos = pos + spList.FolderRelativeUrl.Length;

                string thumbFile = spItem.FileReference.Substring(pos);

                thumbFile = thumbFile.Replace("/", "\\");

                StringBuilder sb = new StringBuilder();
                sb.Append(SPUtils.GetThumbnailDir(spList));
                sb.Append("\\");
                sb.Append(spList.DisplayName);
                sb.Append(thumbFile);

                thumbnailPath = sb.ToString();

                // The image is added only when the thumbnail file already exists locally; a
                // missing file is skipped without an error.
                if (!Utils.IsBlank(thumbnailPath) && File.Exists(thumbnailPath))
                {
                    aTopic.CreateImage(thumbnailPath);
                }

            }
            catch (Exception exp)
            {

                // An error is reported only when the path has a supported image extension;
                // failures for other paths are dropped silently.
                if ((MMUtils.GetSupportedImageExtensions()).Contains(System.IO.Path.GetExtension(thumbnailPath)))
                {
                    handleItemError(spItem, TelmeTro.ErrMsg_AssigningTopicImage + "  " + exp.Message);
                }
            }
        }
        #endregion
        #region SetTopicSPProperties
        /// <summary>
        /// Used when the command constructor is called with all of the supporting data.  Sets the Topic properties 
        /// that link the topic to the SharePoint item.
        /// </summary>
        /// <param name="aTopic"></param>
        /// <param name="spList"></param>
        /// <param name="spItem"></param>
        /// <param name="spaiMapPartGuid"></param>
        /// <param name="qualifiedServerID"></param>
        /// <param name="folderPath"></param>
        /// <param name="IsFolder"></param>
        public static void SetTopicSPProperties(MM.Topic aTopic, List spList, Item spItem, string spaiMapPartGuid, string qualifiedServerID, string folderPath, bool IsFolder)
        {
            // Writes the attributes that link the topic to its site, list and item; IsSPFolder is
            // stored as 'True' or 'False'.
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.SiteURL, SPUtils.GetSiteUriString(spList.Container as Site));
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.ListID, spList.ID);
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.ListType, SPUtils.GetListType(spList).ToString());
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.QualifiedServerID, qualifiedServerID);
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.ServerID, spItem.ID);
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.ItemURL, SPUtils.GetIdentityUri(spItem));
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.FolderPath, folderPath);
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.SpaiMapPartGuid, spaiMapPartGuid);
            MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.IsSPFolder, IsFolder.ToString());

            // SPViewID is written only when the list has a most recent view; otherwise this method
            // leaves that attribute as it was.
            O365.View mroView = spList.MostRecentView;

            if (mroView != null)
            {
                MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.SPViewID, mroView.ID);
            }
        }


        #endregion
        #region SetItemTopicTypes
        /// <summary>
        /// Updates the item topic by updating the task topic type, adding the site and list metadata to the topic, and associating the 
        /// site / list markers with the topic if reequired (so the markers don't appear as an available filter option unless applicable).
        /// </summary>
        /// <param name="aTopic"></param>
        /// <param name="spList"></param>
        /// <param name="spItem"></param>
        /// <param name="siteListPath"></param>
        /// <param name="siteListMarkerGroup"></param>
        /// <returns></returns>
        public static bool UpdateSPItemTopicType(MM.Topic aTopic, O365.List spList, Item spItem, string siteListPath, MM.MapMarkerGroup siteListMarkerGroup, ReportMessageCallback reportMessage, HandleItemErrorCallback handleItemError)
        {
            // errorMessage is reassigned before each stage, so a caught exception is reported with
            // the stage that failed, such as hyperlink creation or image assignment.
            string errorMessage = TelmeTro.ErrMsg_UpdatingTopicFromSP;

            // A null topic returns false without reporting any error.
            if (aTopic == null)
            {
                return false;
            }

            bool bRetVal = true;
            MM.BusinessTopic mmBusinessTopic = null;
            MM.DataContainer dataContainer = null;

            try
            {
                dataContainer = aTopic.DataContainer;

                errorMessage = TelmeTro.ErrMsg_UpdatingTopicFromSP;
                reportMessage("Setting topic field enabled states");

                MMUtils.SetItemTopicReadOnlyState(aTopic, true, SPUtils.GetListType(spList));

                errorMessage = TelmeTro.ErrMsg_CreatingTopicHyperlink;
                reportMessage("Setting topic SharePoint hyperlinks.");
                global::TelmeTro.MMHelpers.MMTopic.SetTopicHyperlink(aTopic, spItem, SPUtils.GetListType(spList));
                aTopic.RemoveControlStripType(SPAIControlStrips.GetExternalSPControlStripUri());

                reportMessage("Setting topic business type.");
                mmBusinessTopic = aTopic.BusinessTopic;
                mmBusinessTopic.BusinessTypeUri = SPLinkedBusinessTopic.GetSPAIResultBusinessTopicUri();

                reportMessage("Updating topic SharePoint location information.");
                global::TelmeTro.MMHelpers.MMTopic.UpdateTopicSharePointLocation(aTopic, siteListPath, siteListMarkerGroup);

                errorMessage = TelmeTro.ErrMsg_AssigningTopicImage + "  ";
                global::TelmeTro.MMHelpers.MMTopic.SetTopicImage(spList, spItem, aTopic);

            }
            catch (Exception ex)
            {
                handleItemError(spItem, errorMessage + "  " + ex.Message);
                bRetVal = false;
            }
            finally
            {
                // The data container is hidden and released even when a stage failed.
                if (dataContainer != null)
                {
                    dataContainer.Visible = false;
                    ComUtilities.Release(dataContainer);
                }
                ComUtilities.Release(mmBusinessTopic);
            }

            return bRetVal;
        }

        #endregion

        #endregion

        #region "Private Workers"

        /// <summary>
        /// Finds the topic again by Guid, switches all events off under _key and shows the Busy
        /// variation. A topic that cannot be found ends as Failed. The return value is the base
        /// result whatever happens here.
        /// </summary>
        protected override bool startExecution()
        {

            bool retVal = base.startExecution();

            try
            {

                _itemTopic = MMUtils.FindTopicByGuid(_itemTopicDocument, _itemTopicGuid);

                if (_itemTopic != null)
                {


                    MMAppContext.Instance.EventHandlers.ChangeAllEventsEnabledState(false, _key);
                    TopicVariation.SetVariation(_itemTopic, MMUtils.SPMapPartVariation.Busy, TelmeTro.ActivityText_RefreshLinkedText);

                    if (_spItem == null)
                    {

                        _spItemRetriever = new SPItemRetriever(MMUtils.GetMapIdentifier(_itemTopicDocument), 
                                                                _itemTopic.Guid, _key, _itemTopic.Title.Text, null, _errors);

                        // Runs when retrieval finishes. A successful retrieval that returns no
                        // item is recorded as ItemDoesNotExist, the error endExecution checks for
                        // to choose the Deleted variation.
                        _spItemRetriever.ExecutionFinished += new ExecutionFinishedEventHandler((object sender) =>
                        {
                            try
                            {
                                if (_spItemRetriever.Cancelled)
                                {
                                    endExecution(CommandResult.Cancelled);
                                }
                                else if (_spItemRetriever.Success == false)
                                {
                                    endExecution(CommandResult.Failed);
                                }
                                else
                                {
                                    _spItem = _spItemRetriever.SPItem;
                                    _spList = _spItemRetriever.SPList;

                                    if (_spItem == null)
                                    {
                                        // This doesn't assume the item needs to be deleted
                                        // However, if the item is no longer accessible, that 
                                        // fact will come up when the topic part is created.
                                        // So, I don't expect this code to commonly be hit.
                                        handleError(CommandErrors.ErrorCode.ItemDoesNotExist, string.Empty);
                                        return;
                                    }

                                    _fieldSwitches = MMSPTranslator.GetFieldSwithes(_spItemRetriever.SPList);

                                    transactionPerformUpdate();
                                }
                            }
                            catch (Exception exp)
                            {
                                // Exceptions after retrieval are recorded as an Unknown error of
                                // the GetLists operation.
                                handleError(CommandErrors.SPOperation.GetLists, CommandErrors.ErrorCode.Unknown, exp.Message, _spContext);
                            }
                        });

                        _spItemRetriever.Execute();
                    }
                    else
                    {
                        transactionPerformUpdate();
                    }
                }
                else
                {
                    endExecution(CommandResult.Failed);
                }
            }
            finally
            {
                // Event states saved under _key are restored on every path, including the early
                // Failed end.
                MMAppContext.Instance.EventHandlers.RestoreAllEventsEnabledState(_key);
            }

            return retVal;
        }
        /// <summary>
        /// Sets the final variation while events are off. Failed shows Deleted when
        /// ItemDoesNotExist was recorded and Error otherwise, Cancelled shows Cancel and Successful
        /// shows Normal; any other result leaves the variation unchanged. A null _errors counts as
        /// no ItemDoesNotExist. The base endExecution runs afterwards in every case.
        /// </summary>
        protected override void endExecution(CommandResult result)
        {

            MMAppContext.Instance.EventHandlers.ChangeAllEventsEnabledState(false, _key);

            try
            {
                if (_itemTopic != null)
                {

                    if (result == CommandResult.Failed)
                    {
                        if (_errors?.ContainsError(CommandErrors.ErrorCode.ItemDoesNotExist) ?? false)
                        {
                            TopicVariation.SetVariation(_itemTopic, MMUtils.SPMapPartVariation.Deleted);
                        }
                        else
                        {
                            TopicVariation.SetVariation(_itemTopic, MMUtils.SPMapPartVariation.Error);
                        }
                    }
                    else if (result == CommandResult.Cancelled)
                    {
                        TopicVariation.SetVariation(_itemTopic, MMUtils.SPMapPartVariation.Cancel);
                    }
                    else if (result == CommandResult.Successful)
                    {
                        TopicVariation.SetVariation(_itemTopic, MMUtils.SPMapPartVariation.Normal);
                    }
                }
            }
            finally
            {
                MMAppContext.Instance.EventHandlers.RestoreAllEventsEnabledState(_key);
                base.endExecution(result);
            }


        }

        #region "IDisposable Support"
        /// <summary>
        /// After the base cleanup, disposes the retriever and releases the item and list COM
        /// objects; exceptions are logged, not thrown.
        /// </summary>
        protected override void dispose()
        {
            try
            {
                base.dispose();
                disposeItemRetriever();

                ComUtilities.Release(_spList);
                ComUtilities.Release(_spItem);

                _spList = null;
                _spItem = null;
            }
            catch (Exception exp)
            {
                Logging.LogException(exp, "Error disposing Item Updater");
            }
        }
        #endregion
        #region "Cancellation"


        /// <summary>
        /// Both the retriever's cancel and the base cancel are attempted even if the first one
        /// fails; the result is true only when every attempted cancel succeeded.
        /// </summary>
        protected override bool cancelOperation()
        {
            bool retVal = true;

            if (_spItemRetriever != null)
            {
                if (_spItemRetriever.Cancel() == false)
                {
                    retVal = false;
                }
            }
            if (base.cancelOperation() == false)
            {
                retVal = false;
            }

            return retVal;
        }
        #endregion

        #region "Worker Helpers"

        /// <summary>
        /// Returns false only when disposing threw, in which case the field is left set.
        /// </summary>
        private bool disposeItemRetriever()
        {
            bool retVal = true;

            try
            {
                if (_spItemRetriever != null)
                {
		    _spItemRetriever.Dispose();
                    _spItemRetriever = null;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logging.LogException(ex, "Error disposing the Item retriever in the TopicUpdater.");
            }

            return retVal;

        }
        #endregion
        #endregion

    }
}
