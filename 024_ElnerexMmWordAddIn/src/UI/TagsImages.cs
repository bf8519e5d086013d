namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines the images for the tags.
    /// </summary>
    internal enum TagsImages
    {
        /// <summary>
        /// General is 0, so a default TagsImages value is General.
        /// </summary>
        General
    }
}
