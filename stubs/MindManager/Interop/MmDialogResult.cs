// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.

namespace Elnerex.MindManager.Interop
{
    /// <summary>What the host's file dialog's Show answers.</summary>
    public enum MmDialogResult
    {
        mmDialogResultCancel = 0,
        mmDialogResultOk = 1
    }
}
