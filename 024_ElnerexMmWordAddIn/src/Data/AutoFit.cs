namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines how a table is fitted.
    /// </summary>
    internal enum AutoFit
    {
        /// <summary>
        /// Values are explicit, so renumbering changes what any stored number maps to.
        /// </summary>
        ToContents = 0,
        ToWindow = 1,
        FixedColumnWidths = 2
    }
}
