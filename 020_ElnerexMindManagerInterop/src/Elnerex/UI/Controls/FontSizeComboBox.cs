using System.Globalization;
using System.Linq;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Editable list of font sizes. 0 stands for "default"; a typed size is read from the text.
    /// </summary>
    public class FontSizeComboBox : ComboBox
    {
        private static readonly float[] s_sizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        private class SizeItem
        {
            internal float Size;
            internal string Text;
            public override string ToString() => Text;
        }

        public FontSizeComboBox()
        {
            Items.Add(new SizeItem { Size = 0, Text = "Default" });
            foreach (float size in s_sizes)
                Items.Add(new SizeItem { Size = size, Text = size.ToString(CultureInfo.CurrentCulture) });
        }

        /// <summary>The chosen or typed size in points; 0 for "default" or text that is no size.</summary>
        public new float SelectedValue
        {
            get
            {
                if (SelectedItem is SizeItem item)
                    return item.Size;
                return float.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out float size) && size > 0 ? size : 0;
            }
            set
            {
                SizeItem item = Items.Cast<SizeItem>().FirstOrDefault(i => i.Size == value);
                if (item != null)
                    SelectedItem = item;
                else
                {
                    SelectedIndex = -1;
                    Text = value.ToString(CultureInfo.CurrentCulture);
                }
            }
        }
    }
}
