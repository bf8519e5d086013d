namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the numbering choices for a document.
    /// </summary>
    internal enum DocumentNumbering
    {
        /// <summary>
        /// None is 0, so the default value means no numbering.
        /// </summary>
        None = 0,
        NoNumbering = None,
        MapNumbering = 1,
        CustomNumbering = 2,
        TemplateNumbering = 3
    }
}
