namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Header and footer choices for a section's header footer property.
    /// </summary>
    public enum HeaderFooterType
    {
        /// <summary>
        /// The header or footer for even-numbered pages.
        /// </summary>
        HeaderEven,

        /// <summary>
        /// The header or footer for odd-numbered pages.
        /// </summary>
        HeaderPrimary,

        /// <summary>
        /// The footer for even pages.
        /// </summary>
        FooterEven,

        /// <summary>
        /// The footer for odd pages.
        /// </summary>
        FooterPrimary,

        /// <summary>
        /// The header for the first page of the section.
        /// </summary>
        HeaderFirst,

        /// <summary>
        /// The footer for the first page of the section.
        /// </summary>
        FooterFirst
    }
}
