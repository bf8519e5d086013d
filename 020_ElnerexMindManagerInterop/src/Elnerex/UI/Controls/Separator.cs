using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// A horizontal divider line: one colour, or two tones (upper half, lower half).
    /// </summary>
    public class Separator : Control
    {
        public enum DividerDrawStyle
        {
            Single,
            TwoTone,
        }

        private Color m_dividerColor = SystemColors.ControlDark;
        private Color m_dividerColor2 = SystemColors.ControlLightLight;
        private DividerDrawStyle m_dividerStyle = DividerDrawStyle.Single;
        private int m_thickness = 1;

        public Separator()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
            Height = 2;
        }

        public Color DividerColor
        {
            get => m_dividerColor;
            set { m_dividerColor = value; Invalidate(); }
        }

        public Color DividerColor2
        {
            get => m_dividerColor2;
            set { m_dividerColor2 = value; Invalidate(); }
        }

        public DividerDrawStyle DividerStyle
        {
            get => m_dividerStyle;
            set { m_dividerStyle = value; Invalidate(); }
        }

        /// <summary>Height of the line in pixels.</summary>
        public int Thickness
        {
            get => m_thickness;
            set
            {
                m_thickness = System.Math.Max(1, value);
                Height = System.Math.Max(Height, m_thickness);
                Invalidate();
            }
        }

        protected override Size DefaultSize => new Size(100, 2);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int top = (ClientSize.Height - m_thickness) / 2;
            if (m_dividerStyle == DividerDrawStyle.TwoTone && m_thickness > 1)
            {
                int upper = m_thickness / 2;
                using (var brush = new SolidBrush(m_dividerColor))
                    e.Graphics.FillRectangle(brush, 0, top, ClientSize.Width, upper);
                using (var brush = new SolidBrush(m_dividerColor2))
                    e.Graphics.FillRectangle(brush, 0, top + upper, ClientSize.Width, m_thickness - upper);
            }
            else
            {
                using (var brush = new SolidBrush(m_dividerColor))
                    e.Graphics.FillRectangle(brush, 0, top, ClientSize.Width, m_thickness);
            }
        }
    }
}
