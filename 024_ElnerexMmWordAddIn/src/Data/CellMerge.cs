namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines how a cell is merged.
    /// </summary>
    internal enum CellMerge
    {
        /// <summary>
        /// None is 0, so a default-initialised value means no merge.
        /// </summary>
        None = 0,
        First = 1,
        Previous = 2
    }
}
