/*
 * Outline codes built from WelvirioAxisOutlineFlags; for example, BOX_ALL, 15, sets all four
 * elements.
 */
namespace MiveMex
{
    public enum WelvirioAxisOutlineType
    {
        NO_OUTLINE = 0,
        AXIS_LINE = 1,
        LINES_MINOR = 5,
        LINES_MAJOR = 9,
        LINES_ALL = 13,
        BOX_MINOR = 7,
        BOX_MAJOR = 11,
        BOX_ALL = 15
    }
}
