using System.Windows.Forms;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// Tells the user that the Java runtime the export needs is missing or too old.
    /// </summary>
    public class JreErrorDialog : Form
    {
        private Label _errorLabel;
        private Button _okButton;

        public JreErrorDialog(string errorText)
        {
            InitializeComponent();
            Text = MmPlayerExport.JreErrorDialogTitle;
            _errorLabel.Text = errorText;
            _okButton.Text = MmPlayerExport.OkButton;
        }

        private void InitializeComponent()
        {
            _errorLabel = new Label();
            _okButton = new Button();
            SuspendLayout();
            _errorLabel.Location = new System.Drawing.Point(12, 12);
            _errorLabel.Size = new System.Drawing.Size(336, 48);
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new System.Drawing.Point(273, 68);
            _okButton.Size = new System.Drawing.Size(75, 23);
            ClientSize = new System.Drawing.Size(360, 103);
            Controls.Add(_errorLabel);
            Controls.Add(_okButton);
            AcceptButton = _okButton;
            CancelButton = _okButton;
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
