using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// A form without a caption, framed by a one-pixel line; its content (for example a wizard
    /// header) moves it. The edges resize it where the system asks for hit-testing.
    /// </summary>
    public class ThinForm : Form
    {
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 1, HTLEFT = 10, HTRIGHT = 11, HTTOP = 12, HTTOPLEFT = 13, HTTOPRIGHT = 14, HTBOTTOM = 15, HTBOTTOMLEFT = 16, HTBOTTOMRIGHT = 17;
        private const int c_grip = 6;

        public ThinForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            Padding = new Padding(1);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(SystemColors.WindowFrame))
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_NCHITTEST && (int)m.Result == HTCLIENT)
            {
                long lParam = m.LParam.ToInt64();
                Point p = PointToClient(new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF)));
                bool left = p.X < c_grip, right = p.X >= ClientSize.Width - c_grip;
                bool top = p.Y < c_grip, bottom = p.Y >= ClientSize.Height - c_grip;
                int hit = top ? (left ? HTTOPLEFT : right ? HTTOPRIGHT : HTTOP)
                    : bottom ? (left ? HTBOTTOMLEFT : right ? HTBOTTOMRIGHT : HTBOTTOM)
                    : left ? HTLEFT : right ? HTRIGHT : HTCLIENT;
                m.Result = (System.IntPtr)hit;
            }
        }
    }
}
