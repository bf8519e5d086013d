/*
 * Fourteen axis types numbered 0 through 13 consecutively; the scroll variants start at 3, and the
 * ruler-scroll variants run from 8 to 13.
 */
namespace MiveMex
{
    public enum WelvirioAxisType
    {
        VALUE_AXIS = 0,
        RULER_AXIS = 1,
        CENTER_RULER_AXIS = 2,
        ABS_TIME_SCROLL_AXIS = 3,
        REL_TIME_SCROLL_AXIS = 4,
        INDEX_SCROLL_AXIS = 5,
        CENTER_INDEX_SCROLL_AXIS = 6,
        VALUE_SCROLL_AXIS = 7,
        RULER_SCROLL_AXIS = 8,
        CENTER_RULER_SCROLL_AXIS = 9,
        ABS_TIME_RULER_SCROLL_AXIS = 10,
        REL_TIME_RULER_SCROLL_AXIS = 11,
        INDEX_RULER_SCROLL_AXIS = 12,
        CENTER_INDEX_RULER_SCROLL_AXIS = 13
    }
}
