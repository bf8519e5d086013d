namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines the images for the properties.
    /// </summary>
    internal enum PropertiesImages
    {
        /// <summary>
        /// The single member General has value 0, which is the enum's default.
        /// </summary>
        General
    }
}
