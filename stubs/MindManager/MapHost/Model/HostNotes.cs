// Stands in for the host's Notes of a topic: plain text kept in the topic (NotesText), also read and written as
// XHTML; RTF and the notes editor's members are not supported.
using System;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostNotes : Notes
    {
        private readonly HostTopic _topic;

        public HostNotes(HostTopic topic)
        {
            _topic = topic;
        }

        public bool IsValid => true;
        public string Text { get => _topic.NotesText; set => _topic.NotesText = value ?? ""; }
        public bool IsEmpty => _topic.NotesText.Length == 0;
        public void Commit() { }
        public void Delete() => _topic.NotesText = "";
        public void Insert(string pText) => _topic.NotesText += pText;
        public bool ReadOnly { get; set; }

        public string TextRTF { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int CursorPosition { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public TextFont Font { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Color TextColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        /// <summary>The plain notes as XHTML (a paragraph a line); set, the text of the XHTML is kept.</summary>
        public string TextXHTML
        {
            get => "<html xmlns=\"http://www.w3.org/1999/xhtml\"><body>" + string.Concat(Array.ConvertAll(_topic.NotesText.Replace("\r\n", "\n").Split('\n'),
                line => "<p>" + System.Security.SecurityElement.Escape(line) + "</p>")) + "</body></html>";
            set => _topic.NotesText = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(
                System.Text.RegularExpressions.Regex.Replace(value ?? "", "</p>|<br\\s*/?>", "\n"), "<[^>]+>", "")).Trim('\n');
        }
        public string SelectedText { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public void SetSelection(int startPosition, int endPosition) { throw new NotSupportedException(); }
        public int Find(string pPattern, int MmFindFlags = 0) { throw new NotSupportedException(); }
        public void InsertImageHyperlink(string pUrl, string pPath, string pTarget = "") { throw new NotSupportedException(); }
        public string ExportToXhtml(string pTopicId, string pImageFolderPath, string pRelativeImageFolderPath) { throw new NotSupportedException(); }
        public string ExportToValidatedXhtml(string pTopicId, string pImageFolderPath, string pRelativeImageFolderPath) { throw new NotSupportedException(); }
        public void AppendRtf(string pText) { throw new NotSupportedException(); }
        public void InternalizeImages() { throw new NotSupportedException(); }
    }
}
