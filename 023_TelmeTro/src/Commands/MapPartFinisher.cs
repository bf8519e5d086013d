/*
 * Finishes a map part refresh. It takes the outcome of the earlier synchronization, either derived
 * from a synchronizer or passed in directly, and finds the map part topic by the Guid of the
 * target topic. On success, Execute first removes the 'No Matches' topic. endExecution then runs
 * once, guarded by _isExecuting, and calls finishExecution, which may add that topic back before
 * calling wrapUpTopic. wrapUpTopic sets the map part's variation, refresh flag and date, reports
 * completion and fires ExecutionFinished. While a map dialog blocks edits, it retries every second
 * on a Windows Forms timer instead.
 */
using System;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using TelmeTro.Data;
using TelmeTro.MMHelpers;

// Per original VB.Net code:
// SPMapPartFinisher is the final command ran for a SPAI control.  
// It handles the clean up operations, the setting of any 
// control flags, etc.  Without it, a refresh would initially
// run fine; however, folks would find they could not manually
// run 'Refresh' because the Command 'IsRunning' flag is set to 
// true.
namespace TelmeTro.Commands
{
    public class MapPartFinisher : SPCommandQueue
    {
        #region "Declarations"
        /// <summary>
        /// Supplies the target topic whose Guid locates the map part, and ContentSearchFoundItems,
        /// which decides whether the 'No Matches' topic is considered at all.
        /// </summary>
        private MMRefreshContext _refreshContext;
        /// <summary>
        /// Empty when the refresh context has no target topic.
        /// </summary>
        private string _parentGuid = string.Empty;
        /// <summary>
        /// COM reference set in Execute and released by disposeSpaiMapPart, which also nulls it;
        /// after setFinalTopicProperties has run it is null.
        /// </summary>
        private Topic _spaiMapPart;
        /// <summary>
        /// Created lazily by startWrapUpTimer and reused on each retry; cleanupTimer stops,
        /// disposes and nulls it.
        /// </summary>
        private Timer _wrapUpTimer;
        /// <summary>
        /// Outcome fixed at construction. Execute passes it to endExecution, so it becomes _result
        /// and drives the variation chosen in setFinalTopicVariation.
        /// </summary>
        private CommandResult _finalResult;
        #endregion
        #region "Constructors"

        /// <summary>
        /// Derives the outcome from the synchronizer through getResult. Any exception here, such as
        /// a null refreshContext when TargetTopic is read, goes to handleError instead of the
        /// caller.
        /// </summary>
        public MapPartFinisher(SPSynchronizer spSynchronizer, MMRefreshContext refreshContext, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            try
            {
                _logCmdNamd = "MPFIN";

                _refreshContext = refreshContext;
                _finalResult = getResult(spSynchronizer);
                _parentGuid = refreshContext.TargetTopic?.Guid ?? string.Empty;

                _operation = CommandErrors.SPOperation.UpdateMapPartTopics;
            }
            catch (Exception ex)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + ex.Message, null);
            }
        }

        /// <summary>
        /// Same setup as the other constructor, but the outcome is taken as given, for callers that
        /// have no synchronizer to inspect.
        /// </summary>
        public MapPartFinisher(CommandResult finalResult, MMRefreshContext refreshContext, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            try
            {
                _logCmdNamd = "MPFIN";

                _refreshContext = refreshContext;
                _finalResult = finalResult;
                _parentGuid = refreshContext.TargetTopic?.Guid ?? string.Empty;

                _operation = CommandErrors.SPOperation.UpdateMapPartTopics;
            }
            catch (Exception ex)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + ex.Message, null);
            }
        }

        #endregion

        #region "Public Methods"


        /// <summary>
        /// Locates the map part in the given document by searching all of its topics by Guid, then
        /// ends execution with the outcome set at construction.
        /// </summary>
        public void Execute(IDocument doc)
        {

            try
            {
                startExecution();
                reportMessage("Executing topic updater");


                reportMessage("getbump", "Finding map Part", true);
		        _spaiMapPart = (Topic) doc.Range(MmRange.mmRangeAllTopics).FindByGuid(_parentGuid);

                // When the map part is missing, Execute finishes here as Failed without calling
                // endExecution, because wrapUpTopic needs the map part.
                if (_spaiMapPart == null)
                {
                    reportMessage("Unable to find SPAI Map Part!", ReporterMessageType.Warning);
                    updateMessage("getbump", "Finding map Part - Unsuccessful", true);
                    _isExecuting = false;
                    _result = CommandResult.Failed;
                    if (_reportStartAndCompletion)
                    {
                        reportCommandCompletion(_result);
                    }
                    if (_useWaitCursor == true)
                    {
                        System.Windows.Forms.Application.UseWaitCursor = false;
                    }
                    fireExecutionFinished();
                    return;
                }

                // Modifies the SPAI Map Part, so this is needed to be executed after I find / reference the SPAI Map Part
                if (_finalResult == CommandResult.Failed)
                {
                    reportMessage("Ending execution for Map Part Finished.  SPSynchronizer is null or has has a fatal error", ReporterMessageType.Error);
                }
                else if (_finalResult == CommandResult.Cancelled)
                {
                    reportDetailsMsg("Item retriever was cancelled.  Ending execution of Finished with status of cancelled.");
                }
                else
                {
                    // Only on success: the 'No Matches' topic is removed first, and
                    // finishExecution adds it back when the content search found nothing and the
                    // map part has no SharePoint topics.
                    reportMessage("Removing the 'No Matches' entry.");
                    MMUtils.RemoveNoMatchesTopic(_spaiMapPart);
                    reportDetailsMsg("Ending Finished with status of Successful.");
                }

                // endExecution does its work only while _isExecuting is true, so the wrap-up
                // happens once per run even if it is called again.
                endExecution(_finalResult);
            }
            catch (Exception ex)
            {
                handleError(TelmeTro.ErrMsg_UpdatingTopicsFromSP + "  " + ex.Message, null);
            }
        }
        #endregion

        /// <summary>
        /// Called once from endExecution. On a successful run where the content search found no
        /// items, checkForNoMatches may add the 'No Matches' topic; every outcome then goes through
        /// wrapUpTopic.
        /// </summary>
        protected override void finishExecution(CommandResult result)
        {
            reportDetailsMsg("In finishExecution");
            if (result == CommandResult.Successful)
            {
                reportMessage("Checking for No Matches");
                if (_refreshContext.ContentSearchFoundItems == false)
                {
                    checkForNoMatches();
                }
            }

            reportMessage("Calling wrap up topic");

            wrapUpTopic();
        }
        /// <summary>
        /// Does not call the base version: the wrap-up goes through this class's finishExecution,
        /// and the _isExecuting guard makes a second call do nothing. Exceptions are shown to the
        /// user rather than passed on.
        /// </summary>
        protected override void endExecution(CommandResult result)
        {
            try
            {
                if (_isExecuting == true)
                {
                    _isExecuting = false;
                    _result = result;

                    if (_result == CommandResult.Cancelled)
                    {
                        _cancelled = true;
                    }
                    else
                    {
                        _cancelled = false;
                    }

                    finishExecution(_result);
                }
            }
            catch (Exception exp)
            {
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_RefreshingMapPartGeneral + exp.Message);
            }
        }

        #region "IDisposable Support"
        /// <summary>
        /// Runs the base cleanup, then releases the map part reference and stops and disposes any
        /// pending retry timer, so a disposed finisher gets no further ticks.
        /// </summary>
        protected override void dispose()
        {
            base.dispose();
            disposeSpaiMapPart();
            cleanupTimer();
        }
        #endregion


        /// <summary>
        /// Input should only be SPFolderSynchronizer and SPMapItemsSynchronizer as these are the only SPSynchronizers that interact
        /// directly with SharePoint.  SPLinkedTopicsSynchronizers do not as they are started with a SPItem already.
        /// </summary>
        /// <param name="spSync"></param>
        /// <returns></returns>
        private CommandResult getResult(SPSynchronizer spSync)
        {
            // Checks in order: a null synchronizer or a fatal error gives Failed, then a cancelled
            // one gives Cancelled, else Successful. A synchronizer that is both fatally failed and
            // cancelled counts as Failed.
            CommandResult retVal = CommandResult.Failed;

            if (spSync == null || spSync.FatalError == true)
            {
                retVal = CommandResult.Failed;
            }
            else if (spSync.Cancelled == true)
            {
                retVal = CommandResult.Cancelled;
            }
            else
            {
                retVal = CommandResult.Successful;
            }

            return retVal;
        }
        /// <summary>
        /// Nulling the field after release keeps later steps from touching the released reference;
        /// wrapUpTopic copies the Guid before this can happen.
        /// </summary>
        private void disposeSpaiMapPart()
        {
            ComUtilities.Release(_spaiMapPart);
            _spaiMapPart = null;
        }

        /// <summary>
        /// Errors here are logged and swallowed, so failing to add the placeholder never stops the
        /// wrap-up.
        /// </summary>
        private void checkForNoMatches()
        {
            try
            {
                // the AddNoMatchesTopic already checks for HasSPTopics but I figured it'd be better to not allow the exception
                if (MMUtils.HasSPTopics(_spaiMapPart) == false)
                {
                    MMUtils.AddNoMatchesTopic(_spaiMapPart);
                }
            }
            catch (Exception exp)
            {
                Logging.LogException(exp, "Error checking for / adding the 'No Matches' topic");
            }

        }


        /// <summary>
        /// Entered from finishExecution and from each timer tick. The Guid is copied to a local
        /// first because setFinalTopicProperties releases and nulls _spaiMapPart, yet the finally
        /// block still needs the Guid to re-enable events. Topic events for the map part stay
        /// disabled only for the span of this call, including an early return to wait for a dialog.
        /// </summary>
        private void wrapUpTopic()
        {
            string spaiMapPartGuid = _spaiMapPart.Guid;
            MMAppContext.Instance.EventHandlers.DisableTopicEvents(spaiMapPartGuid);
            try
            {
                if (_result == CommandResult.Cancelled)
                {
                    _cancelled = true;
                }
                else
                {
                    _cancelled = false;
                }

                reportDetailsMsg("_cancelled is " + _cancelled.ToString());

                // Stopping the timer before the work keeps it from ticking again while this call
                // runs; if a dialog is still open, it is started again below.
                if (_wrapUpTimer != null)
                {
                    reportMessage("Stopping wrapUpTimer.");
                    _wrapUpTimer.Stop();
                }

                // An invalid topic skips the property updates, but the command still completes and
                // fires ExecutionFinished.
                if (_spaiMapPart.IsValid == false)
                {
                    reportMessage("The SPAI Map Part Topic is invalid.  It may have been deleted during the refresh.");
                }
                else
                {
                    reportMessage("Disabling topic events for " + spaiMapPartGuid);
                    reportDetailsMsg("Checking to see if a dialog is open.");

                    // While a dialog is open, completion reporting, error-log saving and
                    // ExecutionFinished are postponed until a later tick no longer finds one open.
                    if (isMMDialogOpen())
                    {
                        reportMessage("Dialog is open.  Starting wrapUpTimer", ReporterMessageType.Warning);
                        startWrapUpTimer();
                        return;
                    }
                    else
                    {
                        reportMessage("Setting final topic properties");
                        setFinalTopicProperties();
                    }
                }

                cleanupTimer();

                if (_reportStartAndCompletion)
                {
                    reportCommandCompletion(_result);
                }

                // The XML error log is saved only when at least one error was collected.
                if (this._errors != null)
                {
                    if (this._errors.Count > 0)
                    {
                        MMUtils.SaveXMLErrorLog();
                    }
                }

                if (_useWaitCursor == true)
                {
                    System.Windows.Forms.Application.UseWaitCursor = false;
                }

                fireExecutionFinished();

            }
            catch (Exception ex)
            {
                // The exception is shown to the user and the timer removed, so no retry follows;
                // steps after the failing one, which may include fireExecutionFinished, are
                // skipped.
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_RefreshingMapPartGeneral + "  " + ex.Message);
                cleanupTimer();
                return;
            }
            finally
            {
                MMAppContext.Instance.EventHandlers.EnableTopicEvents(spaiMapPartGuid);
            }
        }


        /// <summary>
        /// Cancelled takes precedence over errors, so a cancelled run that has errors still shows
        /// Cancel. Otherwise, any collected error gives Error plus a summary of the first error as
        /// the topic's error details, and no errors give Normal.
        /// </summary>
        private void setFinalTopicVariation()
        {
            if (_cancelled == true)
            {
                TopicVariation.SetVariation(_spaiMapPart, MMUtils.SPMapPartVariation.Cancel, false);
            }
            else
            {
                if (_errors != null && _errors.Count > 0)
                {
                    TopicVariation.SetVariation(_spaiMapPart, MMUtils.SPMapPartVariation.Error, false);
                    string errText = createSPAISyncErrSummary();
                    MMHelpers.MMTopic.SetErrorDetails(_spaiMapPart, errText);
                }
                else
                {
                    TopicVariation.SetVariation(_spaiMapPart, MMUtils.SPMapPartVariation.Normal, false);
                }
            }
        }

        /// <summary>
        /// Clears the first-refresh flag and stamps the local current time as the last refresh.
        /// </summary>
        private void setRefreshProperties()
        {
            MMHelpers.MMTopic.SetInFirstRefresh(_spaiMapPart, false);
            System.DateTime refreshDate = System.DateTime.Now;
            MMHelpers.MMTopic.SetLastRefreshed(_spaiMapPart, refreshDate);
        }

        /// <summary>
        /// Probes for a blocking dialog by writing the title's own text back to it. If the write
        /// throws, MMUtils.IsDialogOpenException decides whether that exception means a dialog is
        /// open; when nothing throws, the answer is false.
        /// </summary>
        private bool isMMDialogOpen()
        {
            bool retVal = false;
            try
            {
                _spaiMapPart.Title.Text = _spaiMapPart.Title.Text;
            }
            catch (Exception exp)
            {
                retVal = MMUtils.IsDialogOpenException(exp);
            }

            return retVal;
        }

        /// <summary>
        /// Writes the variation, then the refresh properties. An exception stops the remaining step
        /// and is shown to the user, with a message that depends on whether the map part's document
        /// is still editable. The map part reference is released in every case.
        /// </summary>
        private void setFinalTopicProperties()
        {
            try
            {
                reportDetailsMsg("Calling setFinalTopicVariation");
                setFinalTopicVariation();

                reportDetailsMsg("Calling setRefreshProperties");
                setRefreshProperties();

            }
            catch (Exception exp)
            {
                if (_spaiMapPart.Document.IsEditable == false)
                {
                    reportMessage("Error encounter in 'setFinalTopicProperties'.  The map part doc is not editable.  " + exp.Message, ReporterMessageType.Error);
                    // This is a common occurance if the user if viewing a read-only section.  A reference is removed and the user 
                    // is informed they are locked out
                    UIMessaging.ShowErrorMsg(Utils.StringFormat("Unable to finish the refresh of the {0} map part.  You no longer have access to the map.", Utils.GetAppName()));
                }
                else
                {
                    reportMessage("Error encounter in 'setFinalTopicProperties'.  " + exp.Message, ReporterMessageType.Error);
                    // This would an unexpected error.  It means the map is editboe, but we can't make a change to it.
                    UIMessaging.ShowErrorMsg(Utils.StringFormat("Unable to finish the refresh of the {0} map part. {1}", Utils.GetAppName(), exp.Message));
                }
            }
            finally
            {
                disposeSpaiMapPart();
            }
        }

        /// <summary>
        /// Summarizes only the first collected error. If building the summary throws, the general
        /// map part refresh message is used instead.
        /// </summary>
        private string createSPAISyncErrSummary()
        {
            string retVal = "";
            try
            {
                if (_errors != null && _errors.Count > 0)
                {
                    retVal = ErrorHandling.GetErrorSummary(_errors.Items[0]);
                }
            }
            catch (Exception exp)
            {
                Logging.LogException(exp, "error creating sync error summary");
                retVal = TelmeTro.ErrMsg_RefreshingMapPartGeneral;
            }
            return retVal;
        }

        private void cleanupTimer()
        {
            if (_wrapUpTimer != null)
            {
                _wrapUpTimer.Stop();
                _wrapUpTimer.Dispose();
                _wrapUpTimer = null;
            }
        }
        /// <summary>
        /// Reuses an existing timer, so repeated waits restart the same 1000 ms timer rather than
        /// adding more Tick handlers.
        /// </summary>
        private void startWrapUpTimer()
        {
            // Call this method if there is a dialog on the map.  Should only call this method after the 
            // MM Topic events are disabled.
            if (_wrapUpTimer == null)
            {
                _wrapUpTimer = new Timer();
                _wrapUpTimer.Tick += wrapUpTimer_Tick;
                _wrapUpTimer.Interval = 1000;
            }

            _wrapUpTimer.Start();
        }

        private void wrapUpTimer_Tick(object sender, EventArgs e)
        {
            wrapUpTopic();
        }
    }
}
