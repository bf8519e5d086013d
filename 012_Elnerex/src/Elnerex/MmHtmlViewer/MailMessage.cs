using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// The mail dialog used when no mail program (Outlook) is installed: the user fills in the recipients,
    /// may edit subject and text, and Send hands the mail with its attachments to the mail delivery the host
    /// is set up with (its system.net/mailSettings).
    /// </summary>
    public class MailMessage : Form
    {
        private readonly MailAttachment[] _attachments;
        private readonly TextBox _toTextBox;
        private readonly TextBox _ccTextBox;
        private readonly TextBox _bccTextBox;
        private readonly TextBox _subjectTextBox;
        private readonly TextBox _bodyTextBox;

        public MailMessage(string subject, string body, MailAttachment[] attachments, IDictionary<string, MailRecipientType> recipients)
        {
            _attachments = attachments ?? new MailAttachment[0];
            recipients = recipients ?? new Dictionary<string, MailRecipientType>();

            _toTextBox = AddField("To:", 12, Addresses(recipients, MailRecipientType.To));
            _ccTextBox = AddField("Cc:", 40, Addresses(recipients, MailRecipientType.CC));
            _bccTextBox = AddField("Bcc:", 68, Addresses(recipients, MailRecipientType.BCC));
            _subjectTextBox = AddField("Subject:", 96, subject);
            AddField("Attached:", 124, string.Join("; ", _attachments.Select(a => a.FileName))).ReadOnly = true;
            _bodyTextBox = new TextBox { Multiline = true, Text = body, Location = new Point(12, 152), Size = new Size(456, 150), ScrollBars = ScrollBars.Vertical };
            var sendButton = new Button { Text = "Send", Location = new Point(312, 312), Size = new Size(75, 23) };
            var cancelButton = new Button { Text = MmHtmlViewer.CancelButton, DialogResult = DialogResult.Cancel, Location = new Point(393, 312), Size = new Size(75, 23) };
            sendButton.Click += SendButton_Click;

            Text = subject;
            ClientSize = new Size(480, 347);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = sendButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { _bodyTextBox, sendButton, cancelButton });
        }

        private static string Addresses(IDictionary<string, MailRecipientType> recipients, MailRecipientType type)
        {
            return string.Join(", ", recipients.Where(r => r.Value == type).Select(r => r.Key));
        }

        private TextBox AddField(string label, int top, string text)
        {
            var textBox = new TextBox { Text = text, Location = new Point(80, top), Size = new Size(388, 20) };
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), Size = new Size(66, 17) });
            Controls.Add(textBox);
            return textBox;
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (var message = new System.Net.Mail.MailMessage())
                using (var client = new SmtpClient())
                {
                    AddAddresses(message.To, _toTextBox.Text);
                    AddAddresses(message.CC, _ccTextBox.Text);
                    AddAddresses(message.Bcc, _bccTextBox.Text);
                    message.Subject = _subjectTextBox.Text;
                    message.Body = _bodyTextBox.Text;
                    foreach (MailAttachment attachment in _attachments)
                    {
                        message.Attachments.Add(new Attachment(attachment.Path) { Name = attachment.FileName });
                    }
                    client.Send(message);
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, exc.Message, MmHtmlViewer.MessageBoxTitle);
            }
        }

        private static void AddAddresses(MailAddressCollection addresses, string text)
        {
            foreach (string address in text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (address.Trim().Length > 0)
                    addresses.Add(address.Trim());
            }
        }
    }
}
