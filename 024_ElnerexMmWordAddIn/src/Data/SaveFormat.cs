namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Save formats.
    /// </summary>
    public enum SaveFormat
    {
        /// <summary>
        /// An unknown save format.
        /// </summary>
        Unknown,

        /// <summary>
        /// A Word Doc save format.
        /// </summary>
        Doc,

        /// <summary>
        /// A Word Dot save format.
        /// </summary>
        Dot,

        /// <summary>
        /// A Word Docx save format.
        /// </summary>
        Docx,

        /// <summary>
        /// A Word Docm save format.
        /// </summary>
        Docm,
        
        /// <summary>
        /// A Word Dotx save format.
        /// </summary>
        Dotx,
        
        /// <summary>
        /// A Word Dotm save format.
        /// </summary>
        Dotm,
        
        /// <summary>
        /// A RTF save format.
        /// </summary>
        Rtf,
        
        /// <summary>
        /// A HTML-Fixed save format.
        /// </summary>
        HtmlFixed,
        
        /// <summary>
        /// A Html save format.
        /// </summary>
        Html
    }
}
