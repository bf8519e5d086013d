// Stands in for Aspose.Cells (paid key, not used): the enumerations 014_ElnerexIO names.
namespace Aspose.Cells
{
    public enum LoadFormat
    {
        Unknown = 0,
        Auto,
        Csv,
        Tsv,
        Xlsx,
        Xlsb,
        Excel97To2003,
        SpreadsheetML,
        Ods,
        Ots,
        Fods,
        Html
    }

    public enum CellValueType
    {
        IsNull = 0,
        IsBool,
        IsDateTime,
        IsNumeric,
        IsString,
        IsError,
        IsUnknown
    }

    public enum CellValueFormatStrategy
    {
        None = 0,
        CellStyle,
        DisplayStyle
    }

    public enum BackgroundType
    {
        None = 0,
        Solid = 1
    }

    public enum BorderType
    {
        TopBorder = 0,
        BottomBorder,
        LeftBorder,
        RightBorder
    }

    public enum CellBorderType
    {
        None = 0,
        Thin,
        Medium,
        Thick
    }

    public enum FontUnderlineType
    {
        None = 0,
        Single,
        Double
    }

    public enum TextAlignmentType
    {
        General = 0,
        Left,
        Center,
        Right,
        Justify,
        Fill,
        Top,
        Bottom,
        Distributed
    }

    public enum TxtLoadStyleStrategy
    {
        None = 0,
        BuiltIn,
        ExactFormat
    }

    public enum TxtValueQuoteType
    {
        Normal = 0,
        Always,
        Never
    }

    public enum AutoFitMergedCellsType
    {
        None = 0,
        FirstLine,
        LastLine,
        EachLine
    }
}
