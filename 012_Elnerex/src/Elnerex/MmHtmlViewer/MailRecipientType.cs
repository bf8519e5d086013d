/*
 * Enumerates the mail recipient kinds To, CC and BCC, numbered from 1.
 */
namespace Elnerex.MmHtmlViewer
{
    public enum MailRecipientType
    {
        To = 1,
        CC = 2,
        BCC = 3
    };
}
