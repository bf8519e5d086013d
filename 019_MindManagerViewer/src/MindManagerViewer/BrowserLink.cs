namespace MindManagerViewer
{
    /// <summary>
    /// A link the viewer pane shows: a topic's hyperlink (Url is its address) or attachment (Url is the
    /// downloaded file), with the document and topic it belongs to and its place in the pane's list.
    /// </summary>
    public class BrowserLink
    {
        public BrowserLink(string url, string name, BrowserLinkType type, string documentGuid, string topicGuid,
                           int numberInBrowser, int attachmentIndex, string linkGuid)
        {
            Url = url;
            Name = name;
            Type = type;
            DocumentGuid = documentGuid;
            TopicGuid = topicGuid;
            NumberInBrowser = numberInBrowser;
            AttachmentIndex = attachmentIndex;
            LinkGuid = linkGuid;
        }

        public string Url { get; }
        /// <summary>The whole address for a hyperlink, the file name for an attachment.</summary>
        public string Name { get; }
        public BrowserLinkType Type { get; }
        public string DocumentGuid { get; }
        public string TopicGuid { get; }
        /// <summary>The link's position in the pane's address list.</summary>
        public int NumberInBrowser { get; set; }
        /// <summary>The 1-based attachment of the topic; -1 when not known.</summary>
        public int AttachmentIndex { get; }
        /// <summary>The attachment's GUID; null for a hyperlink.</summary>
        public string LinkGuid { get; }

        /// <summary>The address list shows the link's name.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
