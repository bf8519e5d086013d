namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// A file attached to a mail: the name the recipient sees and the path of the file to attach.
    /// </summary>
    public class MailAttachment
    {
        public MailAttachment(string fileName, string path)
        {
            FileName = fileName;
            Path = path;
        }

        public string FileName { get; private set; }
        public string Path { get; private set; }
    }
}
