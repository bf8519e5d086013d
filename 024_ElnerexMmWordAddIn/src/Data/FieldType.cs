namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// The document field types.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Specifies no field.
        /// </summary>
        None,

        /// <summary>
        /// An unknown field type.
        /// </summary>
        Unknown,

        /// <summary>
        /// A hyperlink field.
        /// </summary>
        Hyperlink,

        /// <summary>
        /// A page field.
        /// </summary>
        Page,

        /// <summary>
        /// A private field.
        /// </summary>
        Private,

        /// <summary>
        /// A table of contents field.
        /// </summary>
        TOC,

        /// <summary>
        /// An entry for a table of contents field.
        /// </summary>
        TOCEntry,
    }
}
