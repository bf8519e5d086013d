/*
 * Runs a grid import command on a worker task while this modal form shows its progress, and closes
 * the form when the task ends. OnLoad calls BeginImport, which sends a start feedback event,
 * creates the cancellation source and starts RunImport; RunImport subscribes to the command's
 * progress and commit events and marshals each one to the UI thread. EndImport then records the
 * final status, sends a finish or cancel feedback event and closes the form. The Cancel button
 * only signals the token, and closing is refused while the status is InProgress, so the form
 * closes through EndImport. Command must be set before the form loads.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Core.Commands;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class ProgressForm : Form
    {
        /// <summary>
        /// Selects the window title shown by UpdateResources.
        /// </summary>
        internal enum OperationType
        {
            Import,
            ReImport
        }

        /// <summary>
        /// Lifecycle of one run: None until BeginImport, InProgress while the task runs, then one
        /// of the three final states set by EndImport.
        /// </summary>
        internal enum Status
        {
            None,
            InProgress,
            Completed,
            Faulted,
            Canceled
        }

        #region Construction

        /// <summary>
        /// Constructs an instance of the <see cref="ProgressForm"/> class.
        /// </summary>
        public ProgressForm()
            : base()
        {
            this.InitializeComponent();
            this.UpdateResources();
        }

        #endregion

        #region Properties

        internal GridImportCommand Command { get; set; }

        internal ImportFormat Format { get; set; }

        internal IMapReader Map { get; set; }

        internal IFeedbackManager FeedbackManager { get; set; }

        /// <summary>
        /// Null when no command is assigned, so logging is then skipped.
        /// </summary>
        internal ILogger Logger
        {
            get
            {
                return this.Command?.Logger;
            }
        }

        internal OperationType Operation
        {
            get
            {
                return this.m_operationType;
            }
            // Setting the operation refreshes the title at once, even after the form is
            // constructed.
            set
            {
                this.m_operationType = value;
                this.UpdateResources();
            }
        }

        #endregion

        #region Form Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.BeginImport();
            this.Activate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // The Cancel button carries DialogResult.Cancel, so pressing it can start a close;
            // refusing it while InProgress keeps the form open until EndImport closes it after the
            // task stops.
            if (e.CloseReason == CloseReason.UserClosing ||
                e.CloseReason == CloseReason.None)
            {
                e.Cancel = m_progressStatus == Status.InProgress;   // cancel closing if the progress is in progress
            }
        }

        #endregion

        private void OnCancelButton(object sender, EventArgs e)
        {
            // Disabled so repeated clicks do nothing more; the form itself stays open until the
            // running command observes the token.
            m_cancelButton.Enabled = false;
            m_cancellationSource?.Cancel();
        }

        private void OnProgressStart(int stepCount)
        {
            this.InitProgressBar(stepCount);
        }

        private void OnProgress(int step, string stepMessage)
        {
            this.UpdateProgressBar(step, stepMessage);
        }

        private void OnProgressEnd()
        {
            this.FinishProgressBar();
        }

        private void OnCommit()
        {
            this.CommitProgress();
        }

        private void UpdateResources()
        {
            switch (m_operationType)
            {
                case OperationType.Import:
                    this.Text = Resources.ImportProgress_Title;
                    break;
                case OperationType.ReImport:
                    this.Text = Resources.ReImportProgress_Title;
                    break;
            }

            m_cancelButton.Text = Resources.CancelButton_Title;
        }

        private void BeginImport()
        {
            this.FeedbackManager?.SendEvent(
                Map,
                FeedbackCategories.Task,
                FeedbackActions.Start,
                DataUtils.GetFeedbackLabel(this.Format));

            // A new source per run; RunImport passes its token to the command and OnCancelButton
            // cancels it.
            m_cancellationSource = new CancellationTokenSource();
            m_progressStatus = Status.InProgress;

            // Captured on the UI thread so RunImport can apply the same UI culture on the worker
            // thread for localized messages.
            var uiCulture = Thread.CurrentThread.CurrentUICulture;

            // Task.Run unwraps the async RunImport into a Task<bool>, and ExecuteSynchronously
            // runs EndImport on the thread that finishes that task, which is why EndImport closes
            // the form through Invoke.
            Task
                .Run(() => this.RunImport(uiCulture), m_cancellationSource.Token)
                .ContinueWith(t => this.EndImport(t), TaskContinuationOptions.ExecuteSynchronously);
        }

        private void EndImport(Task<bool> task)
        {
            // Faulted is checked first; for example, a command that throws
            // OperationCanceledException yields Canceled and sends the Cancel feedback, while a
            // normal return yields Completed and Finish.
            m_progressStatus = task.IsFaulted
                ? Status.Faulted
                : task.IsCanceled
                    ? Status.Canceled
                    : Status.Completed;

            var operation = m_progressStatus == Status.Canceled || m_progressStatus == Status.Faulted
                ? FeedbackActions.Cancel
                : FeedbackActions.Finish;

            var label = DataUtils.GetFeedbackLabel(this.Format);

            this.FeedbackManager?.SendEvent(
                Map,
                FeedbackCategories.Task,
                operation,
                label);

            // The status is already final here, so OnFormClosing no longer cancels this close.
            Action closing = () => this.Close();
            if (this.InvokeRequired)
            {
                this.Invoke(closing);
            }
            else
            {
                closing();
            }
        }

        private async Task<bool> RunImport(CultureInfo uiCulture)
        {
            bool hasChanges = false;

            try
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;

                try
                {
                    // Handlers are attached only for this run and detached in finally, so a
                    // command reused later does not call back into a closed form.
                    this.Command.ProgressStart += this.OnProgressStart;
                    this.Command.Progress += this.OnProgress;
                    this.Command.ProgressEnd += this.OnProgressEnd;
                    this.Command.Commit += this.OnCommit;

                    hasChanges = await this.Command.ExecuteAsync(m_cancellationSource.Token);
                }
                finally
                {
                    this.Command.ProgressStart -= this.OnProgressStart;
                    this.Command.Progress -= this.OnProgress;
                    this.Command.ProgressEnd -= this.OnProgressEnd;
                    this.Command.Commit -= this.OnCommit;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown without logging so the task ends Canceled rather than
                // Faulted.
                throw;
            }
            catch (Exception ex)
            {
                this.Logger?.LogException(ex);
                throw;
            }

            return hasChanges;
        }

        private void InitProgressBar(int stepsCount)
        {
            // Step count sets the range; with stepCount 5, step 3 shows three fifths filled.
            // ProgressBar.Value throws when a step falls outside 0 to Maximum.
            Action<int> initProgressBar = (int count) =>
            {
                this.Activate();

                m_progressBar.Minimum = 0;
                m_progressBar.Maximum = count;
                m_progressBar.Step = 1;
            };

            if (this.InvokeRequired)
            {
                this.Invoke(initProgressBar, stepsCount);
                return;
            }

            initProgressBar(stepsCount);
        }

        private void UpdateProgressBar(int step, string stepMessage)
        {
            // The captured step is assigned; the message is not displayed.
            Action<int> stepProgressBar = (int st) =>
            {
                m_progressBar.Value = step;
            };

            if (this.InvokeRequired)
            {
                this.Invoke(stepProgressBar, step);
                return;
            }

            stepProgressBar(step);
        }

        private void FinishProgressBar()
        {
            Action finishProgressBar = () =>
            {
                // Fills the bar even if the command reported fewer steps than announced.
                m_progressBar.Value = m_progressBar.Maximum;
            };

            if (this.InvokeRequired)
            {
                this.Invoke(finishProgressBar);
                return;
            }

            finishProgressBar();
        }

        private void CommitProgress()
        {
            // m_isUndoable can only go from true to false, so the texts are refreshed once, when
            // the command first reports its rollback delta limit reached.
            var isUndoable = m_isUndoable && !this.Command.IsRollbackDeltaLimitReached;
            if (isUndoable != m_isUndoable)
            {
                m_isUndoable = isUndoable;
                Action commitProgress = () =>
                {
                    this.UpdateResources();
                };

                if (this.InvokeRequired)
                {
                    this.Invoke(commitProgress);
                    return;
                }

                commitProgress();
            }
        }

        private bool m_isUndoable = true;

        private CancellationTokenSource m_cancellationSource;
        private OperationType m_operationType;
        private Status m_progressStatus;
    }
}
