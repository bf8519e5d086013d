namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines where the exported content starts.
    /// </summary>
    internal enum StartPage
    {
        /// <summary>
        /// Page1 to Page4 equal their page numbers, and 0 means after the template content.
        /// </summary>
        AfterTemplateContent = 0,
        Page1 = 1,
        Page2 = 2,
        Page3 = 3,
        Page4 = 4
    }
}
