/*
 * Three arc fill styles, chord, sector and band, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioArcFillType
    {
        CHORD = 0,
        SECTOR = 1,
        BAND = 2
    }
}
