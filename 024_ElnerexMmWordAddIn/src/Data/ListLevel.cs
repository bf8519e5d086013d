/*
 * Enumerates list levels whose values equal their level number, from 1 to 9; None and NoLevel are
 * both 0.
 */
namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the list levels.
    /// </summary>
    internal enum ListLevel
    {
        None = 0,
        NoLevel = None,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9
    }
}
