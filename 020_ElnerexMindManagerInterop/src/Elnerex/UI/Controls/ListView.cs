namespace Elnerex.UI.Controls
{
    /// <summary>
    /// List view drawn double-buffered, so check lists redraw without flicker.
    /// </summary>
    public class ListView : System.Windows.Forms.ListView
    {
        public ListView()
        {
            DoubleBuffered = true;
        }
    }
}
