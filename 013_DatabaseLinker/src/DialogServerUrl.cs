using System;
using System.Windows.Forms;

namespace DatabaseLinker
{
    /// <summary>
    /// Asks for the server address of a connection; Url holds it after OK.
    /// </summary>
    internal class DialogServerUrl : Form
    {
        private readonly TextBox textBox_Url;

        public string Url
        {
            get { return textBox_Url.Text; }
        }

        public DialogServerUrl(string url)
        {
            Text = Properties.Resources.DialogServerUrlTitle;
            Width = 420;
            Height = 150;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var label = new Label { Name = "label_Location", Text = string.Format(Properties.Resources.DialogServerUrlLocation, string.Empty), Left = 10, Top = 10, Width = 390 };
            textBox_Url = new TextBox { Name = "textBox_Url", Text = url, Left = 10, Top = 35, Width = 390 };
            var ok = new Button { Name = "button_OK", Text = Properties.Resources.DialogServerUrlOk, Left = 240, Top = 70, DialogResult = DialogResult.OK };
            var cancel = new Button { Name = "button_Cancel", Text = Properties.Resources.DialogServerUrlCancel, Left = 325, Top = 70, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { label, textBox_Url, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
