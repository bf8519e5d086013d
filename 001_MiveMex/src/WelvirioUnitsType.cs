/*
 * Unit kinds: relative, world or screen, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioUnitsType
    {
        RELATIVE_UNITS = 0,
        WORLD_UNITS = 1,
        SCREEN_UNITS = 2
    }
}
