using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core;
using Elnerex.MmWordAddIn.Properties;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// The progress window for create map from Word command.
    /// </summary>
    public partial class ImportForm : Form
    {
        internal enum Status
        {
            /// <summary>
            /// This form is waitting to start.
            /// </summary>
            None = 0,

            /// <summary>
            /// Import is in progress.
            /// </summary>
            InProgress = 1,

            /// <summary>
            /// The import has completed.
            /// </summary>
            Completed = 2,

            /// <summary>
            /// The import has faulted.
            /// </summary>
            Faulted = 3,

            /// <summary>
            /// The import has been canceled.
            /// </summary>
            Canceled = 4,
        }

        /// <summary>
        /// The control for canceling the import.
        /// </summary>
        CancellationTokenSource m_cancellationSource;

        // The progress bar variables.
        Status m_progressStatus;
        /// <summary>
        /// Starts true and is only ever cleared, in CommitProgress. Nothing sets it back to true.
        /// </summary>
        bool m_isUndoable = true;

        /// <summary>
        /// ctor
        /// </summary>
        public ImportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The import command.
        /// </summary>
        internal CreateMapCommand ImportCommand { get; set; }

        /// <summary>
        /// Gets/Sets the feedback manager.
        /// </summary>
        internal IFeedbackManager FeedbackManager { get; set; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        internal ILogger Logger { get { return ImportCommand?.Logger; } }

        /// <summary>
        /// The form load function does the following:
        /// -Begin the import.
        /// </summary>
        /// <param name="e">Data associated with the event.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BeginImport();
            // Activating after the import starts brings the dialog to the front. InitProgressBar
            // activates again when the first step count arrives.
            Activate();
        }

        /// <summary>
        /// Detects when the cancel button is clicked and issues a cancellation request.
        /// </summary>
        /// <param name="sender">Object that received the cancel.</param>
        /// <param name="e">EventArgs associated with the cancel.</param>
        void OnCancelButtonClick(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel and it is also the form's AcceptButton and
            // CancelButton, so Enter and Escape land here too. The import stops only if the
            // command observes this token. After undo is lost the caption reads Stop, but the same
            // token is still canceled.
            m_cancellationSource.Cancel();
        }

        /// <summary>
        /// Handles the begining of progress action.
        /// </summary>
        /// <param name="stepCount">The maximum number steps.</param>
        void OnProgressStart(int stepCount)
        {
            InitProgressBar(stepCount);
        }

        /// <summary>
        /// Handles the progress action.  This is called once for each major step.
        /// </summary>
        /// <param name="step">The current step number.</param>
        /// <param name="stepMessage">The new step message.</param>
        void OnProgress(int step, string stepMessage)
        {
            UpdateProgressBar(step, stepMessage);
        }

        /// <summary>
        /// Handles the end of progress action.
        /// </summary>
        void OnProgressEnd()
        {
            FinishProgressBar();
        }

        /// <summary>
        /// Handles if the map can be undone.
        /// </summary>
        void OnCommit()
        {
            CommitProgress();
        }

        #region Begin Import
        /// <summary>
        /// Start the import by creating the cancellation source and the import task.
        /// </summary>
        private void BeginImport()
        {
            try
            {
                // The start event is sent before anything else. EndImport sends the matching
                // outcome event once the task finishes.
                FeedbackManager?.SendEvent(
                    FeedbackCategories.Host,
                    FeedbackActions.ImportStart,
                    "Word",
                    0);

                // The source must exist before the task starts, because RunImport and the cancel
                // button both read it.
                m_cancellationSource = new CancellationTokenSource();
                m_progressStatus = Status.InProgress;

                // Create a ui culture to be used by the worker task.  This will allow that task to
                // use the current ui culture.
                CultureInfo mainThreadUICulture = Thread.CurrentThread.CurrentUICulture;

                // Fire off the worker thread.
                Task.Run(() => RunImport(mainThreadUICulture), m_cancellationSource.Token).ContinueWith(t => EndImport(t), TaskContinuationOptions.ExecuteSynchronously);
            }
            catch(OperationCanceledException)
            {
                m_progressStatus = Status.Canceled;
            }
            catch(Exception)
            {
                m_progressStatus = Status.Faulted;
            }
        }

        /// <summary>
        /// Ends the import by closing this form.
        /// </summary>
        /// <param name="task">The task associated with import task.</param>
        private void EndImport(Task<bool> task)
        {
            // Faulted is checked before Canceled. A task that ran to the end counts as Completed
            // even when the command returned false.
            m_progressStatus = task.IsFaulted ? Status.Faulted : task.IsCanceled ? Status.Canceled : Status.Completed;

            // Close this progress form.
            Action closeAction = () => { Close(); };
            // EndImport can run on a worker thread, because the continuation runs synchronously on
            // whichever thread finished the import task.
            if(InvokeRequired)
            {
                // Invoke blocks until the form has closed, so the outcome event below is always
                // sent after the form has closed.
                Invoke(closeAction);
            }
            else
            {
                closeAction();
            }

            // Only a faulted import reports ImportAborted. A canceled one is reported as
            // ImportCompleted.
            FeedbackActions status = m_progressStatus == Status.Canceled || m_progressStatus == Status.Completed
                ? FeedbackActions.ImportCompleted
                : FeedbackActions.ImportAborted;

            FeedbackManager?.SendEvent(
                FeedbackCategories.Host,
                status,
                "Word",
                0);
        }

        /// <summary>
        /// The worker thread created by delegate created by the UI control.
        /// </summary>
        /// <param name="uiCulture">The ui culture of the current thead.</param>
        private async Task<bool> RunImport(CultureInfo uiCulture)
        {
            bool result = false;
            try
            {
                // Apply the UI Culture to the worker thread.
                Thread.CurrentThread.CurrentUICulture = uiCulture;

                // Listeners are attached before ExecuteAsync so no early event is missed. They are
                // removed in the finally block so the command keeps no reference to this form
                // after success, failure or cancellation.
                try
                {
                    // Add the import listeners.
                    ImportCommand.ProgressStart += OnProgressStart;
                    // These handlers are called on whatever thread the command raises them from,
                    // which is why each one marshals to the UI thread.
                    ImportCommand.Progress += OnProgress;
                    ImportCommand.ProgressEnd += OnProgressEnd;
                    ImportCommand.Commit += OnCommit;

                    // Do the import using the command import logic.
                    result = await ImportCommand.ExecuteAsync(m_cancellationSource.Token);
                }
                finally
                {
                    // Remove the import listeners.
                    ImportCommand.ProgressStart -= OnProgressStart;
                    ImportCommand.Progress -= OnProgress;
                    ImportCommand.ProgressEnd -= OnProgressEnd;
                    ImportCommand.Commit -= OnCommit;
                }
            }
            catch(OperationCanceledException)
            {
                // Cancellation is rethrown without logging, so the task ends Canceled rather than
                // Faulted.
                throw;
            }
            catch(Exception ex)
            {
                // The exception is logged here and then rethrown, so the task faults and EndImport
                // reports ImportAborted.
                Logger?.LogException(ex, null);
                throw;
            }
            return result;
        }
        #endregion

        #region Progress Bar methods for progress callbacks
        /// <summary>
        /// Load the progress bar for the added work.
        /// </summary>
        /// <param name="stepsCount">The added work.</param>
        private void InitProgressBar(int stepsCount)
        {
            // Create a delegate to make sure the UI thread does the actual change to the controls.
            // This is necessary if this operation runs in a different thread from the UI thread.

            // The function the UI will do when the delegate is called.
            Action<int> initAction = (count) =>
            {
                // We need to make sure the progress window is in focus when we start this import.  This is usually not
                // a problem with one click import but in the case of double click import the root node may come before the
                // progress window is shown.  This ensures that the root node is on top of all other windows.
                Activate();

                m_progressBar.Minimum = 0;
                // Later step values must stay within 0..count. For example, with count 5, a step
                // of 6 makes ProgressBar throw on the UI thread, and Invoke rethrows it on the
                // worker.
                m_progressBar.Maximum = count;
                m_progressBar.Step = 1;
            };

            // Invoke waits for the UI update, so the worker never runs ahead of the displayed
            // progress.
            if(InvokeRequired)
            {
                // Run the delegate on the UI thread and wait for it to finish.
                Invoke(initAction, stepsCount);
            }
            else
            {
                initAction(stepsCount);
            }
        }

        private void UpdateProgressBar(int step, string stepMessage)
        {
            // Create a delegate to make sure the UI thread does the actual change to the controls.
            // This is necessary if this operation runs in a different thread from the UI thread.

            // The function the UI will do when the delegate is called.
            Action setProgressAction = () =>
            {
                // Value must lie between Minimum and Maximum, or ProgressBar throws
                // ArgumentOutOfRangeException.
                m_progressBar.Value = step;
                m_messageLabel.Text = stepMessage;
            };

            if(InvokeRequired)
            {
                // Run the delegate on the UI thread and wait for it to finish.
                Invoke(setProgressAction);
            }
            else
            {
                setProgressAction();
            }
        }

        private void FinishProgressBar()
        {
            // Create a delegate to make sure the UI thread does the actual change to the controls.
            // This is necessary if this operation runs in a different thread from the UI thread.

            // The function the UI will do when the delegate is called.
            Action setProgressAction = () =>
            {
                // When the command is complete we force the progress bar to go to the maximum. 
                // This helps cover any errors in the math of progress bar.
                m_progressBar.Value = m_progressBar.Maximum;
            };

            if(InvokeRequired)
            {
                // Run the delegate on the UI thread and wait for it to finish.
                Invoke(setProgressAction);
            }
            else
            {
                setProgressAction();
            }
        }

        /// <summary>
        /// Commit the map... this means do not allow the map to be undone.
        /// </summary>
        private void CommitProgress()
        {
            // The flag can only go from true to false. Once the rollback limit is reached, later
            // commits leave it false even if the command's flag changes.
            bool isUndoable = m_isUndoable && !ImportCommand.IsRollbackDeltaLimitReached;

            // If any changes were made then commit the changes so
            // that the suer cannot cancel and restore the app.
            if(isUndoable != m_isUndoable)
            {
                // This branch runs at most once, so the caption is switched only once.
                m_isUndoable = isUndoable;

                // Create a delegate to make sure the UI thread does the actual change to the controls.
                // This is necessary if this operation runs in a different thread from the UI thread.
                Action commitAction = () =>
                {
                    UpdateResources();
                };

                if(InvokeRequired)
                {
                    // Run the delegate on the UI thread and wait for it to finish.
                    Invoke(commitAction);
                }
                else
                {
                    commitAction();
                }
            }
        }

        /// <summary>
        /// Update the resource strings on this form.
        /// </summary>
        private void UpdateResources()
        {
            // Only the caption changes. The click still cancels the same token.
            m_cancelButton.Text = m_isUndoable
                ? Resources.CancelButton_Title
                : Resources.StopButton_Title;
        }
        #endregion
    }
}
