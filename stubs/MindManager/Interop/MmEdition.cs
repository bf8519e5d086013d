// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
namespace Elnerex.MindManager.Interop
{
    /// <summary>The host's edition (009's Connect keeps one in a field; no member is read).</summary>
    public enum MmEdition
    {
    }
}
