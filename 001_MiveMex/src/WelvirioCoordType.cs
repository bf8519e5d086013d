/*
 * Five coordinate spaces numbered from zero, screen through object.
 */
namespace MiveMex
{
    public enum WelvirioCoordType
    {
        SCREEN_COORD = 0,
        VIEW_COORD = 1,
        DRAWING_COORD = 2,
        PARENT_COORD = 3,
        OBJECT_COORD = 4
    }
}
