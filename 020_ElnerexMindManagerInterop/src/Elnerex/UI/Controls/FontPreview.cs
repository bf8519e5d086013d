using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Shows a sample text in the chosen font family, size and style, in its fore and back colours.
    /// </summary>
    public class FontPreview : Control
    {
        public FontPreview()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public string FontFamilyName { get; set; } = SystemFonts.DefaultFont.FontFamily.Name;

        public float FontSize { get; set; } = SystemFonts.DefaultFont.Size;

        public FontStyle FontStyle { get; set; } = FontStyle.Regular;

        /// <summary>The text shown; "AaBbYyZz" when empty.</summary>
        public override string Text
        {
            get => base.Text;
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            string sample = string.IsNullOrEmpty(Text) ? "AaBbYyZz" : Text;
            using (var font = new Font(FontFamilyName, FontSize > 0 ? FontSize : Font.Size, FontStyle))
                TextRenderer.DrawText(e.Graphics, sample, font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
