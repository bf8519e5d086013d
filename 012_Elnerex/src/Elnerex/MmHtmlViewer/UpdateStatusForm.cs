using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// Shown while the viewer template is checked for updates (and downloaded); the export command closes it
    /// with OK when the check is done. Cancel stops the export.
    /// </summary>
    public class UpdateStatusForm : Form
    {
        public UpdateStatusForm()
        {
            var statusLabel = new Label { Text = MmHtmlViewer.UpdateStatus, AutoSize = true, Location = new Point(12, 16) };
            var cancelButton = new Button { Text = MmHtmlViewer.CancelButton, DialogResult = DialogResult.Cancel, Location = new Point(236, 48), Size = new Size(75, 23) };

            Text = MmHtmlViewer.MessageBoxTitle;
            ClientSize = new Size(323, 83);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            CancelButton = cancelButton;
            Controls.Add(statusLabel);
            Controls.Add(cancelButton);
        }
    }
}
