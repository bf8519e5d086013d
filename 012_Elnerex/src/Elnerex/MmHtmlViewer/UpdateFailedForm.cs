using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// Shown when the viewer template could not be checked or downloaded: Try Again (Retry) checks again,
    /// Use Local (OK) exports with the template on this computer, Cancel stops the export.
    /// </summary>
    public class UpdateFailedForm : Form
    {
        public UpdateFailedForm(string errorMessage)
        {
            var captionLabel = new Label { Text = MmHtmlViewer.UpdateFailedCaption, AutoSize = true, Location = new Point(12, 14) };
            var errorLabel = new Label { Text = errorMessage, Location = new Point(12, 38), Size = new Size(396, 60) };
            var tryAgainButton = new Button { Text = MmHtmlViewer.TryAgainButton, TabIndex = 1, DialogResult = DialogResult.Retry, Location = new Point(132, 108), Size = new Size(90, 23) };
            var useLocalButton = new Button { Text = MmHtmlViewer.UseLocalButton, TabIndex = 0, DialogResult = DialogResult.OK, Location = new Point(228, 108), Size = new Size(90, 23) };
            var cancelButton = new Button { Text = MmHtmlViewer.CancelButton, TabIndex = 2, DialogResult = DialogResult.Cancel, Location = new Point(324, 108), Size = new Size(84, 23) };

            Text = MmHtmlViewer.MessageBoxTitle;
            ClientSize = new Size(420, 143);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = useLocalButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { captionLabel, errorLabel, tryAgainButton, useLocalButton, cancelButton });
        }
    }
}
