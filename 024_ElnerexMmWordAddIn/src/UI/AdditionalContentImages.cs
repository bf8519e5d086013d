namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines the images for the additional content.
    /// </summary>
    internal enum AdditionalContentImages
    {
        /// <summary>
        /// Starts at 8, one past MapElementsImages.Image (7), so TableOfContents is 9.
        /// </summary>
        MapImage = 8,
        TableOfContents
    }
}
