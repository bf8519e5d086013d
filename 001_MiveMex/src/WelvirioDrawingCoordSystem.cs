/*
 * Coordinate systems where each ABS_ name shares its value with a plain name, and INHERIT equals
 * WORLD at zero.
 */
namespace MiveMex
{
    public enum WelvirioDrawingCoordSystem
    {
        INHERIT_COORD_SYSTEM = 0,
        ABS_SCREEN_COORD_SYSTEM = 1,
        ABS_FLIPPED_SCREEN_COORD_SYSTEM = 2,
        WORLD_COORD_SYSTEM = 0,
        SCREEN_COORD_SYSTEM = 1,
        FLIPPED_SCREEN_COORD_SYSTEM = 2,
        SCREEN_CENTER_COORD_SYSTEM = 3
    }
}
