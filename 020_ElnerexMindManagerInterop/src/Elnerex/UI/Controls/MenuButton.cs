using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// A button that opens its menu under itself when clicked, optionally drawing a drop-down arrow.
    /// </summary>
    public class MenuButton : Button
    {
        private bool m_showMenuArrow;

        public ContextMenuStrip Menu { get; set; }

        public bool ShowMenuArrow
        {
            get => m_showMenuArrow;
            set { m_showMenuArrow = value; Invalidate(); }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Menu?.Show(this, new Point(0, Height));
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (!m_showMenuArrow)
                return;
            int x = ClientSize.Width - 12, y = ClientSize.Height / 2 - 1;
            Color color = Enabled ? ForeColor : SystemColors.GrayText;
            using (var brush = new SolidBrush(color))
                pevent.Graphics.FillPolygon(brush, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }
    }
}
