using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.UI.Controls
{
    /// <summary>
    /// Drop-down list of colours, each drawn with a swatch. <see cref="c_none"/> stands for "no colour".
    /// </summary>
    public class ColorListComboBox : ComboBox
    {
        public static readonly Color c_none = Color.Empty;

        private static readonly Color[] s_standardColors =
        {
            Color.Black, Color.White, Color.Gray, Color.Silver, Color.Maroon, Color.Red, Color.Orange, Color.Yellow,
            Color.Olive, Color.Lime, Color.Green, Color.Teal, Color.Aqua, Color.Navy, Color.Blue, Color.Purple, Color.Fuchsia,
        };

        public class ColorInfo
        {
            public ColorInfo(Color color)
            {
                Color = color;
                Text = color.IsEmpty ? "None" : color.IsNamedColor ? color.Name : "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6");
            }

            public Color Color { get; }

            public string Text { get; set; }

            public override string ToString() => Text;
        }

        public ColorListComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>Adds the standard colours, after a "none" entry when asked.</summary>
        public void AddStandardColors(bool addNone)
        {
            if (addNone)
                Items.Add(new ColorInfo(c_none));
            foreach (Color color in s_standardColors)
                Items.Add(new ColorInfo(color));
        }

        /// <summary>The chosen colour (c_none when none); a colour not in the list is added to it.</summary>
        public new Color SelectedValue
        {
            get => (SelectedItem as ColorInfo)?.Color ?? c_none;
            set
            {
                ColorInfo item = Items.OfType<ColorInfo>().FirstOrDefault(i => SameColor(i.Color, value));
                if (item == null)
                {
                    item = new ColorInfo(value);
                    Items.Add(item);
                }
                SelectedItem = item;
            }
        }

        private static bool SameColor(Color a, Color b)
        {
            return a.IsEmpty || b.IsEmpty ? a.IsEmpty == b.IsEmpty : a.ToArgb() == b.ToArgb();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && Items[e.Index] is ColorInfo item)
            {
                var swatch = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, 20, e.Bounds.Height - 5);
                if (!item.Color.IsEmpty)
                    using (var brush = new SolidBrush(item.Color))
                        e.Graphics.FillRectangle(brush, swatch);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
                var text = new Rectangle(swatch.Right + 4, e.Bounds.Top, e.Bounds.Width - swatch.Width - 6, e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, item.Text, Font, text, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
