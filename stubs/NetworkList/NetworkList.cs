// Stands in for the Windows Network List Manager type library (NETWORKLIST, COM class
// DCB00C01-570F-4A9B-8D69-199FDBA5723B), declared with the one member 012's HtmlViewerExportCommand reads.
// There is no COM here: creating the class from its CLSID fails and the caller keeps its default (connected).
namespace NETWORKLIST
{
    public interface NetworkListManager
    {
        /// <summary>Whether the machine has a connection to the internet.</summary>
        bool IsConnectedToInternet { get; }
    }
}
