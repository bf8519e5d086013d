using System.Windows.Forms;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// "Exporting file..." dialog shown modally while the transformation runs on a worker thread; the
    /// worker closes it through BeginInvoke when it is done.
    /// </summary>
    public class ShowProgressDialog : Form
    {
        private Label _progressLabel;
        private ProgressBar _progressBar;

        public ShowProgressDialog(string fileName)
        {
            InitializeComponent();
            Text = MmPlayerExport.ProgressDialogTitle;
            _progressLabel.Text = string.Format(MmPlayerExport.ProgressText, fileName);
            // The worker may finish and BeginInvoke before ShowDialog runs: the window handle exists from here on.
            CreateHandle();
        }

        private void InitializeComponent()
        {
            _progressLabel = new Label();
            _progressBar = new ProgressBar();
            SuspendLayout();
            _progressLabel.AutoSize = true;
            _progressLabel.Location = new System.Drawing.Point(12, 14);
            _progressBar.Location = new System.Drawing.Point(15, 40);
            _progressBar.Size = new System.Drawing.Size(320, 18);
            _progressBar.Style = ProgressBarStyle.Marquee;
            ClientSize = new System.Drawing.Size(350, 72);
            Controls.Add(_progressLabel);
            Controls.Add(_progressBar);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
