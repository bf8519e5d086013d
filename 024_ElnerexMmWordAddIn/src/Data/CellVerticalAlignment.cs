namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the vertical alignments of a cell.
    /// </summary>
    public enum CellVerticalAlignment
    {
        /// <summary>
        /// Top is 0, so an unset value aligns the cell to the top.
        /// </summary>
        Top = 0,
        Center = 1,
        Bottom = 2
    }
}
