namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the paragraph alignments.
    /// </summary>
    public enum ParagraphAlignment
    {
        /// <summary>
        /// The paragraph is left-aligned.
        /// </summary>
        Left,

        /// <summary>
        /// The paragraph is center-aligned.
        /// </summary>
        Center,

        /// <summary>
        /// The paragraph is right-aligned.
        /// </summary>
        Right,
        Justify,
        Distributed,
        ArabicMediumKashida,
        /// <summary>
        /// ArabicHighKashida is set to 7, so no member has value 6. The members after it take 8 and
        /// 9.
        /// </summary>
        ArabicHighKashida = 7,
        ArabicLowKashida,
        ThaiDistributed
    }
}
