using System.Drawing;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Radio button whose auto size can also shrink to the width it is given, wrapping its text.
    /// </summary>
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        public enum ButtonAutoSizeMode
        {
            GrowOnly,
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
}
