namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines how text wraps around a shape.
    /// </summary>
    internal enum WrapType
    {
        /// <summary>
        /// Inline is 0, so an unset wrap value means inline.
        /// </summary>
        Inline = 0,
        TopBottom = 1,
        Square = 2,
        None = 3,
        Tight = 4,
        Through = 5
    }
}
