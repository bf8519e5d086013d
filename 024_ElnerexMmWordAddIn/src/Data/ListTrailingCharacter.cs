namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the character that follows a list number.
    /// </summary>
    internal enum ListTrailingCharacter
    {
        /// <summary>
        /// Tab is 0, so the default trailing character is a tab.
        /// </summary>
        Tab = 0,
        Space = 1,
        Nothing = 2
    }
}
