// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro.UI_Components
{
    public class CustomListView : System.Windows.Forms.ListView
    {
    }
    public class SPSiteBrowser : System.Windows.Forms.UserControl
    {
    }
    public class SPListViewBrowser : System.Windows.Forms.UserControl
    {
    }
    public class frmOptionPane : System.Windows.Forms.UserControl
    {
    }
}
