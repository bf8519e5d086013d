namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the outline levels of a paragraph.
    /// </summary>
    internal enum OutlineLevel
    {
        /// <summary>
        /// Values are zero-based: Level1 is 0, so level n has value n - 1. BodyText is 9.
        /// </summary>
        Level1 = 0,
        Level2 = 1,
        Level3 = 2,
        Level4 = 3,
        Level5 = 4,
        Level6 = 5,
        Level7 = 6,
        Level8 = 7,
        Level9 = 8,
        BodyText = 9
    }
}
