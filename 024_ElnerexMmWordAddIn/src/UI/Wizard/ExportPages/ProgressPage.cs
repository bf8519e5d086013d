namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages {
  using System;
  using System.IO;
  using System.Diagnostics;
  using System.Windows.Forms;
  using System.Threading;
  using System.Threading.Tasks;
  using System.ComponentModel;
  using System.Linq;

  using Elnerex.AddInLibrary;
  using Elnerex.IO.Log;
  using Elnerex.UI;
  using Elnerex.UI.Controls.Wizard;
  using Elnerex.MmWordAddIn.Core;
  using Elnerex.MmWordAddIn.Data;

  /// <summary>
  /// Progress page of Export wizard.
  /// </summary>
  public class ProgressPage : Page {
    /// <summary>
    /// Context of the Word create document execution
    /// </summary>
    CancellationTokenSource m_cancellationSource;

    /// <summary>
    /// Export operation status.
    /// </summary>
    private enum ExportStatus {
      /// <summary>
      /// Operation is in progress.
      /// </summary>
      InProgress,
      /// <summary>
      /// Operation ended with success.
      /// </summary>
      Completed,
      /// <summary>
      /// Operation ended with error.
      /// </summary>
      Faulted,
      /// <summary>
      /// Operation was canceled by user.
      /// </summary>
      Canceled
    };

    /// <summary>
    /// Last export operation status.
    /// </summary>
    private ExportStatus? m_exportStatus = null;
    /// <summary>
    /// Basic component container.
    /// </summary>
    private IContainer components;
    private FlowLayoutPanel m_headerPanel;
    private Label m_headerLabel;
    private TableLayoutPanel m_contentPanel;
    private ProgressBar m_progressBar;
    private Label m_progressLabel;
    private Button m_startOverButton;
    private FlowLayoutPanel m_buttonsPanel;
    private Button m_cancelCloseExportButton;
    private Button m_openFolderButton;
    private Button m_openFileButton;

    /// <summary>
    /// Initializes a new instance of the ProgressPage class.
    /// </summary>
    public ProgressPage() {
      this.InitializeComponent();
      this.InitializeResources();
    }

    /// <summary>
    /// Gets a value indicating whether this page is navigable.
    /// </summary>
    public override bool IsNavigable {
      // The page cannot be picked from the wizard selector. It is reached only by finishing the
      // earlier pages.
      get { return false; }
    }

    /// <summary>
    /// Gets or sets the Settings associated with the page.
    /// </summary>
    internal ExportWizard.SettingsInfo Settings { get; set; }

    /// <summary>
    /// Updates the data when entering and exiting the page.
    /// </summary>
    /// <param name="save">If true save changes, otherwise adjust controls.</param>
    public override void UpdateData(bool save) {
      base.UpdateData(save);

      // Entering the page (save false) locks the wizard and starts the export. Leaving it unlocks
      // the wizard. Calls must alternate, or the navigator column count drifts.
      this.UpdateWizardControls(!save);
      if (!save) {
        this.BeginExport();
      } //if
    } //UpdateData

    /// <summary>
    /// Start over button click handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    protected void OnStartOverButton(object sender, EventArgs e) {
      Page initialPage = this.ParentWizard.FlatListPages.FirstOrDefault();
      if (initialPage != null) {
        // The output path is cleared, so the next pass through the wizard does not reuse the
        // previous one.
        this.Settings.OutputPath = string.Empty;
        this.ParentWizard.SwitchToPage(initialPage);
      }
    } //OnStartOverButton

    /// <summary>
    /// Opens folder button click handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="eArgs">The event arguments.</param>
    protected void OnOpenFolder(object sender, EventArgs eArgs) {
      this.OpenViaShell(Path.GetDirectoryName(this.Settings.OutputPath));
    } //OnOpenFolder

    /// <summary>
    /// Opens document button click handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="eArgs">The event arguments.</param>
    protected void OnOpenFile(object sender, EventArgs eArgs) {
      this.OpenViaShell(this.Settings.OutputPath);
    } //OnOpenFile

    /// <summary>
    /// Cancel or close button handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    protected void OnCancelCloseExport(object sender, EventArgs e) {
      // A null source means no export is running, because EndExport disposes and clears it. The
      // button then closes the wizard. Otherwise it requests cancellation once and stays disabled
      // until the status changes.
      if (this.m_cancellationSource == null) {
        (this.ParentForm as ExportWizard).CloseWizard(isSucceeded: true);
      } else {
        m_cancelCloseExportButton.Enabled = false;
        this.m_cancellationSource.Cancel();
      }
    } //OnCancelCloseExport

    /// <summary>
    /// Export progress starting handler.
    /// </summary>
    /// <param name="stepCount">Total step count.</param>
    protected void OnExportProgressStart(int stepCount) {
      this.InitExportProgress(stepCount);
    } //OnExportProgressStart

    /// <summary>
    /// Export progress changing handler.
    /// </summary>
    /// <param name="step">Current step.</param>
    /// <param name="stepMessage">Step description message.</param>
    protected void OnExportProgress(int step, string stepMessage) {
      this.UpdateExportProgress(step, stepMessage);
    } //OnExportProgress

    /// <summary>
    /// Export progress ending handler.
    /// </summary>
    /// <param name="res">True if was operation succeed, False otherwise.</param>
    /// <param name="message">Export end message.</param>
    protected void OnExportProgressEnd(bool res, string message) {
      this.FinishExportProgress(res, message);
    } //OnExportProgressEnd

    /// <summary>
    /// Initialize page resources.
    /// </summary>
    private void InitializeResources() {
    } //InitializeResources

    /// <summary>
    /// Update wizard control state and buttons state.
    /// </summary>
    /// <param name="lockWizard">True to lock controls, False otherwise.</param>
    private void UpdateWizardControls(bool lockWizard) {
      bool enableWizardUI = !lockWizard;
      this.ParentWizard.FlatListPages.ForEach(p => this.ParentWizard.EnablePage(p, enableWizardUI, onlyCurrentAllowed: false));
      this.ParentWizard.UpdateLayout();
      // Drawing and layout are suspended while controls move between containers, so intermediate
      // states are not painted. The resume actions run even if a step throws.
      using (new RAIIGuard(() => {
        this.SuspendDrawing();
        this.SuspendLayout();
        m_buttonsPanel.SuspendLayout();
        this.ParentWizard.SuspendLayout();
        this.ParentWizard.Navigator.SuspendLayout();
      }, () => {
        m_buttonsPanel.ResumeLayout();
        this.ResumeLayout();
        this.ResumeDrawing(true);
        this.ParentWizard.Navigator.ResumeLayout();
        this.ParentWizard.ResumeLayout();
      })) {
        this.ParentWizard.Selector.Enabled = enableWizardUI;
        this.ParentWizard.Selector.Visible = enableWizardUI;
        this.ParentWizard.FinishButton.Visible = enableWizardUI;
        this.ParentWizard.CancelButton.Visible = enableWizardUI;
        this.ParentWizard.SetNavigationButtonsVisible(enableWizardUI);
        if (lockWizard) {
          // The buttons leave this page's panel and are hosted in the wizard navigator while the
          // page is locked. The unlock branch puts them back in the buttons panel.
          m_cancelCloseExportButton.Parent.Controls.Remove(m_cancelCloseExportButton);
          m_startOverButton.Parent.Controls.Remove(m_startOverButton);
          m_cancelCloseExportButton.Margin = this.ParentWizard.CancelButton.Margin;
          m_startOverButton.Margin = this.ParentWizard.FinishButton.Margin;
          // Two AutoSize columns are added for the moved buttons at columns 5 and 6. The unlock
          // branch removes exactly the last two styles, so both branches must stay symmetric.
          this.ParentWizard.Navigator.ColumnCount += 2;
          this.ParentWizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
          this.ParentWizard.Navigator.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
          this.ParentWizard.Navigator.Controls.Add(m_startOverButton, column: 5, row: 0);
          this.ParentWizard.Navigator.Controls.Add(m_cancelCloseExportButton, column: 6, row: 0);
          m_cancelCloseExportButton.Enabled = true;
          m_cancelCloseExportButton.Visible = true;
        } else {
          m_cancelCloseExportButton.Enabled = false;
          m_cancelCloseExportButton.Visible = false;
          m_cancelCloseExportButton.Parent.Controls.Remove(m_cancelCloseExportButton);
          m_startOverButton.Parent.Controls.Remove(m_startOverButton);
          m_buttonsPanel.Controls.Add(m_startOverButton);
          m_buttonsPanel.Controls.Add(m_cancelCloseExportButton);
          this.ParentWizard.Navigator.ColumnCount -= 2;
          this.ParentWizard.Navigator.ColumnStyles.RemoveAt(this.ParentWizard.Navigator.ColumnStyles.Count - 1);
          this.ParentWizard.Navigator.ColumnStyles.RemoveAt(this.ParentWizard.Navigator.ColumnStyles.Count - 1);
        }
      }
    } //UpdateWizardControls

    /// <summary>
    /// Update export status.
    /// </summary>
    /// <param name="status">New export status.</param>
    /// <param name="message">Status message.</param>
    private void UpdateExportStatus(ExportStatus status, string message = null) {
      string statusText = string.Empty;
      switch (status) {
      case ExportStatus.InProgress:
        statusText = string.IsNullOrEmpty(message) ? Properties.Resources.ExportStatus_InProgress : message;
        break;
      case ExportStatus.Completed:
        statusText = string.IsNullOrEmpty(message) ? Properties.Resources.ExportStatus_Completed : message;
        break;
      case ExportStatus.Faulted:
        statusText = string.IsNullOrEmpty(message) ? Properties.Resources.ExportStatus_Faulted : message;
        break;
      case ExportStatus.Canceled:
        // A canceled export always shows the fixed resource text and ignores any message.
        statusText = Properties.Resources.ExportStatus_Canceled;
        break;
      default:
        break;
      }

      Action<string, ExportStatus> updateAction = (progressText, exportStatus) => {
        m_progressLabel.Text = progressText;

        // The label always takes the new text, but buttons change only when the status changes.
        // This lets repeated InProgress steps update the message without re-laying out the page.
        if (!m_exportStatus.HasValue || m_exportStatus.Value != exportStatus) {
          bool isSuccess = exportStatus == ExportStatus.Completed;
          // The result buttons panel is shown only for Completed. Faulted and Canceled hide it
          // again.
          if (m_buttonsPanel.Visible != isSuccess) {
            this.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_buttonsPanel.Enabled = isSuccess;
            m_buttonsPanel.Visible = isSuccess;
            m_contentPanel.ResumeLayout();
            this.ResumeLayout();
            if (isSuccess) {
              // When the save dialog reports a remote place, the open file and open folder buttons
              // stay hidden.
              bool isRemotePlace = (this.ParentForm as ExportWizard)?.FileSaveDialog?.IsRemotePlace == true;
              m_openFolderButton.Enabled = !isRemotePlace;
              m_openFolderButton.Visible = !isRemotePlace;
              m_openFileButton.Enabled = !isRemotePlace;
              m_openFileButton.Visible = !isRemotePlace;
              if (!isRemotePlace) {
                m_openFileButton.Focus();
              }
            }
          } //if
          bool startOverVisibility = exportStatus != ExportStatus.InProgress;
          m_startOverButton.Enabled = startOverVisibility;
          m_startOverButton.Visible = startOverVisibility;

          bool isEnded = exportStatus != ExportStatus.InProgress;
          m_cancelCloseExportButton.Text = isEnded ? Properties.Resources.CloseButton_Title : Properties.Resources.CancelButton_Title;
          // This re-enables the button that OnCancelCloseExport disabled when cancel was
          // requested.
          m_cancelCloseExportButton.Enabled = true;

          // The new status is stored last, so a status change re-runs the button logic exactly
          // once.
          m_exportStatus = status;
        } //if
      };

      if (this.InvokeRequired) {
        // Invoke blocks the calling worker until the UI thread has applied the update.
        this.Invoke(updateAction, statusText, status);
      } else {
        updateAction(statusText, status);
      }
    } //UpdateExportStatus

    /// <summary>
    /// Resets the export progress bar and status.
    /// </summary>
    private void ResetProgress() {
      Action updateAction = () => {
        m_progressBar.Value = 0;
      };
      if (this.InvokeRequired) {
        this.Invoke(updateAction);
      } else {
        updateAction();
      }

      this.UpdateExportStatus(ExportStatus.InProgress);
    } //ResetProgress

    /// <summary>
    /// Initializes the export progress bar.
    /// </summary>
    /// <param name="stepsCount">Step count.</param>
    private void InitExportProgress(int stepsCount) {
      this.UpdateExportStatus(ExportStatus.InProgress);

      Action<int> updateAction = count => {
        m_progressBar.Minimum = 0;
        // Later progress values must stay within 0..count. Setting ProgressBar.Value outside
        // Minimum..Maximum throws ArgumentOutOfRangeException. For example, with 10 steps, step 11
        // fails.
        m_progressBar.Maximum = count;
        m_progressBar.Step = 1;
      };
      if (this.InvokeRequired) {
        this.Invoke(updateAction, stepsCount);
      } else {
        updateAction(stepsCount);
      }
    } //InitExportProgress

    /// <summary>
    /// Updates the export progress bar.
    /// </summary>
    /// <param name="step">Step number.</param>
    /// <param name="stepMessage">Step message.</param>
    private void UpdateExportProgress(int step, string stepMessage) {
      Action<int> updateAction = st => {
        m_progressBar.Value = step;
      };
      if (this.InvokeRequired) {
        this.Invoke(updateAction, step);
      } else {
        updateAction(step);
      }

      this.UpdateExportStatus(ExportStatus.InProgress, stepMessage);
    } //UpdateExportProgress

    /// <summary>
    /// Finishes the export progress: sets the export result text in the progress bar and
    /// makes the related buttons visible.
    /// </summary>
    /// <param name="res">Export result.</param>
    /// <param name="message">Export result message.</param>
    private void FinishExportProgress(bool res, string message) {
      Action updateProgressAction = () => {
        // The bar is filled to Maximum whether the export succeeded or failed.
        m_progressBar.Value = m_progressBar.Maximum;
      };
      if (this.InvokeRequired) {
        this.Invoke(updateProgressAction);
      } else {
        updateProgressAction();
      }
      this.UpdateExportStatus(res ? ExportStatus.Completed : ExportStatus.Faulted, message);
    } //FinishExportProgress

    /// <summary>
    /// Opens the given shell target.
    /// </summary>
    /// <param name="shellTarget">Path to open.</param>
    private void OpenViaShell(string shellTarget) {
      try {
        Process.Start(new ProcessStartInfo {
          FileName = shellTarget,
          UseShellExecute = true,
          Verb = "open"
        });
      } catch (Exception e) {
        string errorDescription = "Shell open exception";
        // A failed shell open is only logged, and the page stays usable.
        this.Settings.Logger?.LogException(e, errorDescription + " Non critical error, execution continues.");
      }
    } //OpenViaShell

    /// <summary>
    /// Begins Word export.
    /// </summary>
    private void BeginExport() {
      try {
        this.Settings.FeedbackManager?.SendEvent(
          reader: this.Settings.Reader,
          category: FeedbackUtils.GetExportCategory(this.Settings.Reader),
          action: FeedbackUtils.GetExportSelectedAction(this.Settings.Reader),
          label: "Word");

        this.Settings.IsCanceled = false;
        this.Settings.IsSucceeded = false;
        this.m_cancellationSource = new CancellationTokenSource();
        // The UI culture is captured on the UI thread and applied on the worker, so progress and
        // status texts use the same language as the page.
        System.Globalization.CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
        // The async lambda makes Task.Run return a proxy Task<bool> that finishes only when
        // RunExportAsync does. The token only keeps the delegate from starting. A later cancel
        // reaches EndExport as a canceled task because RunExportAsync rethrows the
        // OperationCanceledException.
        Task.Run(() => {
          return this.RunExportAsync(uiCulture);
        }, this.m_cancellationSource.Token).ContinueWith(t => {
          // ExecuteSynchronously runs EndExport on the thread that completed the export, not on
          // the UI thread. Settings are therefore written off the UI thread, and every UI change
          // here goes through UpdateExportStatus, which marshals.
          this.EndExport(t);
        }, TaskContinuationOptions.ExecuteSynchronously);
      } catch (OperationCanceledException) {
        this.Settings.IsCanceled = true;
        this.Settings.IsSucceeded = false;
        this.m_cancellationSource?.Dispose();
        this.m_cancellationSource = null;
        this.UpdateExportStatus(ExportStatus.Canceled);
      } catch (Exception e) {
        this.Settings.Logger?.LogException(e);
        this.Settings.IsCanceled = false;
        this.Settings.IsSucceeded = false;
        this.UpdateExportStatus(ExportStatus.Faulted);
      }
    } //BeginExport

    /// <summary>
    /// Completes the export.
    /// </summary>
    /// <param name="exportTask">The export task.</param>
    private void EndExport(Task<bool> exportTask) {
      try {
        if (exportTask.IsFaulted) {
          this.Settings.IsCanceled = false;
          this.Settings.IsSucceeded = false;
          this.UpdateExportStatus(ExportStatus.Faulted);
        } else if (exportTask.IsCanceled) {
          this.Settings.IsCanceled = true;
          this.Settings.IsSucceeded = false;
          this.UpdateExportStatus(ExportStatus.Canceled);
        } else if (exportTask.IsCompleted) {
          bool isSucceeded = exportTask.Result;
          this.Settings.IsCanceled = false;
          this.Settings.IsSucceeded = isSucceeded;
          // If OnExportProgressEnd already set the status matching the result, the command's own end
          // message is kept. Calling again would replace the label with the default resource text,
          // because the label is set before the status-change check.
          if (this.m_exportStatus != (isSucceeded ? ExportStatus.Completed : ExportStatus.Faulted)) {
            this.UpdateExportStatus(isSucceeded ? ExportStatus.Completed : ExportStatus.Faulted);
          } //if
        } //if

        // A canceled export is reported with the succeeded action. Only a non-canceled failure
        // uses the failed action.
        FeedbackActions feedbackAction =
          this.Settings.IsCanceled || this.Settings.IsSucceeded ?
          FeedbackUtils.GetExportSucceededAction(this.Settings.Reader) :
          FeedbackUtils.GetExportFailedAction(this.Settings.Reader);
        this.Settings.FeedbackManager?.SendEvent(
          reader: this.Settings.Reader,
          category: FeedbackUtils.GetExportCategory(this.Settings.Reader),
          action: feedbackAction,
          label: "Word");
      } finally {
        // The source is cleared on every outcome, which switches the Cancel button into Close.
        this.m_cancellationSource?.Dispose();
        this.m_cancellationSource = null;
      } //tryfinally
    } //EndExport

    /// <summary>
    /// Runs the export task in the background thread.
    /// </summary>
    /// <returns>Task result.</returns>
    private async Task<bool> RunExportAsync(System.Globalization.CultureInfo uiCulture) {
      bool hasSucceeded = false;
      try {
        Thread.CurrentThread.CurrentUICulture = uiCulture;
        // This runs on the worker. ResetProgress marshals its control updates itself.
        this.ResetProgress();

        ExportSettings exportSettings = this.Settings.ExportSettings;
        IMapReader reader = this.Settings.Reader;

        CreateDocumentCommand command = new CreateDocumentCommand(reader, this.Settings.OutputPath, exportSettings, this.Settings.SelectedBranchesOnly) { Logger = this.Settings.Logger };
        try {
          command.ProgressStart += this.OnExportProgressStart;
          command.Progress += this.OnExportProgress;
          command.ProgressEnd += this.OnExportProgressEnd;

          // The command raises its progress events on the worker thread. The handlers reach
          // controls only through the marshaling helpers.
          hasSucceeded = await command.ExecuteAsync(uiCulture, m_cancellationSource.Token);

          var fileDialog = (this.ParentForm as ExportWizard)?.FileSaveDialog;
          if (hasSucceeded && fileDialog != null) {
            // The filter command runs only after a successful document creation, and its result
            // can turn success into failure.
            hasSucceeded = fileDialog.RunFilterCommand();
          }
        } finally {
          // Handlers are removed in finally, so the command keeps no reference to this page after
          // a failure or cancel.
          command.ProgressStart -= this.OnExportProgressStart;
          command.Progress -= this.OnExportProgress;
          command.ProgressEnd -= this.OnExportProgressEnd;
        }

      } catch (OperationCanceledException) {
        // This is rethrown without logging, so a user cancel does not appear as an error and the
        // task ends as canceled.
        throw;
      } catch (Exception e) {
        this.Settings.Logger?.LogException(e);
        throw;
      }

      return hasSucceeded;
    } //RunExportAsync

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && this.components != null) {
        this.components.Dispose();
      } //if
      base.Dispose(disposing);
    } //Dispose

    /// <summary>
    /// Performs component initialization and binds UI events.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressPage));
      this.m_headerPanel = new FlowLayoutPanel();
      this.m_headerLabel = new Label();
      this.m_contentPanel = new TableLayoutPanel();
      this.m_progressBar = new ProgressBar();
      this.m_progressLabel = new Label();
      this.m_buttonsPanel = new FlowLayoutPanel();
      this.m_startOverButton = new Button();
      this.m_cancelCloseExportButton = new Button();
      this.m_openFolderButton = new Button();
      this.m_openFileButton = new Button();
      this.m_headerPanel.SuspendLayout();
      this.m_contentPanel.SuspendLayout();
      this.m_buttonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_headerPanel
      // 
      resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
      this.m_headerPanel.Controls.Add(this.m_headerLabel);
      this.m_headerPanel.Name = "m_headerPanel";
      // 
      // m_headerLabel
      // 
      resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
      this.m_headerLabel.Name = "m_headerLabel";
      // 
      // m_contentPanel
      // 
      resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
      this.m_contentPanel.Controls.Add(this.m_progressBar, 0, 0);
      this.m_contentPanel.Controls.Add(this.m_progressLabel, 0, 1);
      this.m_contentPanel.Controls.Add(this.m_buttonsPanel, 0, 2);
      this.m_contentPanel.Name = "m_contentPanel";
      // 
      // m_progressBar
      // 
      resources.ApplyResources(this.m_progressBar, "m_progressBar");
      this.m_progressBar.Name = "m_progressBar";
      // 
      // m_progressLabel
      // 
      resources.ApplyResources(this.m_progressLabel, "m_progressLabel");
      this.m_progressLabel.Name = "m_progressLabel";
      // 
      // m_buttonsPanel
      // 
      this.m_buttonsPanel.Controls.Add(this.m_startOverButton);
      this.m_buttonsPanel.Controls.Add(this.m_cancelCloseExportButton);
      this.m_buttonsPanel.Controls.Add(this.m_openFolderButton);
      this.m_buttonsPanel.Controls.Add(this.m_openFileButton);
      resources.ApplyResources(this.m_buttonsPanel, "m_buttonsPanel");
      this.m_buttonsPanel.Name = "m_buttonsPanel";
      // 
      // m_startOverButton
      // 
      resources.ApplyResources(this.m_startOverButton, "m_startOverButton");
      this.m_startOverButton.Name = "m_startOverButton";
      this.m_startOverButton.UseVisualStyleBackColor = true;
      this.m_startOverButton.Click += this.OnStartOverButton;
      // 
      // m_cancelCloseExportButton
      // 
      resources.ApplyResources(this.m_cancelCloseExportButton, "m_cancelCloseExportButton");
      this.m_cancelCloseExportButton.Name = "m_cancelCloseExportButton";
      this.m_cancelCloseExportButton.UseVisualStyleBackColor = true;
      this.m_cancelCloseExportButton.Click += this.OnCancelCloseExport;
      // 
      // m_openFolderButton
      // 
      resources.ApplyResources(this.m_openFolderButton, "m_openFolderButton");
      this.m_openFolderButton.Name = "m_openFolderButton";
      this.m_openFolderButton.UseVisualStyleBackColor = true;
      this.m_openFolderButton.Click += this.OnOpenFolder;
      // 
      // m_openFileButton
      // 
      resources.ApplyResources(this.m_openFileButton, "m_openFileButton");
      this.m_openFileButton.Name = "m_openFileButton";
      this.m_openFileButton.UseVisualStyleBackColor = true;
      this.m_openFileButton.Click += this.OnOpenFile;
      // 
      // this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_contentPanel);
      this.Controls.Add(this.m_headerPanel);
      this.Name = "ProgressPage";
      this.m_headerPanel.ResumeLayout(false);
      this.m_headerPanel.PerformLayout();
      this.m_contentPanel.ResumeLayout(false);
      this.m_contentPanel.PerformLayout();
      this.m_buttonsPanel.ResumeLayout(false);
      this.m_buttonsPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }//InitializeComponent
  } //ProgressPage
}
