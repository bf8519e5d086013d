// Stands in for the host's ExternalDocument: maps in the stand-in are always loaded.
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostExternalDocument : ExternalDocument
    {
        public bool IsLoading => false;
        public bool IsExternal => false;
    }
}
