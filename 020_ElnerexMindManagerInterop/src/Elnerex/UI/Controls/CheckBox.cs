using System.Drawing;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Check box whose auto size can also shrink to the width it is given, wrapping its text.
    /// </summary>
    public class CheckBox : System.Windows.Forms.CheckBox
    {
        public enum ButtonAutoSizeMode
        {
            /// <summary>The box grows to fit its text on one line (the Windows Forms behaviour).</summary>
            GrowOnly,
            /// <summary>The box takes the width it is offered and wraps its text to it.</summary>
            GrowAndShrink,
        }

        public ButtonAutoSizeMode AutoSizeMode { get; set; } = ButtonAutoSizeMode.GrowOnly;

        public override Size GetPreferredSize(Size proposedSize)
        {
            return AutoSizeMode == ButtonAutoSizeMode.GrowAndShrink
                ? WrappingButton.PreferredSize(this, proposedSize, base.GetPreferredSize(proposedSize))
                : base.GetPreferredSize(proposedSize);
        }
    }

    /// <summary>
    /// Size of a check box or radio button whose text wraps to the offered width.
    /// </summary>
    internal static class WrappingButton
    {
        internal static Size PreferredSize(ButtonBase button, Size proposedSize, Size oneLine)
        {
            if (proposedSize.Width <= 0 || proposedSize.Width >= int.MaxValue / 2 || oneLine.Width <= proposedSize.Width)
                return oneLine;
            int glyph = SystemInformation.MenuCheckSize.Width + 6 + button.Padding.Horizontal;
            Size text = TextRenderer.MeasureText(button.Text, button.Font, new Size(proposedSize.Width - glyph, int.MaxValue), TextFormatFlags.WordBreak);
            return new Size(proposedSize.Width, System.Math.Max(oneLine.Height, text.Height + button.Padding.Vertical));
        }
    }
}
