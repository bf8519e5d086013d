namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the vertical positions of a floating element.
    /// </summary>
    internal enum VerticalPosition
    {
        /// <summary>
        /// Aliases share values: Margin and TableDefault are both 0, and Paragraph and
        /// TextFrameDefault are both 2.
        /// </summary>
        Margin = 0,
        TableDefault = 0,
        Page = 1,
        Paragraph = 2,
        TextFrameDefault = 2,
        Line = 3,
        TopMargin = 4,
        BottomMargin = 5,
        InsideMargin = 6,
        OutsideMargin = 7
    }
}
