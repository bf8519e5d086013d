using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using TelmeTro.UI_Components;
using DraraVan.Connectors;
using DraraVan.Utilities;

namespace TelmeTro.Utilities
{
    /// <summary>
    /// Base class for all background workers.  This handles properly canceling a background worker as well
    /// as handling errors.
    /// </summary>
    public class SPAIBackGroundWorker : IDisposable
    {
        #region Propeties and Data member ariables
        private BackgroundWorker m_bw;  
        protected bool _successful = true;      // Worker completed successfully
        protected string _errorDetails = "";    // Description of error
        protected string _logOperationDescription = ""; // Describes worker operation for logging 
        protected string _errorMessage = "";
        protected bool _runInBackground = true;
        protected bool _showErrorMessage = true;
        private AutoResetEvent m_completedEvent = new AutoResetEvent(false);

        #region BackGroundWorker Declaration
        private BackgroundWorker SpaiBackgroundWorker
        {
            get
            {
                if (m_bw==null)
                {
                    InitializeBackroundWorker();
                }
                return (m_bw);
            }
        }

        private void InitializeBackroundWorker()
        {
            #region bgWorker
            this.m_bw = new BackgroundWorker();
            this.m_bw.WorkerSupportsCancellation = true;
            this.m_bw.DoWork += new DoWorkEventHandler(__bgWorker_DoWork);
            this.m_bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(__bgWorker_RunWorkerCompleted);
            #endregion
        }

        #endregion
        #region Events
        // Notify caller that background worker is finished
        public event workerFinishedHandler Finished;
        public delegate void workerFinishedHandler(object sender, bool successful);
        #endregion

        /// <summary>
        /// Does this background worker job allow being cancelled or is it ALWAYS started when a request
        /// is made to start the job.
        /// </summary>
        protected bool IsBackgroundWorkCanBeCancelled { get; set; }

        #endregion

        #region Constructor
        public SPAIBackGroundWorker()
        {
            // Default message that subclasses may replace before an error occurs.
            _errorMessage = TelmeTro.ErrMsg_Initialization;

        }
        #endregion

        #region public methods

        /// <summary>
        /// Determine if this background job will run in a background thread, or the UI thread
        /// </summary>
        public bool DoWorkInBackground
        {
            get
            {
                return (_runInBackground);
            }
            set
            {
                _runInBackground = value;
            }
        }

        /// <summary>
        /// Start a new worker thread
        /// </summary>
        /// <returns></returns>
        public bool StartWork()
        {
            // When false, the job runs synchronously on the calling thread, and Finished is raised
            // before StartWork returns.
            if (_runInBackground)
            {

                // Start the background worker if its not already busy.
                if (!SpaiBackgroundWorker.IsBusy || IsBackgroundWorkCanBeCancelled)
                {
                    // Cancel any pending work
                    CancelWork();
                    _successful = true;

                    // The worker instance itself is passed as the argument, so doWork can read it
                    // from e.Argument.
                    SpaiBackgroundWorker.RunWorkerAsync(this);
                    return (true);
                }
                else
                {
                    // Ignore the request to start a new thread
                    return (false);
                }
            }
            else
            {
                _successful = true;
                doWorkNonBackGround();
                return (true);
            }
        }

        /// <summary>
        /// Cleanup after background worker
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Make sure we don;t have a stray thread run in the background
                CancelWork();
                SpaiBackgroundWorker.Dispose();
            }
            finally
            {
                // This runs even if Dispose throws, so the next access to SpaiBackgroundWorker
                // builds a new worker instead of using the disposed one.
                m_bw = null;
            }
        }

        /// <summary>
        /// Used to cancel work being done on background thread.
        /// </summary>
        public void CancelWork()
        {
            try
            {
                if (SpaiBackgroundWorker.IsBusy)
                {
                    SpaiBackgroundWorker.CancelAsync();
                    // Blocks the caller until the running doWork returns and sets the event.
                    // Cancellation only takes effect if doWork checks worker.CancellationPending,
                    // so this wait lasts as long as the current job does.
                    m_completedEvent?.WaitOne();
                    // The busy worker is detached and replaced rather than reused. This lets
                    // StartWork call RunWorkerAsync right away on a fresh, idle worker.
                    m_bw.DoWork -= new DoWorkEventHandler(__bgWorker_DoWork);
                    InitializeBackroundWorker();
                }
                else
                {
                    // An AutoResetEvent stays signalled after a completed run until a wait
                    // consumes it. Resetting it while idle stops a later WaitOne from returning
                    // before the new job has actually finished.
                    m_completedEvent?.Reset();
                }
            }
            catch { }
        }
        private void __bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;
                doWork(worker, e);
            }
            catch (Exception ex)
            {
                // In background mode this runs on the worker thread, so logging and the error
                // message are raised from that thread.
                handleError(ex);
            }
            finally
            {
                // The event is set once doWork ends, whether it returns normally or throws.
                m_completedEvent.Set();
            }
        }

        private void __bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;
                // A replaced worker still raises this event once when it ends. Its handler is
                // removed here, but finished and Finished still run for that completion.
                if (worker != null&& m_bw != worker)
                {
                    // Prevent stray running threads from recieving notifications
                    worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(__bgWorker_RunWorkerCompleted);
                }
                // Test to see if the background worker was able to compelte successfully.
                finished();
                // BackgroundWorker raises RunWorkerCompleted on the context that started it, so
                // when StartWork is called from the UI thread, listeners run there.
                fireFinished();
            }
            catch (Exception ex)
            {
                handleError(ex);
            }
        }

        /// <summary>
        /// Did Worker succeed?
        /// </summary>
        public bool Success
        {
            get
            {
                return (_successful);
            }
        } // Success

        /// <summary>
        /// If Success is False, this returns the details of the cause of the error
        /// </summary>
        public string ErrorDetails
        {
            get
            {
                return (_errorDetails);
            }
        } // ErrorDetails

        public bool ShowErrorMessage
        {
            get
            {
                return (_showErrorMessage);
            }
            set
            {
                _showErrorMessage = value;
            }
        } // ShowErrorMessage

        #endregion
        #region Non-Background methods
        private void doWorkNonBackGround()
        {
            try
            {
                // Inline mode calls doWork with no worker, so overrides must accept null arguments
                // here.
                doWork();
            }
            catch 
            {
                // Errors in inline mode bypass handleError. Nothing is logged or shown, and
                // ErrorDetails keeps its previous value.
                _successful = false;
            }
            fireFinished();
        }

        #endregion

        #region Virtual Functions
        protected virtual void doWork(BackgroundWorker worker = null, DoWorkEventArgs e=null)
        {
        }

        protected virtual void finished()
        {
        }

        /// <summary>
        /// Default error handling for child classes.  Normally a child will override this to add any
        /// cleanup processing needed after errors, but they should call this base class version, normally
        /// after their own special processing.  The bass class handles logging and displaying message to
        /// user.
        /// </summary>
        /// <param name="ex"></param>
        protected virtual void handleError(Exception ex)
        {
            // Failure is recorded first, so Success is false even if logging or showing the
            // message throws.
            _successful = false;

            Logging.LogException(ex, _logOperationDescription);

            if (_showErrorMessage)
            {
                // _errorMessage is a format string that receives the application name and then the
                // exception message.
                UIMessaging.ShowErrorMsg(Utils.StringFormat(_errorMessage, Utils.GetAppName(), ex.Message));
            }
            // Save exception message details
            _errorDetails = ex.Message;
            
        }

        #endregion

        #region Private methods
        private void fireFinished()
        {
            // Test to see if event has been registered
            if(Finished != null)
                Finished(this, _successful);
        }

        #endregion
    }

    /// <summary>
    /// Background worker used to create an instance of the Option pane.
    /// </summary>
    public class MMOptionPaneCreator : SPAIBackGroundWorker
    {
        private frmOptionPane _optionPaneControl;

        public MMOptionPaneCreator()
        {
            _logOperationDescription = "Creating option panel control";
            // A control belongs on the caller's (UI) thread, so the pane is created inline.
            _runInBackground = false;
        }

        #region public members
        public frmOptionPane OptionPaneControl
        {
            get
            {
                return (_optionPaneControl);
            }
        }

        #endregion

        #region Virtual function overrides
        protected override void doWork(BackgroundWorker worker = null, DoWorkEventArgs e=null)
        {
            // Create instance of the Option Pane.
            Logging.Log("Adding Option Pane.");
            // The control is created on whichever thread doWork runs on: the caller's, unless
            // DoWorkInBackground is set to true.
            _optionPaneControl = new frmOptionPane();


        }        
        #endregion
    }

    /// <summary>
    /// Enumerates all of the published SharePoint links, and makes sure each one's container is in the Site Connection list
    /// </summary>
    public class SPHiveWorker : SPAIBackGroundWorker
    {
        public SPHiveWorker()
        {
            _logOperationDescription = "Retrieving SP Connections from Hive";
        }
        // Perform work on background thread.
        protected override void doWork(BackgroundWorker worker = null, DoWorkEventArgs e = null)
        {
            checkForExistingSharePointLinks();
        }

        private void checkForExistingSharePointLinks()
        {
            string lastSiteUrl = "";
            try
            {
                foreach (string linkUrl in PublishedLinks.SharePointLinks)
                {
                    // Recorded before the URI is built, so the log names the link that failed.
                    lastSiteUrl = linkUrl;
                    Uri containerUri = General.BuildContainerUri(lastSiteUrl);
                    // AbsoluteUri is used as both the lookup key and the connection name. Links
                    // that share a container therefore add just one connection.
                    if (!SiteConnections.AppSiteConnections.Connections.ContainsSiteConnectionUrl(containerUri.AbsoluteUri))
                        SiteConnections.AppSiteConnections.Connections.AddSiteConnection(containerUri.AbsoluteUri, containerUri.AbsoluteUri, true);
                }
            }
            catch (Exception ex)
            {
                // The first failing link ends the whole loop, so later links are not processed.
                // Because the exception is handled here, handleError is not called and Success
                // stays unchanged.
                Logging.LogException(ex, "Error reading MOSS sites.  Last attempted site url = " + lastSiteUrl);
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_ReadingMOSSSites + "  " + ex.Message);
            }
        }

    }


    
}
