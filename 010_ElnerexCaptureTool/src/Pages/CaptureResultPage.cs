/*
 * Shows the outcome of a capture as an icon, a heading, an optional error text and two buttons,
 * and reports the pressed button through ResultEvent. The same two buttons mean different things:
 * on success they raise CaptureMore and ViewQueue, on failure StartOver and TryAgain. The
 * constructor and SetPageState both store IsSuccessPage and ErrorComment before calling
 * InitializeFromResources, which relabels the controls and ends in ResizeButtons so both buttons
 * share one size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.CaptureTool.Pages
{
    /// <summary>
    /// Each button raises one of two values, picked by IsSuccessPage when it is clicked.
    /// </summary>
    public enum ResultState
    {
        TryAgain,
        StartOver,
        ViewQueue,
        CaptureMore,
    }

    public class ResultStateArgs : EventArgs
    {
        public ResultStateArgs(ResultState resultState)
        {
            this.ResultState = resultState;
        }

        public ResultState ResultState { get; private set; }
    }

    public partial class CaptureResultPage : Page
    {
        /// <summary>
        /// Recorded from the new-capture button on the first InitializeFromResources call; later
        /// calls reset both buttons to it.
        /// </summary>
        private Size m_initButtonSize = Size.Empty;

        /// <summary>
        /// Declared as a plain EventHandler, but the args passed are always ResultStateArgs, so
        /// handlers cast e to read the state.
        /// </summary>
        public event EventHandler ResultEvent;

        public bool IsSuccessPage { get; private set; }

        public string ErrorComment { get; private set; }

        private void OnButtonClick(object sender, EventArgs e)
        {
            var button = sender as Button;
            // The new-capture button maps to CaptureMore or StartOver; the queue button maps to
            // ViewQueue or TryAgain.
            if (button == m_newCaptureButton)
            {
                var resultState = new ResultStateArgs(IsSuccessPage ? ResultState.CaptureMore : ResultState.StartOver);
                this.ResultEvent?.Invoke(this, resultState);
            }
            else if (button == m_queueButton)
            {
                var resultState = new ResultStateArgs(IsSuccessPage ? ResultState.ViewQueue : ResultState.TryAgain);
                this.ResultEvent?.Invoke(this, resultState);
            }
        }

        /// <summary>
        /// InitializeComponent must run before InitializeFromResources, which reads the controls
        /// and the two properties set just above.
        /// </summary>
        public CaptureResultPage(bool isSuccessPage, string errorComment = null)
        {
            this.IsSuccessPage = isSuccessPage;
            this.ErrorComment = errorComment;
            InitializeComponent();
            InitializeFromResources(true);
        }

        public void SetPageState(bool success, string error = null)
        {
            this.IsSuccessPage = success;
            this.ErrorComment = error;

            // The state is stored on the calling thread; only the control updates go through
            // Invoke, which waits until they finish.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { InitializeFromResources(); }));
            }
            else
            {
                InitializeFromResources();
            }
        }

        private void InitializeFromResources(bool firstCall = false)
        {
            if (firstCall)
            {
                m_initButtonSize = m_newCaptureButton.Size;
            }
            else
            {
                // Clearing the text and restoring the first size lets the auto-sized buttons fit
                // the new labels instead of keeping a width grown for an earlier, longer one.
                m_queueButton.Text = string.Empty;
                m_queueButton.Size = m_initButtonSize;
                m_newCaptureButton.Text = string.Empty;
                m_newCaptureButton.Size = m_initButtonSize;
            }
            
            if (IsSuccessPage)
            {
                m_resultDescriptionLabel.Text = Properties.Resources.CaptureSuccess;
                m_errorCommentLabel.Text = string.Empty;
                m_queueButton.Visible = true;

                m_queueButton.Text = Properties.Resources.ViewQueue;
                m_newCaptureButton.Text = Properties.Resources.CaptureMore;
                m_resultIconPictureBox.Image = Properties.Resources.Success;
            }
            else
            {
                // An exact match with this resource hides the queue button, leaving only
                // StartOver; its text is left as it was.
                if (ErrorComment == Properties.Resources.DisabledByAdminControl)
                {
                    m_resultDescriptionLabel.Text = Properties.Resources.CaptureFail;
                    m_queueButton.Visible = false;
                }
                else
                {
                    m_resultDescriptionLabel.Text = Properties.Resources.CaptureFailTryAgain;
                    m_queueButton.Text = Properties.Resources.TryAgain;
                    m_queueButton.Visible = true;
                }
                
                m_errorCommentLabel.Text = ErrorComment;
                m_newCaptureButton.Text = Properties.Resources.StartOver;
                m_resultIconPictureBox.Image = Properties.Resources.Error;
            }

            ResizeButtons();
        }

        private void ResizeButtons()
        {
            // For example 135x35 and 150x35 both become 150x35; each dimension takes the larger
            // value separately.
            if (m_queueButton.Size != m_newCaptureButton.Size)
            {
                Size size = Size.Empty;
                size.Width = Math.Max(m_queueButton.Width, m_newCaptureButton.Width);
                size.Height = Math.Max(m_queueButton.Height, m_newCaptureButton.Height);
                m_queueButton.Size = size;
                m_newCaptureButton.Size = size; 
            }
        }

    }
}
