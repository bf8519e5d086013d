namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines how topic information is laid out.
    /// </summary>
    internal enum TopicInfoLayout
    {
        /// <summary>
        /// Table is 0, so a default-initialised layout means Table.
        /// </summary>
        Table = 0,
        List = 1,
        Paragraph = 2
    }
}
