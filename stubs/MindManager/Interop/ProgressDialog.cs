// Stands in for the host's ProgressDialog (the host's runtime helpers, MindManager.Interop.RuntimeHelpers):
// a modal window that runs an add-in's BackgroundWorker, shows the progress texts it reports and closes when
// the work ends (OK when it finished, Cancel when it failed or was cancelled). The stand-in opens no file
// afterwards: UserSelection stays None.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MindManager.Interop.RuntimeHelpers.Implementation
{
    public class ProgressDialog : Form
    {
        public enum UserSelectedOption
        {
            None,
            OpenDocument,
            OpenFolder
        }

        private readonly Label _text = new Label { Location = new Point(12, 12), Size = new Size(380, 48) };
        private readonly ProgressBar _bar = new ProgressBar { Location = new Point(12, 64), Size = new Size(380, 20) };
        private readonly Button _cancel = new Button { Text = "Cancel", Location = new Point(302, 92), Size = new Size(90, 26) };
        private BackgroundWorker _worker;

        public ProgressDialog()
        {
            Text = "Progress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(404, 128);
            ShowInTaskbar = false;
            _cancel.Click += (s, e) => _worker?.CancelAsync();
            Controls.AddRange(new Control[] { _text, _bar, _cancel });
        }

        /// <summary>Whether the dialog may offer to open the file or its folder when the work is done.</summary>
        public bool IsOpenUiEnabled { get; set; }

        public UserSelectedOption UserSelection { get; private set; } = UserSelectedOption.None;

        public void Initialize(BackgroundWorker worker)
        {
            _worker = worker;
            _worker.ProgressChanged += OnProgressChanged;
            _worker.RunWorkerCompleted += OnCompleted;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _worker.RunWorkerAsync();
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _bar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            if (e.UserState is string text)
            {
                _text.Text = text;
                Console.WriteLine("progress dialog: " + text.Replace("\n", " "));
            }
        }

        private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Console.WriteLine("progress dialog: the work failed: " + e.Error.Message);
            }
            Console.WriteLine("progress dialog closed ({0}; open offered: {1})", e.Error == null && !e.Cancelled ? "done" : "not done", IsOpenUiEnabled);
            DialogResult = e.Error == null && !e.Cancelled ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
