using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Drop-down list of font styles, each drawn in its style. (FontStyle)(-1) stands for "default".
    /// </summary>
    public class FontStyleComboBox : ComboBox
    {
        private class StyleItem
        {
            internal FontStyle Style;
            internal string Text;
            public override string ToString() => Text;
        }

        public FontStyleComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.Add(new StyleItem { Style = (FontStyle)(-1), Text = "Default" });
            Items.Add(new StyleItem { Style = FontStyle.Regular, Text = "Regular" });
            Items.Add(new StyleItem { Style = FontStyle.Bold, Text = "Bold" });
            Items.Add(new StyleItem { Style = FontStyle.Italic, Text = "Italic" });
            Items.Add(new StyleItem { Style = FontStyle.Bold | FontStyle.Italic, Text = "Bold Italic" });
        }

        /// <summary>The chosen style; (FontStyle)(-1) for the "default" entry.</summary>
        public new FontStyle SelectedValue
        {
            get => (SelectedItem as StyleItem)?.Style ?? (FontStyle)(-1);
            set => SelectedItem = Items.Cast<StyleItem>().FirstOrDefault(i => i.Style == value) ?? Items[0];
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && Items[e.Index] is StyleItem item)
            {
                FontStyle style = (int)item.Style < 0 ? FontStyle.Regular : item.Style;
                using (var font = new Font(Font, style))
                    TextRenderer.DrawText(e.Graphics, item.Text, font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
