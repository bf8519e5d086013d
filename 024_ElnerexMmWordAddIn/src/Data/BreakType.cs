namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the types of break.
    /// </summary>
    public enum BreakType
    {
        /// <summary>
        /// A break that marks the end of a page.
        /// </summary>
        PageBreak,

        /// <summary>
        /// A break that marks the end of a line and goes to the next line.
        /// </summary>
        LineBreak
    }
}
