using System.Windows.Forms;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// Asks in which format the map is sent: PDF (the default) or Flash. SelectedFormat is the file
    /// extension, "pdf" or "swf".
    /// </summary>
    public class SendFormatSelectionDialog : Form
    {
        private Label _promptLabel;
        private RadioButton _pdfRadioButton;
        private RadioButton _swfRadioButton;
        private Button _okButton;
        private Button _cancelButton;

        public SendFormatSelectionDialog(MindManager.Interop.Application application)
        {
            InitializeComponent();
            Text = MmPlayerExport.SendFormatDialogTitle;
            _promptLabel.Text = MmPlayerExport.SendFormatPrompt;
            _pdfRadioButton.Text = MmPlayerExport.FormatPdf;
            _swfRadioButton.Text = MmPlayerExport.FormatSwf;
            _okButton.Text = MmPlayerExport.OkButton;
            _cancelButton.Text = MmPlayerExport.CancelButton;

            // Centered on the host's window.
            StartPosition = FormStartPosition.Manual;
            Left = application.Left + (application.Width - Width) / 2;
            Top = application.Top + (application.Height - Height) / 2;
        }

        public string SelectedFormat
        {
            get { return _swfRadioButton.Checked ? "swf" : "pdf"; }
        }

        private void InitializeComponent()
        {
            _promptLabel = new Label();
            _pdfRadioButton = new RadioButton();
            _swfRadioButton = new RadioButton();
            _okButton = new Button();
            _cancelButton = new Button();
            SuspendLayout();
            _promptLabel.AutoSize = true;
            _promptLabel.Location = new System.Drawing.Point(12, 12);
            _pdfRadioButton.AutoSize = true;
            _pdfRadioButton.Checked = true;
            _pdfRadioButton.Location = new System.Drawing.Point(24, 36);
            _swfRadioButton.AutoSize = true;
            _swfRadioButton.Location = new System.Drawing.Point(24, 60);
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new System.Drawing.Point(112, 92);
            _okButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new System.Drawing.Point(193, 92);
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            ClientSize = new System.Drawing.Size(280, 127);
            Controls.Add(_promptLabel);
            Controls.Add(_pdfRadioButton);
            Controls.Add(_swfRadioButton);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
