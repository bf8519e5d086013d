/*
 * Two-bit setting: 1 enables X, 2 enables Y, 3 both.
 */
namespace MiveMex
{
    public enum WelvirioEnableXY
    {
        DISABLE_XY = 0,
        ENABLE_X = 1,
        ENABLE_Y = 2,
        ENABLE_XY = 3
    }
}
