using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI
{
    public static class FormExtensions
    {
        /// <summary>
        /// Shows the form as a dialog just under the anchor control (kept on the anchor's screen).
        /// </summary>
        public static DialogResult ShowDialog(this Form form, IWin32Window owner, Control anchor)
        {
            if (anchor != null && anchor.IsHandleCreated)
            {
                Point below = anchor.PointToScreen(new Point(0, anchor.Height));
                Rectangle area = Screen.FromControl(anchor).WorkingArea;
                int x = System.Math.Max(area.Left, System.Math.Min(below.X, area.Right - form.Width));
                int y = below.Y + form.Height <= area.Bottom ? below.Y : System.Math.Max(area.Top, anchor.PointToScreen(Point.Empty).Y - form.Height);
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(x, y);
            }
            return form.ShowDialog(owner);
        }
    }
}
