/*
 * Runs an SPCommandQueue on a background task while showing progress, then replaces the progress
 * panel with a result summary. The constructor subscribes to the queue's events, and the Shown
 * handler starts execution. Started and finished child commands update the task-name label and the
 * progress bar from the worker thread through Invoke. When execution ends, the summary is
 * marshalled to the UI thread. After a successful run it waits 750 ms on a UI timer before
 * appearing; otherwise it appears at once. Close only hides the form. DisposeMembers stops the
 * timer and removes the queue subscriptions.
 */
using System.Windows.Forms;
using System;
using System.Threading.Tasks;
using System.Text;
using TelmeTro.Commands;

namespace TelmeTro.UI_Components
{
    public partial class frmProgressDialog : Form
    {
        private SPCommandQueue _commands;
        /// <summary>
        /// Counts only child commands that finished successfully. It drives both the progress bar
        /// and the "N tasks sent" summary.
        /// </summary>
        private int _commandCountCompleted;

        /// <summary>
        /// This is a Windows Forms timer, so its Tick runs on the UI thread. It is used only for
        /// the delay after a successful run.
        /// </summary>
        private Timer _uiDelayTimer = new Timer();

        internal frmProgressDialog(SPCommandQueue commands)
        {
            // Set before the child controls are created so that they inherit this font.
            this.Font = Utils.GetDefaultDialogFont();
            InitializeComponent();
            _commands = commands;
            // With a null queue nothing is subscribed, and the Shown handler never starts
            // execution.
            if (_commands != null)
            {
                _commands.ChildCommandStarted += new ChildCommandStartedEventHandler(OnChildCommandStarted);
                _commands.ChildCommandFinished += new ChildCommandFinishedEventHandler(OnChildCommandFinished);
                _commands.ExecutionFinished += new ExecutionFinishedEventHandler(OnCommandsExecutionFinished);
            }
        }

        private void OnChildCommandStarted(object Sender, SPCommand commandStarted)
        {
            string topicTitle = "";
            // Commands without a topic clear the label to an empty string.
            if((commandStarted as SPItemUpdater).ItemTopic != null)
            {
                topicTitle = (commandStarted as SPItemUpdater).ItemTopic.Title.Text;
            }
            updateCurrentTaskName(topicTitle);
        }

        private void OnChildCommandFinished(object Sender, SPCommand commandCompleted)
        {
            // Failed commands are not counted, so a run with failures ends with the bar short of
            // 100.
            if( commandCompleted as SPItemUpdater != null && (commandCompleted as SPItemUpdater).Success )
            {
                _commandCountCompleted++;
            }
            int commandCount = _commands?.CommandCount ?? 0;
            updateProgressBar(_commandCountCompleted, commandCount);
        }

         private void OnCommandsExecutionFinished(object sender)
        {
            // Declared before assignment so the lambda can refer to itself and unsubscribe.
            // Stopping the timer and removing the handler on the first tick shows the summary once
            // and keeps handlers from piling up on the shared timer.
            EventHandler onTimerTick = null;
            onTimerTick = (s, e) =>
                {
                    Timer timerControl = s as Timer;
                    if(timerControl != null) {
                        timerControl.Stop();
                        timerControl.Tick -= onTimerTick;
                        showSummary();
                    }
                    return;
                };

            Action showSummaryAction = () =>
            {
                bool result = false;
                // A sender that is not an SPCommandQueue is treated as a failed run, so the
                // summary is shown without delay.
                SPCommandQueue execQueue = sender as SPCommandQueue;
                if (execQueue != null)
                {
                    result = execQueue.Success;
                }

                if (result)
                {
                    _uiDelayTimer.Tick += onTimerTick;
                    _uiDelayTimer.Interval = 750;
                    _uiDelayTimer.Start();
                }
                else
                {
                    showSummary();
                }
                return;
            };

            if (!InvokeRequired)
            {
                showSummaryAction();
            }
            else
            {
                // BeginInvoke posts the work to the UI thread without making the executing thread
                // wait for it.
                BeginInvoke(showSummaryAction);
            }
        }

        private void OnFormProgressDialogLoad(object sender, EventArgs e)
        {
            loadResources();
            this.SuspendLayout();
            m_pnlProgress.Visible = true;
            // The progress panel is shown and the summary is hidden until execution ends.
            m_pnlSummary.Visible = false;
            this.ResumeLayout();
        }

        /// <summary>
        /// Awaiting keeps the UI thread free while the queue runs on the thread pool. Exceptions
        /// from Execute are caught in startSendingToSP.
        /// </summary>
        private async void OnFormProgressDialogShown(object sender, EventArgs e)
        {
            if (_commands != null)
            {
                await startSendingToSP();
            }
        }

        private void OnBtnCloseClick(object sender, EventArgs e)
        {
            // Hiding does not raise FormClosing, so the instance and its subscriptions remain
            // until the form is disposed.
            this.Hide();
        }

        private void OnBtnStopClick(object sender, EventArgs e)
        {
            try
            {
                _commands.Cancel();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error cancelling send to SharePoint action.");
                showSummary(ex);
            }
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // While progress is visible, a user close is cancelled and turned into a stop request.
            // Once the summary is showing, the close goes ahead.
            if (e.CloseReason == CloseReason.UserClosing && m_pnlProgress.Visible)
            {
                e.Cancel = true;
                OnBtnStopClick(sender, e);
            }
        }

        private async Task startSendingToSP()
        {
            try
            {
                updateProgressText(_commands.CommandCount);
                // Execute runs on a thread-pool thread, so queue events reach this form off the UI
                // thread.
                await Task.Run(() => _commands.Execute());
            }
            catch (Exception ex)
            {
                showSummary(ex);
            }
        }

        private void loadResources()
        {
            Text = TelmeTro.Dialog_SendProgress_Caption;
            m_btnStop.Text = TelmeTro.Dialog_SendProgress_StopButton;
            m_btnClose.Text = TelmeTro.Dialog_SendProgress_CloseButton;
            updateProgressText(_commands?.CommandCount ?? 0);
            updateCurrentTaskName("");
        }

        private void updateProgressText(int itemCount)
        {
            string progressText = String.Empty;
            // With 0 items, the plural text is used with an empty argument. With 1 item, the
            // singular text is used. Otherwise the count is passed in: 5 gives the plural text
            // with "5".
            if (itemCount == 0)
            {
                progressText = Utils.StringFormat(TelmeTro.Dialog_SendProgress_ProgressText, "");
            }
            else if (itemCount == 1)
            {
                progressText = Utils.StringFormat(TelmeTro.Dialog_SendProgress_ProgressTextSingular, "");
            }
            else
            {
                progressText = Utils.StringFormat(TelmeTro.Dialog_SendProgress_ProgressText, itemCount.ToString());
            }

            if (!InvokeRequired)
            {
                m_lblProgressText.Text = progressText;
            }
            else
            {
                // Invoke is synchronous, so the worker waits until the label is updated.
                this.Invoke(new Action(() => m_lblProgressText.Text = progressText));
            }
        }

        private void updateCurrentTaskName(string taskName)
        {
            if (!InvokeRequired)
            {
                m_lblCurrentTaskName.Text = taskName;
            }
            else
            {
                this.Invoke(new Action(() => m_lblCurrentTaskName.Text = taskName));
            }
        }

        private void updateProgressBar(int completedCount, int totalCount)
        {
            // Computes the share of successful commands. totalCount must be non-zero, because
            // decimal.Divide throws DivideByZeroException for zero.
            decimal dividend = decimal.Divide(Convert.ToDecimal(completedCount), Convert.ToDecimal(totalCount));
            // Convert.ToInt16 rounds halves to even: 1 of 8 gives 12.5, which becomes 12; 3 of 8
            // gives 37.5, which becomes 38.
            short percent = Convert.ToInt16( Convert.ToInt16(dividend * 100) );

            if (!InvokeRequired) { 
                m_progressBar.Value = percent;
            }
            else
            {
                this.Invoke(new Action(() => m_progressBar.Value = percent));
            }
        }

        /// <summary>
        /// Switches to the summary panel and shows the exception message in the bold summary line.
        /// Any failure while doing so is swallowed, so this is the last fallback.
        /// </summary>
        private void showSummary(Exception ex)
        {
            try {
                Action showSummaryAction =  () =>
                {
                    this.SuspendLayout();
                    m_pnlProgress.Visible = false;
                    m_pnlSummary.Visible = true;
                    this.m_btnClose.Focus();
                    m_lblSummaryText.Text = Utils.StringFormat(TelmeTro.ErrMsg_SendingItemsToSharePoint, ex.Message);
                    this.ResumeLayout();
                };

                if (!InvokeRequired) {
                    showSummaryAction();
                }
                else{
                    this.Invoke(showSummaryAction);
                }
            }
            catch{
            }
        }

        private void showSummary()
        {
            try {
                bool noAccessToList = false;
                int titleBlankErrors = 0;
                int priorityOutOfRangeErrors = 0;
                int outOfResourcesErrors = 0;
                int topicCountAffected = 0;

                StringBuilder errStringBuilder = new StringBuilder();
                string priorityValue = "";
                // Tallies the queue's errors by code. For repeated priority errors, only the last
                // one's first data item is kept for the message.
                if (_commands.Errors != null && _commands.Errors.Count > 0)
                {
                    foreach (CommandError error in _commands.Errors.Items)
                    {
                        if (error.Error == CommandErrors.ErrorCode.BlankTitle)
                        {
                            titleBlankErrors++;
                        }
                        else if (error.Error == CommandErrors.ErrorCode.PriorityOutOfRange)
                        {
                            priorityValue = error.ErrorData[0].ToString();
                            priorityOutOfRangeErrors++;
                        }
                        else if (error.Error == CommandErrors.ErrorCode.ResourceCantBeTranslated)
                        {
                            outOfResourcesErrors++;
                        }
                        else if (error.Error == CommandErrors.ErrorCode.InsufficientAccess)
                        {
                            noAccessToList = true;
                        }
                    }
                }

                if (noAccessToList)
                {
                    // Unlike the other messages, this one is appended without the blank lines that
                    // follow the others.
                    errStringBuilder.Append(TelmeTro.ErrMsg_NoListWriteAccess);
                    topicCountAffected++;
                }

                if (titleBlankErrors > 0)
                {
                    if (titleBlankErrors == 1)
                    {
                        errStringBuilder.Append(TelmeTro.ErrMsg_SendToSp_TitleBlankSingular);
                    }
                    else
                    {
                        errStringBuilder.Append(Utils.StringFormat(TelmeTro.ErrMsg_SendToSp_TitleBlank, titleBlankErrors.ToString()));
                    }
                    errStringBuilder.Append(Environment.NewLine.ToString());
                    errStringBuilder.Append(Environment.NewLine.ToString());
                    topicCountAffected++;
                }

                if (priorityOutOfRangeErrors > 0)
                {
                    errStringBuilder.Append(Utils.StringFormat(TelmeTro.ErrMsg_SendToSp_PriorityOutofRange, priorityValue));
                    errStringBuilder.Append(Environment.NewLine.ToString());
                    errStringBuilder.Append(Environment.NewLine.ToString());
                    topicCountAffected++;
                }

                if (outOfResourcesErrors > 0)
                {
                    if (outOfResourcesErrors == 1)
                    {
                        errStringBuilder.Append(TelmeTro.ErrMsg_SendToSp_ResourcesNotSentSingular);
                    }
                    else
                    {
                        errStringBuilder.Append(Utils.StringFormat(TelmeTro.ErrMsg_SendToSp_ResourcesNotSent, outOfResourcesErrors.ToString()));
                    }
                    errStringBuilder.Append(Environment.NewLine.ToString());
                    errStringBuilder.Append(Environment.NewLine.ToString());
                    topicCountAffected++;
                }

                Action showSummaryAction = () =>
                {
                    this.SuspendLayout();

                    m_lblErrSummary.Text = errStringBuilder.ToString();
                    // The error label is hidden when no error messages were collected.
                    m_lblErrSummary.Visible = !String.IsNullOrEmpty(m_lblErrSummary.Text);

                    int createdTaskCount = _commandCountCompleted;
                    // A count of 0 or more than 1 uses the plural message; exactly 1 uses the
                    // singular message.
                    if (createdTaskCount == 0 || createdTaskCount > 1)
                    {
                        m_lblSummaryText.Text = Utils.StringFormat(TelmeTro.MsgXTasksSentToSp, createdTaskCount.ToString());
                    }
                    else
                    {
                        m_lblSummaryText.Text = Utils.StringFormat(TelmeTro.Msg1TaskSentToSp, createdTaskCount.ToString());
                    }

                    m_pnlProgress.Visible = false;
                    m_pnlSummary.Visible = true;
                    this.m_btnClose.Focus();

                    this.ResumeLayout();
                };

                if (!InvokeRequired)
                {
                    showSummaryAction();
                }
                else
                {
                    this.Invoke(showSummaryAction);
                }
            }
            catch( Exception ex )
            {
                // If tallying or display fails, the dialog falls back to the exception summary.
                showSummary(ex);
            }
        }

        private void DisposeMembers()
        {
            // The timer is stopped before disposal so a pending tick cannot fire on a disposed
            // timer.
            if (_uiDelayTimer != null)
            {
                _uiDelayTimer.Stop();
                _uiDelayTimer.Dispose();
                _uiDelayTimer = null;
            }
            if (_commands != null)
            {
                // Removing a new delegate instance works because delegates compare equal by target
                // and method. This detaches the form so the queue no longer calls into it.
                _commands.ExecutionFinished -= new ExecutionFinishedEventHandler(OnCommandsExecutionFinished);
                _commands.ChildCommandFinished -= new ChildCommandFinishedEventHandler(OnChildCommandFinished);
                _commands.ChildCommandStarted -= new ChildCommandStartedEventHandler(OnChildCommandStarted);
                _commands = null;
            }
        }
    }
}
