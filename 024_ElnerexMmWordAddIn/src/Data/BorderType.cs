namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the types of border.
    /// </summary>
    public enum BorderType
    {
        /// <summary>
        /// None is -1, so default(BorderType) is Bottom, not None.
        /// </summary>
        None = -1,
        Bottom = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Horizontal = 4,
        Vertical = 5,
        DiagonalDown = 6,
        DiagonalUp = 7
    }
}
