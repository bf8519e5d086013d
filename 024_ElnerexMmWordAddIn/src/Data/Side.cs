namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the sides of an element.
    /// </summary>
    internal enum Side
    {
        /// <summary>
        /// The order is Left, Top, Right, Bottom, unlike BorderType's order of Bottom, Left, Right,
        /// Top.
        /// </summary>
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }
}
