/*
 * Enumerates underline styles with explicit values that skip numbers; for example, 5, 8 and 12 to
 * 19 have no member.
 */
namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the underline styles.
    /// </summary>
    public enum Underline
    {
        /// <summary>
        /// Casting a skipped number still compiles, but it gives an unnamed value for which
        /// Enum.IsDefined returns false.
        /// </summary>
        None = 0,
        Single = 1,
        Words = 2,
        Double = 3,
        Dotted = 4,
        Thick = 6,
        Dash = 7,
        DotDash = 9,
        DotDotDash = 10,
        Wavy = 11,
        DottedHeavy = 20,
        DashHeavy = 23,
        DotDashHeavy = 25,
        DotDotDashHeavy = 26,
        WavyHeavy = 27,
        DashLong = 39,
        WavyDouble = 43,
        DashLongHeavy = 55
    }
}
