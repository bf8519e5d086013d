using System.Drawing;

namespace Elnerex.UI.Controls.Wizard
{
    /// <summary>
    /// Colours and fonts of a wizard's header, page selector and page pane. A null entry keeps the
    /// wizard's default.
    /// </summary>
    public class Theme
    {
        public Color? HeaderBackgroundColor { get; set; }
        public Color? HeaderTextColor { get; set; }
        public Font HeaderFont { get; set; }

        public Color? SelectorTextColor { get; set; }
        public Color? SelectorBackgroundColor { get; set; }
        public Color? SelectorHoverTextColor { get; set; }
        public Color? SelectorHoverBackgroundColor { get; set; }
        public Font SelectorFont { get; set; }
        public Font SelectorBoldFont { get; set; }

        public Color? PaneBackgroundColor { get; set; }
    }
}
