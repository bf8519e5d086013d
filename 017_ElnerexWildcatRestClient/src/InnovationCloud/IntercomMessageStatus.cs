namespace Elnerex.Wildcat.RestClient.InnovationCloud
{
    /// <summary>
    /// Value type used to report unread messages and announcements
    /// </summary>
    public struct IntercomMessageStatus
    {
        /// <summary>
        /// Whether the user has unread messages or not
        /// </summary>
        public bool HasUnreadMessages;

        /// <summary>
        /// Whether the user has unread announcements or not
        /// </summary>
        public bool HasUnreadAnnouncements;
    }
}
