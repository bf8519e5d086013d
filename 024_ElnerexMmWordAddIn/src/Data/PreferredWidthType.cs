namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Specifies the type of measurement for the PreferredWidth property.
    /// </summary>
    public enum PreferredWidthType
    {
        /// <summary>
        /// The width of the repeating header is automatically determined by the application.
        /// </summary>
        Auto,

        /// <summary>
        /// The width of the repeating header is specified in percentage points.
        /// </summary>
        Percent,

        /// <summary>
        /// The preferred width of the repeating header is specified in measurement units (points, inches, centimeters).
        /// </summary>
        Points
    }
}
