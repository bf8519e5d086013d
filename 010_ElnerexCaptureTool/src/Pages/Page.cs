/*
 * Base user control for the tool's pages, plus the kinds of captured content.
 */
using System.Windows.Forms;

namespace Elnerex.CaptureTool.Pages
{
    public enum CaptureType
    {
        Text,
        Link,
        Attachment,
        Image,
    }
    
    public partial class Page : UserControl
    {
        public Page()
        {
            InitializeComponent();
        }
    }
}
