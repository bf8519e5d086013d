// Stands in for the host's DocumentProperties: the map's hyperlink base (empty unless set).
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostDocumentProperties : DocumentProperties
    {
        public string CurrentHyperlinkBase { get; set; } = "";
    }
}
