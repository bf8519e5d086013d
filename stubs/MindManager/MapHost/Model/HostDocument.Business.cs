// Stands in for the host's Document: transactions and document bars (see HostEvents.cs, HostPanes.cs).
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostDocument
    {
        public HostDocumentBars HostDocumentBars { get; } = new HostDocumentBars();
        public DocumentBars DocumentBars => HostDocumentBars;
        public Transaction NewTransaction(string pUndoCaption) => new HostTransaction(this);
    }
}
