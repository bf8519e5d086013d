namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the numbering styles of a map's topic numbering level (ConversionUtils.ToListNumberStyle).
    /// </summary>
    public enum NumberingLevelStyle
    {
        Arabic, UppercaseLetter, LowercaseLetter, UppercaseRoman, LowercaseRoman
    }
}
