using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// Creates the e-mail that sends an exported file: a new, unsent message (X-Unsent, .eml) with the file
    /// attached, saved beside the file and handed to the user's mail program to address and send.
    /// </summary>
    internal static class Mailer
    {
        /// <summary>Creates the message for the file and returns the path of the saved message.</summary>
        public static string CreateEmail(string attachmentPath)
        {
            return CreateEmail(attachmentPath, MailType.PlainText);
        }

        private static string CreateEmail(string attachmentPath, MailType mailType)
        {
            string fileName = Path.GetFileName(attachmentPath);
            string boundary = "----=_Part_" + Guid.NewGuid().ToString("N");
            var message = new StringBuilder();
            message.Append("X-Unsent: 1\r\n");
            message.Append("Subject: ").Append(EncodeHeader(fileName)).Append("\r\n");
            message.Append("MIME-Version: 1.0\r\n");
            message.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");

            message.Append("--").Append(boundary).Append("\r\n");
            message.Append(mailType == MailType.HTML ? "Content-Type: text/html; charset=utf-8\r\n" : "Content-Type: text/plain; charset=utf-8\r\n");
            message.Append("Content-Transfer-Encoding: base64\r\n\r\n");
            message.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format(MmPlayerExport.MailBody, fileName)),
                Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");

            message.Append("--").Append(boundary).Append("\r\n");
            string contentType = Path.GetExtension(fileName).Equals(".pdf", StringComparison.OrdinalIgnoreCase)
                ? "application/pdf" : "application/x-shockwave-flash";
            message.Append("Content-Type: ").Append(contentType).Append("; name=\"").Append(EncodeHeader(fileName)).Append("\"\r\n");
            message.Append("Content-Transfer-Encoding: base64\r\n");
            message.Append("Content-Disposition: attachment; filename=\"").Append(EncodeHeader(fileName)).Append("\"\r\n\r\n");
            message.Append(Convert.ToBase64String(File.ReadAllBytes(attachmentPath), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            message.Append("--").Append(boundary).Append("--\r\n");

            string messagePath = Path.ChangeExtension(attachmentPath, ".eml");
            File.WriteAllText(messagePath, message.ToString(), Encoding.ASCII);

            try
            {
                // The mail program registered for .eml opens the message for the user to send.
                Process.Start(messagePath);
            }
            catch (Win32Exception)
            {
                // no mail program: the message stays saved
            }
            return messagePath;
        }

        private static string EncodeHeader(string text)
        {
            foreach (char c in text)
            {
                if (c > 127)
                    return "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";
            }
            return text;
        }
    }
}
