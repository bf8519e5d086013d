// Stands in for the viewer add-in's (019) link type, which 019's Browser.cs (linked here for IViewer)
// names but no file of the first commit holds; nothing in this part calls it.
namespace MindManagerViewer
{
    public class BrowserLink
    {
    }
}
