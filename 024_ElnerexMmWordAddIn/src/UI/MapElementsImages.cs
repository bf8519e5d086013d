namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines the images for the map elements.
    /// </summary>
    internal enum MapElementsImages
    {
        /// <summary>
        /// Values are implicit, 0 to 7 in declaration order, so reordering changes each member's
        /// number.
        /// </summary>
        FloatingTopic,
        Callout,
        Relationship,
        Notes,
        Link,
        Comment,
        Attachment,
        Image
    }
}
