namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines how icons are laid out.
    /// </summary>
    internal enum IconsLayout
    {
        /// <summary>
        /// Table is 0, so an unset layout value means Table.
        /// </summary>
        Table = 0,
        List = 1,
        BeforeTopicText = 2,
        AfterTopicText = 3,
        UnderTopicText = 4,
        NextToTopicTextTopRight = 5,
        NextToTopicTextTopLeft = 6,
        NextToTopicTextBottomRight = 7,
        NextToTopicTextBottomLeft = 8
    }
}
