namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Specifies the cell alignment of a table.
    /// </summary>
    public enum TableAlignment
    {
        /// <summary>
        /// Left alignment.
        /// </summary>
        Left,

        /// <summary>
        /// Center alignment.
        /// </summary>
        Center,

        /// <summary>
        /// Right alignment.
        /// </summary>
        Right
    }
}
