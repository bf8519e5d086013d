// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.

namespace Elnerex.MindManager.Interop
{
    /// <summary>The views a map is shown in (Document.ActiveViewMode).</summary>
    public enum MmViewMode
    {
        mmViewMode_OriginalMap = 1,
        mmViewMode_Present = 2
    }
}
