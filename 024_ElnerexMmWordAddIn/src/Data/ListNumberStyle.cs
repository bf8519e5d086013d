namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the number styles of a list.
    /// </summary>
    internal enum ListNumberStyle
    {
        /// <summary>
        /// Arabic is 0, so an unset style value means Arabic numbering.
        /// </summary>
        Arabic = 0,
        Bullet = 1,
        UppercaseLetter = 2,
        LowercaseLetter = 3,
        UppercaseRoman = 4,
        LowercaseRoman = 5
    }
}
