// Stands in for Aspose.Cells (paid key, not used): the cells of a sheet and one cell, over ClosedXML.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Cells
    {
        // Width in pixels of one character of the default font, and the padding of a column.
        private const double c_charPixels = 7.0;
        private const double c_paddingPixels = 5.0;

        private readonly Worksheet m_sheet;

        internal Cells(Worksheet sheet)
        {
            m_sheet = sheet;
            Rows = new RowCollection(this);
            Columns = new ColumnCollection(this);
        }

        /// <summary>The cell at zero-based indices.</summary>
        public Cell this[int row, int column] => new Cell(m_sheet, m_sheet.Xl.Cell(row + 1, column + 1));

        /// <summary>Zero-based index of the last row with a value, or -1.</summary>
        public int MaxDataRow => (m_sheet.Xl.LastRowUsed(XLCellsUsedOptions.Contents)?.RowNumber() ?? 0) - 1;

        /// <summary>Zero-based index of the last column with a value, or -1.</summary>
        public int MaxDataColumn => (m_sheet.Xl.LastColumnUsed(XLCellsUsedOptions.Contents)?.ColumnNumber() ?? 0) - 1;

        public RowCollection Rows { get; }
        public ColumnCollection Columns { get; }

        /// <summary>
        /// Applies the flagged parts of the style to every cell of the sheet.
        /// </summary>
        public void ApplyStyle(Style style, StyleFlag flag)
        {
            var xl = m_sheet.Xl.Style;
            if (flag.HorizontalAlignment) xl.Alignment.Horizontal = Style.ToHorizontal(style.HorizontalAlignment);
            if (flag.VerticalAlignment) xl.Alignment.Vertical = Style.ToVertical(style.VerticalAlignment);
            if (flag.WrapText) xl.Alignment.WrapText = style.IsTextWrapped;
        }

        /// <summary>Column width in characters.</summary>
        public double GetColumnWidth(int column) => m_sheet.Xl.Column(column + 1).Width;

        public double GetColumnWidthInch(int column) => (GetColumnWidth(column) * c_charPixels + c_paddingPixels) / 96.0;

        public void SetColumnWidthInch(int column, double inches)
        {
            m_sheet.Xl.Column(column + 1).Width = Math.Max(0.0, (inches * 96.0 - c_paddingPixels) / c_charPixels);
        }

        public double GetRowHeightInch(int row) => m_sheet.Xl.Row(row + 1).Height / 72.0;

        internal int RowCount => Math.Max(m_sheet.Xl.LastRowUsed(XLCellsUsedOptions.All)?.RowNumber() ?? 0, m_sheet.Pictures.Select(p => p.UpperLeftRow + 1).DefaultIfEmpty(0).Max());

        internal int ColumnCount => Math.Max(m_sheet.Xl.LastColumnUsed(XLCellsUsedOptions.All)?.ColumnNumber() ?? 0, m_sheet.Pictures.Select(p => p.UpperLeftColumn + 1).DefaultIfEmpty(0).Max());
    }

    public class RowCollection
    {
        private readonly Cells m_cells;
        internal RowCollection(Cells cells) { m_cells = cells; }
        public int Count => m_cells.RowCount;
    }

    public class ColumnCollection
    {
        private readonly Cells m_cells;
        internal ColumnCollection(Cells cells) { m_cells = cells; }
        public int Count => m_cells.ColumnCount;
    }

    public class Cell
    {
        private readonly Worksheet m_sheet;
        private readonly IXLCell m_xl;

        internal Cell(Worksheet sheet, IXLCell xl)
        {
            m_sheet = sheet;
            m_xl = xl;
        }

        public CellValueType Type
        {
            get
            {
                switch (m_xl.DataType)
                {
                    case XLDataType.Blank: return CellValueType.IsNull;
                    case XLDataType.Boolean: return CellValueType.IsBool;
                    case XLDataType.Number: return CellValueType.IsNumeric;
                    case XLDataType.Text: return CellValueType.IsString;
                    case XLDataType.DateTime:
                    case XLDataType.TimeSpan: return CellValueType.IsDateTime;
                    case XLDataType.Error: return CellValueType.IsError;
                    default: return CellValueType.IsUnknown;
                }
            }
        }

        /// <summary>
        /// The value: null, bool, double, string or DateTime (a time of day lies on day zero).
        /// </summary>
        public object Value
        {
            get
            {
                var value = m_xl.Value;
                switch (m_xl.DataType)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return value.GetBoolean();
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.Text: return value.GetText();
                    case XLDataType.DateTime:
                    case XLDataType.TimeSpan: return DateTimeValue;
                    default: return value.ToString();
                }
            }
            set { PutObject(value); }
        }

        public double DoubleValue
        {
            get
            {
                var value = m_xl.Value;
                switch (m_xl.DataType)
                {
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.Boolean: return value.GetBoolean() ? 1 : 0;
                    case XLDataType.DateTime: return value.GetDateTime().ToOADate();
                    case XLDataType.TimeSpan: return value.GetTimeSpan().TotalDays;
                    case XLDataType.Text: return double.Parse(value.GetText(), CultureInfo.CurrentCulture);
                    default: return 0.0;
                }
            }
        }

        public int IntValue => (int)DoubleValue;

        public bool BoolValue => m_xl.DataType == XLDataType.Boolean ? m_xl.Value.GetBoolean() : DoubleValue != 0.0;

        public DateTime DateTimeValue
        {
            get
            {
                switch (m_xl.DataType)
                {
                    case XLDataType.DateTime: return m_xl.Value.GetDateTime();
                    case XLDataType.TimeSpan: return DateTime.FromOADate(m_xl.Value.GetTimeSpan().TotalDays);
                    default: return DateTime.FromOADate(DoubleValue);
                }
            }
        }

        /// <summary>
        /// The value as the cell shows it, by its number format.
        /// </summary>
        public string StringValue => m_xl.DataType == XLDataType.Blank ? string.Empty : m_xl.GetFormattedString(CultureInfo.CurrentCulture);

        public string GetStringValue(CellValueFormatStrategy strategy)
        {
            if (strategy != CellValueFormatStrategy.None)
                return StringValue;
            switch (m_xl.DataType)
            {
                case XLDataType.Blank: return string.Empty;
                case XLDataType.Boolean: return m_xl.Value.GetBoolean() ? "TRUE" : "FALSE";
                case XLDataType.Number: return m_xl.Value.GetNumber().ToString(CultureInfo.CurrentCulture);
                case XLDataType.Text: return m_xl.Value.GetText();
                case XLDataType.DateTime:
                case XLDataType.TimeSpan: return DateTimeValue.ToString(CultureInfo.CurrentCulture);
                default: return m_xl.Value.ToString();
            }
        }

        public void PutValue(string value) => m_xl.Value = value ?? string.Empty;
        public void PutValue(int value) => m_xl.Value = value;
        public void PutValue(double value) => m_xl.Value = value;
        public void PutValue(bool value) => m_xl.Value = value;
        public void PutValue(DateTime value) => m_xl.Value = value;

        public Style GetStyle() => Style.From(m_xl.Style);

        public void SetStyle(Style style) => style.ApplyTo(m_xl.Style);

        /// <summary>
        /// A run of the cell's text whose font changes the run.
        /// </summary>
        public FontSetting Characters(int startIndex, int length)
        {
            return new FontSetting(new Font(m_xl.GetRichText().Substring(startIndex, length)));
        }

        /// <summary>
        /// The cell's shown text as an HTML document, with its font's bold, italic, underline,
        /// strike-out and colour.
        /// </summary>
        public string GetHtmlString(bool html)
        {
            var style = GetStyle();
            var text = WebUtility.HtmlEncode(StringValue).Replace("\n", "<br>");
            if (style.Font.IsBold) text = "<b>" + text + "</b>";
            if (style.Font.IsItalic) text = "<i>" + text + "</i>";
            if (style.Font.Underline != FontUnderlineType.None) text = "<u>" + text + "</u>";
            if (style.Font.IsStrikeout) text = "<s>" + text + "</s>";
            var css = new StringBuilder();
            css.AppendFormat(CultureInfo.InvariantCulture, "font-family:{0};font-size:{1}pt", style.Font.Name, style.Font.Size);
            if (style.Font.Color != System.Drawing.Color.Empty)
                css.AppendFormat(CultureInfo.InvariantCulture, ";color:#{0:X2}{1:X2}{2:X2}", style.Font.Color.R, style.Font.Color.G, style.Font.Color.B);
            return "<html><body><span style=\"" + css + "\">" + text + "</span></body></html>";
        }

        private void PutObject(object value)
        {
            switch (value)
            {
                case null: m_xl.Value = Blank.Value; break;
                case string s: PutValue(s); break;
                case bool b: PutValue(b); break;
                case DateTime d: PutValue(d); break;
                case int i: PutValue(i); break;
                default: PutValue(Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
            }
        }
    }
}
