namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines the types of export wizard pages.
    /// </summary>
    internal enum ImageType
    {
        /// <summary>
        /// The tags export wizard page.
        /// </summary>
        Tags,

        /// <summary>
        /// The task info export wizard page.
        /// </summary>
        TaskInfo,

        /// <summary>
        /// The properties export wizard page.
        /// </summary>
        Properties,

        /// <summary>
        /// The map elements wizard page.
        /// </summary>
        MapElements,

        /// <summary>
        /// The additional content export wizard page.
        /// </summary>
        AdditionalContent
    }
}
