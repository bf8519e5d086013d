using System.Xml.Serialization;
using Elnerex.IO;

namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// This struct contains the current log entry tags
    /// </summary>
    internal struct LogXmlTag
    {
        /// <summary>
        /// Each buffered log entry is wrapped in these literal tags.
        /// </summary>
        internal const string LogEntryBeginTag = "<LogEntry>";
        internal const string LogEntryEndTag = "</LogEntry>";
    }
}
