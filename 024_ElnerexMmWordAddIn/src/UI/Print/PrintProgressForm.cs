/*
 * Shows the progress of a print run that an IPrintExecutor performs in the background. OnLoad
 * starts the run on a thread-pool task, and callers report progress through OnProgressStart,
 * OnProgress and OnProgressEnd, which update the bar and the label. Those updates use Invoke when
 * needed, so they can arrive from any thread. A faulted task also ends in FinishExportProgress,
 * with the base exception's message. Cancel asks the executor to stop and closes the dialog.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn.UI.Print
    {
    internal partial class PrintProgressForm : Form
        {
        #region Private data

        /// <summary>
        /// Last status applied by UpdateExportStatus; it is written on the UI thread.
        /// </summary>
        private ExportStatus m_exportStatus;
        private IPrintExecutor m_printExecutor;

        #endregion

        #region Public methods

        /// <summary>
        /// PrintSettings must be assigned before the form loads, because OnLoad passes it to the
        /// executor.
        /// </summary>
        public PrintProgressForm(IPrintExecutor mapPrinter)
            {
            InitializeComponent();
            m_printExecutor = mapPrinter;
            }

        #endregion

        #region Properties

        internal ILogger Logger { get; set; }

        internal PrintSettings PrintSettings { get; set; }

        /// <summary>
        /// Holds the count given to OnProgressStart; before that call it is the progress bar's
        /// default maximum.
        /// </summary>
        public Int32 StepsCount
            {
            get
                {
                return m_progressBar.Maximum;
                }
            }

        #endregion

        #region Protected override methods

        /// <summary>
        /// Task.Run with an async delegate unwraps the inner task, so the continuation also sees
        /// faults raised inside RunPrintAsync. It runs only on a fault, on a pool thread. A
        /// successful run is reported through OnProgressEnd instead.
        /// </summary>
        protected override void OnLoad(EventArgs e)
            {
            Task.Run(() =>
            {
                return m_printExecutor.RunPrintAsync(Thread.CurrentThread.CurrentCulture, PrintSettings);
            }).ContinueWith(t => FinishExportProgress(false, t.Exception.GetBaseException().Message),
                TaskContinuationOptions.OnlyOnFaulted);
            base.OnLoad(e);
            }
        #endregion

        #region

        /// <summary>
        /// Call this before OnProgress: setting the bar's Value outside 0..stepCount throws. For
        /// example, after a stepCount of 5, a step of 6 fails.
        /// </summary>
        public void OnProgressStart(Int32 stepCount)
            {
            InitExportProgress(stepCount);
            }

        public void OnProgress(Int32 step, String stepMessage)
            {
            UpdateExportProgress(step, stepMessage);
            }

        public void OnProgressEnd(Boolean res, String message)
            {
            FinishExportProgress(res, message);
            }

        #endregion

        #region Event handlers

        /// <summary>
        /// The executor is told to cancel before the dialog closes with a Cancel result.
        /// </summary>
        private void OnCancel(Object sender, EventArgs e)
            {
            m_printExecutor.CancelPrint();
            DialogResult = DialogResult.Cancel;
            Close();
            }
        #endregion

        #region Private methods

        private void InitExportProgress(Int32 stepsCount)
            {
            this.UpdateExportStatus(ExportStatus.InProgress);

            Action<Int32> initAction = (count) =>
            {
                this.m_progressBar.Minimum = 0;
                this.m_progressBar.Maximum = count;
                this.m_progressBar.Step = 1;
            };

            if (InvokeRequired)
                {
                Invoke(initAction, stepsCount);
                }
            else
                {
                initAction(stepsCount);
                }
            }

        private void UpdateExportProgress(Int32 step, String stepMessage)
            {
            // The lambda sets the captured step rather than its argument; both hold the same
            // value.
            Action<Int32> stepAction = (st) =>
            {
                m_progressBar.Value = step;
            };

            if (InvokeRequired)
                {
                Invoke(stepAction, step);
                }
            else
                {
                stepAction(step);
                }

            // An empty message falls back to the generic in-progress text.
            this.UpdateExportStatus(ExportStatus.InProgress, stepMessage);
            }

        private void FinishExportProgress(Boolean res, String message)
            {
            Action finAction = () =>
            {
                // The bar is filled on both success and failure.
                this.m_progressBar.Value = this.m_progressBar.Maximum;
            };

            if (InvokeRequired)
                {
                Invoke(finAction);
                }
            else
                {
                finAction();
                }

            this.UpdateExportStatus(res ? ExportStatus.Completed : ExportStatus.Failed, message);
            }

        /// <summary>
        /// An empty message picks a resource text, e.g. Failed with null shows
        /// ExportStatus_Faulted. Canceled always ignores the message. NotStarted leaves the label
        /// empty.
        /// </summary>
        private void UpdateExportStatus(ExportStatus status, String message = null)
            {
            String statusText = String.Empty;

            switch (status)
                {
                case ExportStatus.InProgress:
                    statusText = String.IsNullOrEmpty(message)
                        ? Resources.ExportStatus_InProgress
                        : message;

                    break;
                case ExportStatus.Completed:
                    statusText = String.IsNullOrEmpty(message)
                        ? Resources.ExportStatus_Completed
                        : message;
                    break;
                case ExportStatus.Failed:
                    statusText = String.IsNullOrEmpty(message)
                        ? Resources.ExportStatus_Faulted
                        : message;
                    break;
                case ExportStatus.Canceled:
                    statusText = Resources.ExportStatus_Canceled;
                    break;
                }

            Action<String, ExportStatus> statusAction = (progressText, exportStatus) =>
            {
                this.m_progressLabel.Text = progressText;
                this.m_exportStatus = status;
            };

            // Invoke is synchronous, so a background caller waits until the label has changed.
            if (InvokeRequired)
                {
                Invoke(statusAction, statusText, status);
                }
            else
                {
                statusAction(statusText, status);
                }
            }
        #endregion

        private enum ExportStatus
        {
            NotStarted,
            InProgress,
            Completed,
            Failed,
            Canceled
        }
    }
}
