// Stands in for Aspose.Cells (paid key, not used): load, save and fit options that 014_ElnerexIO sets.
using System.Globalization;
using System.Text;

namespace Aspose.Cells
{
    public class LoadOptions
    {
        public LoadOptions() : this(LoadFormat.Auto) { }
        public LoadOptions(LoadFormat loadFormat) { LoadFormat = loadFormat; }
        public LoadFormat LoadFormat { get; }
    }

    /// <summary>
    /// Loading delimited text. A separator of '\0' keeps every line in one cell.
    /// </summary>
    public class TxtLoadOptions : LoadOptions
    {
        public TxtLoadOptions() : base(LoadFormat.Csv) { }
        public Encoding Encoding { get; set; }
        public char Separator { get; set; } = ',';
        public CultureInfo CultureInfo { get; set; }
        public TxtLoadStyleStrategy LoadStyleStrategy { get; set; } = TxtLoadStyleStrategy.BuiltIn;
        public bool ConvertNumericData { get; set; } = true;
        public bool ConvertDateTimeData { get; set; } = true;
    }

    public class HtmlLoadOptions : LoadOptions
    {
        public HtmlLoadOptions() : base(LoadFormat.Html) { }
        public HtmlLoadOptions(LoadFormat loadFormat) : base(loadFormat) { }
        public Encoding Encoding { get; set; }
    }

    public class SaveOptions
    {
    }

    /// <summary>
    /// Saving the first sheet as delimited text, each cell as it is shown.
    /// </summary>
    public class TxtSaveOptions : SaveOptions
    {
        public char Separator { get; set; } = ',';
        public TxtValueQuoteType QuoteType { get; set; } = TxtValueQuoteType.Normal;
        public Encoding Encoding { get; set; } = new UTF8Encoding(false);
        public bool TrimLeadingBlankRowAndColumn { get; set; } = true;
        public bool KeepSeparatorsForBlankRow { get; set; }
    }

    public class AutoFitterOptions
    {
        public AutoFitMergedCellsType AutoFitMergedCellsType { get; set; }
        public bool OnlyAuto { get; set; }
    }

    public class StyleFlag
    {
        public bool HorizontalAlignment { get; set; }
        public bool VerticalAlignment { get; set; }
        public bool WrapText { get; set; }
    }

    /// <summary>
    /// A block of cells, all indices zero-based and inclusive.
    /// </summary>
    public struct CellArea
    {
        public int StartRow;
        public int StartColumn;
        public int EndRow;
        public int EndColumn;

        public override bool Equals(object obj)
        {
            return obj is CellArea other && other.StartRow == StartRow && other.StartColumn == StartColumn && other.EndRow == EndRow && other.EndColumn == EndColumn;
        }

        public override int GetHashCode()
        {
            return ((StartRow * 31 + StartColumn) * 31 + EndRow) * 31 + EndColumn;
        }
    }
}
