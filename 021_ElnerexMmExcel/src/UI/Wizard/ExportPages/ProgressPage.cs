using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Elnerex.UI.Controls.Wizard;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

using Elnerex.IO;
using Elnerex.IO.Grid;
using Elnerex.IO.Log;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Core.Commands;
using Elnerex.MmExcel.Properties;

using Elnerex.UI;


namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    public partial class ProgressPage
    : global::Elnerex.UI.Controls.Wizard.Page
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressPage()
        {
            // Controls must exist before InitializeResources runs, since resource texts are
            // applied to them.
            InitializeComponent();
            InitializeResources();
        }

        /// <summary>
        /// A flag that indicates if the page contributes to the navigation logic. The default is true.
        /// </summary>
        public override bool IsNavigable
        { get; }

        /// <summary>
        /// Provide reference to export settings.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings
        {
            get;
            set;
        }

        /// <summary>
        /// Extract the format reference from settings.
        /// </summary>
        internal ExportFormat Format
        {
            // Without settings the format falls back to Excel, so the feedback label and writer
            // format still resolve.
            get
            { return ((this.Settings != null) ? this.Settings.Format : ExportFormat.Excel); }
        }

        /// <summary>
        /// The method for page's data transfer.
        /// </summary>
        /// <param name="save">If <i>true</i>, save data; otherwise, copy saved data to page.</param>
        public override void UpdateData(Boolean save)
        {
            /// Pass base class.
            base.UpdateData(save);

            /// Put some content in the wizard.
            this.UpdateWizardControls(!save);

            // Entering the page (save is false) locks the wizard and starts a new export, so every
            // visit to this page runs a fresh export.
            if (save == false)
            {
                /// Run initial export task.
                this.BeginExport();
            }
        }

        /// <summary>
        /// Go back to export settings page and start over export.
        /// </summary>
        /// <param name="sender">Object, which call the method.</param>
        /// <param name="e">Event parameters.</param>
        protected void OnStartOverButton(Object sender, EventArgs e)
        {
            /// Assign the path to the export outcome.
            this.Settings.Path = String.Empty;

            /// A link to the first page table.
            Page firstPageFromTable = this.ParentWizard.FlatListPages.FirstOrDefault();

            /// If there was one selected, return it.
            if (firstPageFromTable != null)
            { this.ParentWizard.SwitchToPage(firstPageFromTable); }
        }

        /// <summary>
        /// Open expored folder on Shell event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        protected void OnOpenFolder(Object sender, EventArgs eArgs)
        {
            /// Open the folder, where the outcome is located.
            try
            {
                // With UseShellExecute the shell opens the directory itself. Any failure, such as
                // a path emptied by start over, is logged and ignored.
                Process.Start
                    (
                       new ProcessStartInfo
                        {
                            FileName = Path.GetDirectoryName(this.Settings.Path),
                            UseShellExecute = true,
                            Verb = "open"
                        }
                    );
            }
            catch (Exception ex)
            {
                // Shell failures only go to the log, and only when a logger is set. The page stays
                // usable.
                String message = "Shell open exception";
                this.Settings.Logger?.LogException(ex, message + " Non critical error, execution continues.");
            }
        }

        /// <summary>
        /// Open expored file on Shell event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        protected void OnOpenFile(Object sender, EventArgs eArgs)
        {
            /// Open the exported file.
            try
            {
                // Opens the file with its associated application through the shell, using the same
                // logged and ignored failure handling as the folder button.
                Process.Start
                    (
                       new ProcessStartInfo
                        {
                            FileName = this.Settings.Path,
                            UseShellExecute = true,
                            Verb = "open"
                        }
                    );
            }
            catch (Exception ex)
            {
                String message = "Shell open exception";
                this.Settings.Logger?.LogException(ex, message + " Non critical error, execution continues.");
            }
        }

        /// <summary>
        /// Cancel the process and close the wizard, or close the wizard.
        /// </summary>
        /// <param name="sender">Object, which call the method.</param>
        /// <param name="e">Event parameters.</param>
        protected void OnCancelCloseExport(Object sender, EventArgs e)
        {
            /// If the export is ended and CancellationTokenSource not exits
            if (this.m_cancellationSource == null)
            {
                ((this.ParentForm) as ExportWizard).CloseWizard(isSucceeded: this.Settings.IsSucceeded);
                // A null source means no export is running, because EndExport clears it. The
                // button then acts as Close instead of Cancel.
                return;
            }

            /// Disable cancellation.
            this.m_cancelCloseExportButton.Enabled = false;

            /// Trigger OperationCanceledException in RunExportAsync
            this.m_cancellationSource.Cancel();
        }

        /// <summary>
        /// Receives notifications about export process starting with initial data.
        /// </summary>
        /// <param name="stepCount">Count of steps in the export process.</param>
        protected void OnExportProgressStart(Int32 stepCount)
        { this.InitExportProgress(stepCount); }

        /// <summary>
        /// Receives notifications about export process progress.
        /// </summary>
        /// <param name="step">Index of completed step.</param>
        /// <param name="stepMessage">Additional export process information about current step.</param>
        protected void OnExportProgress(Int32 step, String stepMessage)
        { this.UpdateExportProgress(step, stepMessage); }

        /// <summary>
        /// Receives notifications about export process completion.
        /// </summary>
        protected void OnExportProgressEnd()
        { this.FinishExportProgress(); }

        /// <summary>
        /// Update texts.
        /// </summary>
        private void InitializeResources()
        {
        }



        /// <summary>
        /// Updates wizard to appropriate state.
        /// </summary>
        /// <param name="lockWizard">If <i>true</i>, lock wizard during export process.</param>
        private void UpdateWizardControls(Boolean lockWizard)
        {
            // Wizard pages, selector and footer buttons are usable exactly when the page is not
            // locked for an export.
            Boolean enableWizardUI = !lockWizard;

            ////////////////////////////////////////////////////////
            // Enable/disable wizards pages.
            this.ParentWizard.FlatListPages.ForEach
                (
                    p => { this.ParentWizard.EnablePage(p, enableWizardUI, false); }
                );

            // Relayout after the page enable states change, before footer drawing is suspended
            // below.
            ParentWizard.UpdateLayout();

            ////////////////////////////////////////////////////////
            // Enable/disable wizard footer panel.
            using (
                    new RAIIGuard
                    (
                        new System.Action(() =>
                        {
                            // Suspending drawing and layout here lets the button moves and column
                            // changes below relayout once, not once per change.
                            this.SuspendDrawing();
                            this.SuspendLayout();

                            this.m_buttonsPanel.SuspendLayout();
                            this.ParentWizard.SuspendLayout();
                            this.ParentWizard.Navigator.SuspendLayout();
                        }),

                        new System.Action(() =>
                        {
                            // Layout resumes from the inner panel outward, and the wizard resumes
                            // after this page has redrawn.
                            this.m_buttonsPanel.ResumeLayout();

                            this.ResumeLayout();
                            this.ResumeDrawing(redraw: true);

                            this.ParentWizard.Navigator.ResumeLayout();
                            this.ParentWizard.ResumeLayout();
                        })
                    )
                  )
                {
                    /// Enable/disable the page selector.
                    this.ParentWizard.Selector.Enabled = enableWizardUI;
                    // The page selector is hidden as well as disabled, so pages cannot be switched
                    // during an export.
                    this.ParentWizard.Selector.Visible = enableWizardUI;

                    /// Disable the wizard commit ("Finish") button.
                    this.ParentWizard.FinishButton.Visible = enableWizardUI;

                    /// Enable the wizard cancel ("Cancel") button.
                    this.ParentWizard.CancelButton.Visible = enableWizardUI;

                    /// Disable the wizard navigationaal ("Next, Back") buttons.
                    this.ParentWizard.SetNavigationButtonsVisible(enableWizardUI);

                    /// Remove prgress page controls.
                    if (lockWizard == true)
                    {
                        /// Move the page buttons into the wizard navigator.
                        this.m_cancelCloseExportButton.Parent.Controls.Remove(this.m_cancelCloseExportButton);
                        this.m_startOverButton.Parent.Controls.Remove(this.m_startOverButton);

                        // Margins are copied from the hidden wizard buttons, so the moved buttons
                        // line up where those buttons stood.
                        this.m_cancelCloseExportButton.Margin = this.ParentWizard.CancelButton.Margin;
                        this.m_startOverButton.Margin = this.ParentWizard.FinishButton.Margin;

                        // Adds two AutoSize columns for the moved buttons. The unlock branch
                        // removes exactly two, so every lock must be paired with one unlock or the
                        // column count drifts.
                        this.ParentWizard.Navigator.ColumnCount = (this.ParentWizard.Navigator.ColumnCount + 2);
                        this.ParentWizard.Navigator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
                        this.ParentWizard.Navigator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));

                        // Cells 5 and 6 fall in the two columns added above only when the
                        // navigator had five columns before. For example, 5 + 2 gives columns 0 to
                        // 6.
                        this.ParentWizard.Navigator.Controls.Add(this.m_startOverButton, 5, 0);
                        this.ParentWizard.Navigator.Controls.Add(this.m_cancelCloseExportButton, 6, 0);

                        /// Enable cancellation button
                        this.m_cancelCloseExportButton.Enabled = true;
                        // During the export this button cancels. UpdateExportStatus turns it into
                        // Close once a final status arrives.
                        this.m_cancelCloseExportButton.Visible = true;
                    }
                    else
                    {
                        /// Disable cancellation button
                        this.m_cancelCloseExportButton.Enabled = false;
                        this.m_cancelCloseExportButton.Visible = false;

                        // The buttons leave the navigator and are added back to the page's own
                        // buttons panel.
                        this.m_cancelCloseExportButton.Parent.Controls.Remove(this.m_cancelCloseExportButton);
                        this.m_startOverButton.Parent.Controls.Remove(this.m_startOverButton);

                        this.m_buttonsPanel.Controls.Add(this.m_startOverButton);
                        this.m_buttonsPanel.Controls.Add(this.m_cancelCloseExportButton);

                        // Undoes the lock branch. With fewer than two column styles, RemoveAt
                        // throws ArgumentOutOfRangeException, so this must follow a matching lock.
                        this.ParentWizard.Navigator.ColumnCount = (this.ParentWizard.Navigator.ColumnCount - 2);
                        this.ParentWizard.Navigator.ColumnStyles.RemoveAt(this.ParentWizard.Navigator.ColumnStyles.Count - 1);
                        this.ParentWizard.Navigator.ColumnStyles.RemoveAt(this.ParentWizard.Navigator.ColumnStyles.Count - 1);
                    }
                }
        }

        /// <summary>
        /// Updates export status label.
        /// </summary>
        /// <param name="status">Export status.</param>
        /// <param name="message">Additional message.</param>
        private void UpdateExportStatus(ExportStatus status, String message = null)
        {
            /// Format message text.
            String exportMessage = String.Empty;
            // A status outside these four cases leaves the label text empty.
            switch (status)
            {
                case ExportStatus.InProgress:

                    // An empty step message falls back to the generic in-progress text.
                    exportMessage = String.IsNullOrEmpty(message)
                        ? Resources.ExportStatus_InProgress
                        : message;
                    break;

                case ExportStatus.Completed:

                    exportMessage = Resources.ExportStatus_Completed;
                    break;

                case ExportStatus.Faulted:

                    exportMessage = Resources.ExportStatus_Faulted;
                    break;

                case ExportStatus.Canceled:

                    exportMessage = Resources.ExportStatus_Canceled;
                    break;
            }


            /// Update UI in thread-safe, async mode.
            System.Action<String, ExportStatus> updateUIAction = (String progressText, ExportStatus exportStatus) =>
            {
                // The label text changes on every call. The button states below change only when
                // the status changes.
                this.m_progressLabel.Text = progressText;

                // Repeated InProgress calls from progress events skip the button work once
                // InProgress is stored.
                if ((this.m_exportStatus.HasValue == false) || (this.m_exportStatus.Value != exportStatus))
                {
                    Boolean success = (exportStatus == ExportStatus.Completed);

                    // The results panel is shown only for Completed. Faulted and Canceled keep it
                    // hidden.
                    if (this.m_buttonsPanel.Visible != success)
                    {
                        this.SuspendLayout();
                        this.m_contentPanel.SuspendLayout();

                        this.m_buttonsPanel.Enabled = success;
                        this.m_buttonsPanel.Visible = success;

                        this.m_contentPanel.ResumeLayout();
                        this.ResumeLayout();

                        if (success == true)
                        {
                            // Without a wizard form or filter, the open buttons default to shown.
                            Boolean openSmth = (((this.ParentForm as ExportWizard)?.ExportFilter?.CanBeOpened) ?? true);

                            this.m_openFolderButton.Enabled = openSmth;
                            this.m_openFolderButton.Visible = openSmth;

                            this.m_openFileButton.Enabled = openSmth;
                            this.m_openFileButton.Visible = openSmth;

                            if (openSmth == true)
                            { this.m_openFileButton.Focus(); }
                        }
                    }

                    // Start over is offered only after the export reaches a final status.
                    Boolean doStart = (exportStatus != ExportStatus.InProgress);
                    this.m_startOverButton.Enabled = doStart;
                    this.m_startOverButton.Visible = doStart;

                    Boolean doClose = (exportStatus != ExportStatus.InProgress);
                    this.m_cancelCloseExportButton.Text = (doClose ? Resources.CloseButton_Title : Resources.CancelButton_Title);
                    // Re-enables the button that OnCancelCloseExport disabled when cancel was
                    // requested.
                    this.m_cancelCloseExportButton.Enabled = true;

                    // Stored so the next call can tell whether the status changed.
                    this.m_exportStatus = status;
                }
            };

            /// Check threads caller/invoker inside the Control's class methods!
            /// Intended method "sync"-nization for "async" cases.
            if (this.InvokeRequired == true)
                this.Invoke(updateUIAction, exportMessage, status);
            else
                updateUIAction(exportMessage, status);
        }

        /// <summary>
        /// Initializes progress data.
        /// </summary>
        /// <param name="stepsCount">Steps count in current process.</param>
        private void InitExportProgress(Int32 stepsCount)
        {
            /// Update status label.
            UpdateExportStatus(ExportStatus.InProgress);

            /// Update UI in thread-safe, async mode.
            System.Action<Int32> updateUIAction = (Int32 count) =>
            {
                // ProgressBar throws ArgumentOutOfRangeException for a negative Maximum, so the
                // step count must be zero or more.
                m_progressBar.Minimum = 0;
                m_progressBar.Maximum = count;
                m_progressBar.Step = 1;
            };

            /// Check threads caller/invoker inside the Control's class methods!
            /// Intended method "sync"-nization for "async" cases.
            if (this.InvokeRequired == true)
                this.Invoke(updateUIAction, stepsCount);
            else
                updateUIAction(stepsCount);
        }

        /// <summary>
        /// Updates export process progress.
        /// </summary>
        /// <param name="step">Index of current export step.</param>
        /// <param name="stepMessage">Message about current export stop.</param>
        private void UpdateExportProgress(Int32 step, String stepMessage)
        {
            /// Update progress bar.

            /// Update UI in thread-safe, async mode.
            System.Action<Int32> updateUIAction = (Int32 st) =>
            {
                // The step must lie between 0 and the step count given at start, or setting Value
                // throws ArgumentOutOfRangeException.
                this.m_progressBar.Value = step;
            };

            /// Check threads caller/invoker inside the Control's class methods!
            /// Intended method "sync"-nization for "async" cases.
            if (this.InvokeRequired == true)
                this.Invoke(updateUIAction, step);
            else
                updateUIAction(step);

            /// Update status label.
            UpdateExportStatus(ExportStatus.InProgress, stepMessage);
        }

        /// <summary>
        /// Completes progress data.
        /// </summary>
        private void FinishExportProgress()
        {
            /// Completized the progress bar.

            /// Update UI in thread-safe, async mode.
            System.Action updateUIAction = () =>
            {
                // Fills the bar even if fewer steps were reported. The final status is set later
                // by EndExport, so the label still reads in progress here.
                this.m_progressBar.Value = this.m_progressBar.Maximum;
            };

            /// Check threads caller/invoker inside the Control's class methods!
            /// Intended method "sync"-nization for "async" cases.
            if (this.InvokeRequired == true)
                this.Invoke(updateUIAction);
            else
                updateUIAction();

            /// Update label.
            UpdateExportStatus(ExportStatus.InProgress);
        }



        /// <summary>
        /// Begin export process.
        /// </summary>
        private void BeginExport()
        {
            // Only exceptions thrown while starting the task reach these handlers. Failures and
            // cancellation of the export itself arrive in EndExport through the task state.
            try
            {
                ////////////////////////////////////////////////////////
                // Feed settled parameters.

                /// Instance of Feedback Manager.
                var feedbackManager = this.Settings.FeedbackManager;
                // The start event is sent only when a feedback manager exists.
                if (feedbackManager != null)
                {
                    /// Invoke “Export” specific method from Feedback utils.
                    feedbackManager.SendEvent

                        (
                            this.Settings.Reader,
                            FeedbackUtils.GetExportCategory(this.Settings.Reader),
                            FeedbackUtils.GetExportSelectedAction(this.Settings.Reader),
                            DataUtils.GetFeedbackLabel(this.Format)
                        );
                }


                ////////////////////////////////////////////////////////
                // Begin export.

                /// Update states.
                this.Settings.IsCanceled = false;
                // Results from a previous run on this page are cleared before the new export
                // starts.
                this.Settings.IsSucceeded = false;

                /// Create cancellation source.
                this.m_cancellationSource = new CancellationTokenSource();

                /// Get main thread cultire info to pass it into testk thread
                /// See notions: https://social.msdn.microsoft.com/Forums/vstudio/en-US/70dc1981-ea8a-4979-af49-c6caacd336b3/datetimetodoubleabsdiff-arithmetic-operation-resulted-in-an-overflow?forum=csharpgeneral
                var mainThreadUICulture = Thread.CurrentThread.CurrentUICulture;

                /// Get AddIn options. It's the easiest way for now.
                /// That is, instead of “waa-waaing” with dependency injection,
                /// which is safer from MT point of view.
                var addInOptions = ((this.ParentForm) as ExportWizard)?.AddIn.Options;

                /// Create cancellation token.
                CancellationToken cancellationToken = this.m_cancellationSource.Token;

                /// Create async export task.

                /// “Run” style
                Task.Run
                    (
                        () => this.RunExportAsync(mainThreadUICulture, addInOptions),
                        cancellationToken
                    )

                /// “Continue with” style
                .ContinueWith
                    (
                        (exportTask) => { this.EndExport(exportTask); },
                        TaskContinuationOptions.ExecuteSynchronously
                    );
            }
            catch (OperationCanceledException)
            {
                ////////////////////////////////////////////////////////
                // Export cancellation has been requested by user.

                /// Update states.
                this.Settings.IsCanceled = true;
                // Sets the canceled state and drops the source if cancellation surfaces while the
                // export is being started.
                this.Settings.IsSucceeded = false;

                /// Destroy cancellation source.
                this.m_cancellationSource?.Dispose();
                // A null source makes the cancel button act as Close.
                this.m_cancellationSource = null;

                /// Update status label.
                UpdateExportStatus(ExportStatus.Canceled);
            }
            catch (System.Exception ex)
            {
                ////////////////////////////////////////////////////////
                // At least one error occurred during the op. Handle it,
                // render current progress to "Fail" state.

                /// Log the exception.
                this.Settings.Logger?.LogException(ex, null);

                /// Update export states.
                this.Settings.IsCanceled = false;
                // A start failure is reported as Faulted without a background task running.
                this.Settings.IsSucceeded = false;

                /// Update status label.
                UpdateExportStatus(ExportStatus.Faulted);
            }
        }

        /// <summary>
        /// End export process.
        /// </summary>
        /// <param name="exportTask">Export async task.</param>
        private void EndExport(Task<Boolean> exportTask)
        {
            // The field is cleared on the UI thread before any final status is shown, which marks
            // for OnCancelCloseExport that no export is running.
            CancellationTokenSource cancellationSource = null;
            System.Action detachAction = () =>
            {
                cancellationSource = this.m_cancellationSource;
                this.m_cancellationSource = null;
            };
            if (this.InvokeRequired == true)
                this.Invoke(detachAction);
            else
                detachAction();

            // The finally block disposes the cancellation source on every path, including the
            // early return when no feedback manager is set. This runs on whichever thread
            // completed the task, because of ExecuteSynchronously.
            try
            {
                ////////////////////////////////////////////////////////
                // An exception occurred during the backgroud op. Handle it,
                // render current progress to "Fail" state.
                if (exportTask.IsFaulted == true)
                {
                    /// Update export states.
                    this.Settings.IsCanceled = false;
                    // Faulted and canceled must be checked before IsCompleted, because IsCompleted
                    // is also true for them.
                    this.Settings.IsSucceeded = false;

                    ///Update status label.
                    UpdateExportStatus(ExportStatus.Faulted);
                }

                ////////////////////////////////////////////////////////
                // Export canceled by user during backgroud op. Handle it,
                // idle the progress.
                else if (exportTask.IsCanceled == true)
                {
                    /// Update states.
                    this.Settings.IsCanceled = true;
                    // A canceled task counts as neither failed nor succeeded.
                    this.Settings.IsSucceeded = false;

                    /// Update status label.
                    UpdateExportStatus(ExportStatus.Canceled);
                }

                ////////////////////////////////////////////////////////
                // Export task has been successfully completed. Handle it,
                // render progress based on result.
                else if (exportTask.IsCompleted == true)
                {
                    /// Get the operation result.
                    Boolean result = exportTask.Result;

                    /// Update states.
                    this.Settings.IsCanceled = false;
                    // Only a task that ran to completion gets here, so reading Result does not
                    // throw. A false result is shown as Faulted.
                    this.Settings.IsSucceeded = result;

                    /// Update status label.
                    UpdateExportStatus(result ? ExportStatus.Completed : ExportStatus.Faulted);
                }


                ////////////////////////////////////////////////////////
                // Feed settled parametes.

                /// Determine feedback action.
                Elnerex.AddInLibrary.FeedbackActions action =

                    (this.Settings.IsCanceled || this.Settings.IsSucceeded)
                        ? FeedbackUtils.GetExportSucceededAction(this.Settings.Reader)
                        : FeedbackUtils.GetExportFailedAction(this.Settings.Reader);

                /// Get the label:
                String label = DataUtils.GetFeedbackLabel(this.Format);

                /// Instance of Feedback Manager.
                var feedbackManager = this.Settings.FeedbackManager;
                // Cancellation is reported with the succeeded action, and failure with the failed
                // one. With no feedback manager the event is skipped, but the finally block still
                // runs.
                if (feedbackManager == null) return;

                /// Invoke “Export” specific method from Feedback utils.
                feedbackManager.SendEvent

                    (
                        this.Settings.Reader,
                        FeedbackUtils.GetExportCategory(this.Settings.Reader),
                        action,
                        label
                    );
            }
            finally
            {
                /// Destroy cancellation source.
                cancellationSource?.Dispose();
            }
        }



        /// <summary>
        /// Runs export within a background thread.
        /// </summary>
        /// <param name="uiCulture">Parent thread culture info.</param>
        /// <param name="addInOptions">AddIn global settings.</param>
        /// <returns>Returns the export result.</returns>
        private async System.Threading.Tasks.Task<Boolean> RunExportAsync(CultureInfo uiCulture, IAddInOptions addInOptions)
        {
            // Stays false unless the command and the optional filter both succeed.
            Boolean result = false;

            // The UI culture is copied in from the UI thread so resource texts on this worker
            // thread match the wizard's language.
            try
            {
                /// Pass the UI culture to background thread's context.
                Thread.CurrentThread.CurrentUICulture = uiCulture;

                /// Update status label.
                this.UpdateExportStatus(ExportStatus.InProgress);

                ////////////////////////////////////////////////////////
                // Collect inputs for Export command.

                /// Export settings
                ExportSettings exportSettgs = this.Settings.ExportSettings;

                /// Map reader.
                IMapReader mapReader = this.Settings.Reader;

                /// File writer.
                using (var fileWriter = WriterFactory.BuildWriter(DataUtils.GetWriteFormat(this.Format), this.Settings.Path, this.Settings.Logger))
                    {
                        ////////////////////////////////////////////////////////
                        // Build Export command.

                        /// Apply some AddIn options.
                        GridExportCommand command = new GridExportCommand
                            (mapReader, fileWriter, exportSettgs, this.Settings.SelectedBranchesOnly)
                        {
                            Logger = this.Settings.Logger,
                            SystemColumnSeparatorOverride = addInOptions?.SystemColumnSeparatorOverride ?? default(Char)
                    };


                        // Handlers are attached only for this run and detached in the finally
                        // block. They are raised on the command's thread, so each one marshals to
                        // the UI thread.
                        try
                        {
                            /// Progress event subscription.
                            command.ProgressStart += this.OnExportProgressStart;
                            // Step values passed to Progress must fit the range set by
                            // ProgressStart.
                            command.Progress += this.OnExportProgress;
                            command.ProgressEnd += this.OnExportProgressEnd;


                            ////////////////////////////////////////////////////////
                            // Execute export command.
                            result = await command.ExecuteAsync(this.m_cancellationSource.Token);


                            ////////////////////////////////////////////////////////
                            // Perform the F.C.S. if extensions has succeeded.
                            // Get a ref to a dlg, if any.
                            var fileDlg = ((this.ParentForm) as ExportWizard)?.FileSaveDialog;

                            // The filter command runs only after a successful export when the
                            // wizard has a save dialog. Its result replaces the export result, so
                            // a failing filter reports Faulted.
                            if (result == true && fileDlg != null)
                            { result = fileDlg.RunFilterCommand(); }
                        }
                        finally
                        {
                            /// Progress event unsubscription.
                            command.ProgressStart -= this.OnExportProgressStart;
                            // Detaching here keeps the page from receiving further events from
                            // this command, whatever the export outcome.
                            command.Progress -= this.OnExportProgress;
                            command.ProgressEnd -= this.OnExportProgressEnd;
                        }
                    }
                }
            catch (OperationCanceledException)
            {
                /// Cancellation logged "silently"
                throw;
            }
            catch (System.Exception ex)
            {
                /// Exception logged "silently"
                this.Settings.Logger?.LogException(ex, null);
                // Rethrowing faults the task so EndExport reports Faulted. Cancellation is
                // rethrown above without logging, so the task ends Canceled.
                throw;
            }


            /// Return operation result.
            return result;
        }

        /// <summary>
        /// Clear resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container created by the designer, when one exists.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Status of export process.
        /// </summary>
        private enum ExportStatus
        {
            /// <summary>
            /// Export in progress.
            /// </summary>
            InProgress,

            /// <summary>
            /// Export completed.
            /// </summary>
            Completed,

            /// <summary>
            /// Export completed with error.
            /// </summary>
            Faulted,

            /// <summary>
            /// Export canceled.
            /// </summary>
            Canceled
        }

        /// <summary>
        /// Export cancellation source.
        /// </summary>
        private CancellationTokenSource m_cancellationSource = null;

        /// <summary>
        /// Export status.
        /// </summary>
        private ExportStatus? m_exportStatus = null;
    }
}
