// Stands in for Aspose.Cells (paid key, not used): a cell style, read from and written to ClosedXML styles.
using System;
using System.Collections.Generic;
using System.Drawing;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    /// <summary>
    /// A detached copy of a cell's format; changes reach the cell through <see cref="Cell.SetStyle" />.
    /// </summary>
    public class Style
    {
        private int m_number;
        private string m_custom;

        public BackgroundType Pattern { get; set; }
        public Color ForegroundColor { get; set; } = Color.Empty;
        public Font Font { get; } = new Font();
        public BorderCollection Borders { get; } = new BorderCollection();
        public bool IsTextWrapped { get; set; }
        public TextAlignmentType HorizontalAlignment { get; set; } = TextAlignmentType.General;
        public TextAlignmentType VerticalAlignment { get; set; } = TextAlignmentType.Bottom;
        public int IndentLevel { get; set; }

        /// <summary>
        /// A built-in number format id; 0 while a custom format is set.
        /// </summary>
        public int Number
        {
            get { return m_number; }
            set { m_number = value; m_custom = null; }
        }

        public string Custom
        {
            get { return m_custom ?? string.Empty; }
            set { m_custom = value; m_number = 0; }
        }

        public string InvariantCustom => Custom;

        internal static Style From(IXLStyle xl)
        {
            var style = new Style();
            if (xl.Fill.PatternType != XLFillPatternValues.None)
            {
                style.Pattern = BackgroundType.Solid;
                style.ForegroundColor = ColorOf(xl.Fill.BackgroundColor);
            }
            style.Font.Name = xl.Font.FontName;
            style.Font.Size = (int)Math.Round(xl.Font.FontSize);
            style.Font.IsBold = xl.Font.Bold;
            style.Font.IsItalic = xl.Font.Italic;
            style.Font.IsStrikeout = xl.Font.Strikethrough;
            style.Font.Underline = xl.Font.Underline == XLFontUnderlineValues.None ? FontUnderlineType.None : xl.Font.Underline == XLFontUnderlineValues.Double ? FontUnderlineType.Double : FontUnderlineType.Single;
            style.Font.Color = ColorOf(xl.Font.FontColor);
            style.ReadBorder(BorderType.TopBorder, xl.Border.TopBorder, xl.Border.TopBorderColor);
            style.ReadBorder(BorderType.BottomBorder, xl.Border.BottomBorder, xl.Border.BottomBorderColor);
            style.ReadBorder(BorderType.LeftBorder, xl.Border.LeftBorder, xl.Border.LeftBorderColor);
            style.ReadBorder(BorderType.RightBorder, xl.Border.RightBorder, xl.Border.RightBorderColor);
            style.IsTextWrapped = xl.Alignment.WrapText;
            style.HorizontalAlignment = ToAlignment(xl.Alignment.Horizontal);
            style.VerticalAlignment = ToAlignment(xl.Alignment.Vertical);
            style.IndentLevel = xl.Alignment.Indent;
            var format = xl.NumberFormat.Format;
            var id = xl.NumberFormat.NumberFormatId;
            if (!string.IsNullOrEmpty(format) && (id < 0 || id >= 164 || id == 0))
                style.Custom = format;
            else
                style.Number = Math.Max(id, 0);
            return style;
        }

        internal void ApplyTo(IXLStyle xl)
        {
            if (Pattern == BackgroundType.Solid && ForegroundColor != Color.Empty)
            {
                xl.Fill.PatternType = XLFillPatternValues.Solid;
                xl.Fill.BackgroundColor = XLColor.FromColor(ForegroundColor);
            }
            else
            {
                xl.Fill.PatternType = XLFillPatternValues.None;
            }
            Font.ApplyTo(xl.Font);
            ApplyBorder(BorderType.TopBorder, v => xl.Border.TopBorder = v, c => xl.Border.TopBorderColor = c);
            ApplyBorder(BorderType.BottomBorder, v => xl.Border.BottomBorder = v, c => xl.Border.BottomBorderColor = c);
            ApplyBorder(BorderType.LeftBorder, v => xl.Border.LeftBorder = v, c => xl.Border.LeftBorderColor = c);
            ApplyBorder(BorderType.RightBorder, v => xl.Border.RightBorder = v, c => xl.Border.RightBorderColor = c);
            xl.Alignment.WrapText = IsTextWrapped;
            xl.Alignment.Horizontal = ToHorizontal(HorizontalAlignment);
            xl.Alignment.Vertical = ToVertical(VerticalAlignment);
            xl.Alignment.Indent = IndentLevel;
            if (m_custom != null)
                xl.NumberFormat.Format = QuoteLiterals(m_custom);
            else
                xl.NumberFormat.NumberFormatId = m_number;
        }

        /// <summary>
        /// Quotes the non-ASCII characters of a format code that stand outside quotes, brackets and
        /// escapes (a currency sign such as €), as spreadsheet programs store them.
        /// </summary>
        internal static string QuoteLiterals(string format)
        {
            var result = new System.Text.StringBuilder();
            bool quoted = false, bracket = false, escaped = false, literal = false;
            foreach (var ch in format)
            {
                var plain = !quoted && !bracket && !escaped;
                if (literal && !(plain && ch > 127))
                {
                    result.Append('"');
                    literal = false;
                }
                if (plain && ch > 127 && !literal)
                {
                    result.Append('"');
                    literal = true;
                }
                result.Append(ch);
                if (escaped) escaped = false;
                else if (!quoted && !bracket && ch == '\\') escaped = true;
                else if (!bracket && ch == '"') quoted = !quoted;
                else if (!quoted && ch == '[') bracket = true;
                else if (bracket && ch == ']') bracket = false;
            }
            if (literal)
                result.Append('"');
            return result.ToString();
        }

        internal static Color ColorOf(XLColor color)
        {
            try
            {
                return color == null || !color.HasValue ? Color.Empty : color.Color;
            }
            catch (Exception)
            {
                // Theme and indexed colours without a plain value.
                return Color.Empty;
            }
        }

        internal static TextAlignmentType ToAlignment(XLAlignmentHorizontalValues value)
        {
            switch (value)
            {
                case XLAlignmentHorizontalValues.Left: return TextAlignmentType.Left;
                case XLAlignmentHorizontalValues.Center: return TextAlignmentType.Center;
                case XLAlignmentHorizontalValues.Right: return TextAlignmentType.Right;
                case XLAlignmentHorizontalValues.Justify: return TextAlignmentType.Justify;
                case XLAlignmentHorizontalValues.Fill: return TextAlignmentType.Fill;
                case XLAlignmentHorizontalValues.Distributed: return TextAlignmentType.Distributed;
                default: return TextAlignmentType.General;
            }
        }

        internal static TextAlignmentType ToAlignment(XLAlignmentVerticalValues value)
        {
            switch (value)
            {
                case XLAlignmentVerticalValues.Top: return TextAlignmentType.Top;
                case XLAlignmentVerticalValues.Center: return TextAlignmentType.Center;
                case XLAlignmentVerticalValues.Justify: return TextAlignmentType.Justify;
                case XLAlignmentVerticalValues.Distributed: return TextAlignmentType.Distributed;
                default: return TextAlignmentType.Bottom;
            }
        }

        internal static XLAlignmentHorizontalValues ToHorizontal(TextAlignmentType value)
        {
            switch (value)
            {
                case TextAlignmentType.Left: return XLAlignmentHorizontalValues.Left;
                case TextAlignmentType.Center: return XLAlignmentHorizontalValues.Center;
                case TextAlignmentType.Right: return XLAlignmentHorizontalValues.Right;
                case TextAlignmentType.Justify: return XLAlignmentHorizontalValues.Justify;
                case TextAlignmentType.Fill: return XLAlignmentHorizontalValues.Fill;
                case TextAlignmentType.Distributed: return XLAlignmentHorizontalValues.Distributed;
                default: return XLAlignmentHorizontalValues.General;
            }
        }

        internal static XLAlignmentVerticalValues ToVertical(TextAlignmentType value)
        {
            switch (value)
            {
                case TextAlignmentType.Top: return XLAlignmentVerticalValues.Top;
                case TextAlignmentType.Center: return XLAlignmentVerticalValues.Center;
                case TextAlignmentType.Justify: return XLAlignmentVerticalValues.Justify;
                case TextAlignmentType.Distributed: return XLAlignmentVerticalValues.Distributed;
                default: return XLAlignmentVerticalValues.Bottom;
            }
        }

        private void ReadBorder(BorderType type, XLBorderStyleValues value, XLColor color)
        {
            var border = Borders[type];
            border.LineStyle = value == XLBorderStyleValues.None ? CellBorderType.None : value == XLBorderStyleValues.Medium ? CellBorderType.Medium : value == XLBorderStyleValues.Thick ? CellBorderType.Thick : CellBorderType.Thin;
            border.Color = border.LineStyle == CellBorderType.None ? Color.Empty : ColorOf(color);
        }

        private void ApplyBorder(BorderType type, Action<XLBorderStyleValues> setStyle, Action<XLColor> setColor)
        {
            var border = Borders[type];
            switch (border.LineStyle)
            {
                case CellBorderType.None: setStyle(XLBorderStyleValues.None); return;
                case CellBorderType.Medium: setStyle(XLBorderStyleValues.Medium); break;
                case CellBorderType.Thick: setStyle(XLBorderStyleValues.Thick); break;
                default: setStyle(XLBorderStyleValues.Thin); break;
            }
            if (border.Color != Color.Empty)
                setColor(XLColor.FromColor(border.Color));
        }
    }

    public class Border
    {
        public Color Color { get; set; } = Color.Empty;
        public CellBorderType LineStyle { get; set; }
    }

    public class BorderCollection
    {
        private readonly Dictionary<BorderType, Border> m_borders = new Dictionary<BorderType, Border>();

        public Border this[BorderType type]
        {
            get
            {
                Border border;
                if (!m_borders.TryGetValue(type, out border))
                    m_borders[type] = border = new Border();
                return border;
            }
        }
    }

    /// <summary>
    /// Font settings. A font of a style is detached; the font of <see cref="Cell.Characters" />
    /// changes that run of the cell's text at once.
    /// </summary>
    public class Font
    {
        private readonly IXLFormattedText<IXLRichText> m_run;
        private string m_name = "Calibri";
        private int m_size = 11;
        private bool m_bold, m_italic, m_strikeout;
        private FontUnderlineType m_underline;
        private Color m_color = Color.Empty;

        public Font() { }

        internal Font(IXLFormattedText<IXLRichText> run) { m_run = run; }

        public string Name { get { return m_name; } set { m_name = value; m_run?.SetFontName(value); } }
        public int Size { get { return m_size; } set { m_size = value; m_run?.SetFontSize(value); } }
        public bool IsBold { get { return m_bold; } set { m_bold = value; m_run?.SetBold(value); } }
        public bool IsItalic { get { return m_italic; } set { m_italic = value; m_run?.SetItalic(value); } }
        public bool IsStrikeout { get { return m_strikeout; } set { m_strikeout = value; m_run?.SetStrikethrough(value); } }
        public FontUnderlineType Underline
        {
            get { return m_underline; }
            set { m_underline = value; m_run?.SetUnderline(value == FontUnderlineType.None ? XLFontUnderlineValues.None : value == FontUnderlineType.Double ? XLFontUnderlineValues.Double : XLFontUnderlineValues.Single); }
        }
        public Color Color { get { return m_color; } set { m_color = value; if (value != Color.Empty) m_run?.SetFontColor(XLColor.FromColor(value)); } }

        internal void ApplyTo(IXLFont xl)
        {
            if (!string.IsNullOrEmpty(m_name)) xl.FontName = m_name;
            if (m_size > 0) xl.FontSize = m_size;
            xl.Bold = m_bold;
            xl.Italic = m_italic;
            xl.Strikethrough = m_strikeout;
            xl.Underline = m_underline == FontUnderlineType.None ? XLFontUnderlineValues.None : m_underline == FontUnderlineType.Double ? XLFontUnderlineValues.Double : XLFontUnderlineValues.Single;
            if (m_color != Color.Empty) xl.FontColor = XLColor.FromColor(m_color);
        }
    }

    /// <summary>
    /// A run of characters of a cell's text.
    /// </summary>
    public class FontSetting
    {
        internal FontSetting(Font font) { Font = font; }
        public Font Font { get; }
    }
}
