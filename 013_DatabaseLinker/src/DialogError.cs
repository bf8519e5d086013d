using System;
using System.Windows.Forms;

namespace DatabaseLinker
{
    /// <summary>
    /// Shows a database error: the message, and one line per header with its value.
    /// </summary>
    internal class DialogError : Form
    {
        public DialogError(string message, string[] headers, string[] values)
        {
            Text = DatabaseLinker.DialogTitle;
            Width = 560;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            var text = new TextBox { Name = "textBox_Error", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
            string details = message;
            for (int i = 0; i < headers.Length && i < values.Length; i++)
            {
                details += Environment.NewLine + Environment.NewLine + headers[i] + ": " + values[i];
            }
            text.Text = details;
            var ok = new Button { Name = "button_OK", Text = Properties.Resources.DialogConnectionOk, Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(text);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
