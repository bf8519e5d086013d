using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// Shown once an export succeeded: names the exported file and, when opening is offered, opens it.
    /// </summary>
    public class ShowOpenFileDialog : Form
    {
        private readonly string _filePath;
        private Label _statusLabel;
        private Label _fileNameLabel;
        private Button _openButton;
        private Button _closeButton;

        public ShowOpenFileDialog(string fileName, string filePath, bool showOpenUi)
        {
            _filePath = filePath;
            InitializeComponent();
            Text = MmPlayerExport.OpenFileDialogTitle;
            _statusLabel.Text = MmPlayerExport.ExportCompleted;
            _fileNameLabel.Text = fileName;
            _openButton.Text = MmPlayerExport.OpenButton;
            _openButton.Visible = showOpenUi;
            _closeButton.Text = MmPlayerExport.CloseButton;
        }

        private void OnOpenClick(object sender, System.EventArgs e)
        {
            try
            {
                // Opens the file with the program the system associates with it.
                Process.Start(_filePath);
            }
            catch (Win32Exception)
            {
                // no program for the file: the folder holding it
                Process.Start(Path.GetDirectoryName(_filePath));
            }
            Close();
        }

        private void InitializeComponent()
        {
            _statusLabel = new Label();
            _fileNameLabel = new Label();
            _openButton = new Button();
            _closeButton = new Button();
            SuspendLayout();
            _statusLabel.AutoSize = true;
            _statusLabel.Location = new System.Drawing.Point(12, 14);
            _fileNameLabel.AutoSize = true;
            _fileNameLabel.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
            _fileNameLabel.Location = new System.Drawing.Point(12, 34);
            _closeButton.DialogResult = DialogResult.Cancel;
            _closeButton.Location = new System.Drawing.Point(256, 60);
            _closeButton.Size = new System.Drawing.Size(75, 23);
            _closeButton.TabIndex = 0;
            _openButton.Location = new System.Drawing.Point(175, 60);
            _openButton.Size = new System.Drawing.Size(75, 23);
            _openButton.TabIndex = 1;
            _openButton.Click += OnOpenClick;
            ClientSize = new System.Drawing.Size(343, 95);
            Controls.Add(_statusLabel);
            Controls.Add(_fileNameLabel);
            Controls.Add(_openButton);
            Controls.Add(_closeButton);
            AcceptButton = _closeButton;
            CancelButton = _closeButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
