/*
 * Three move modes numbered from zero: points, transform and sticky center.
 */
namespace MiveMex
{
    public enum WelvirioMoveMode
    {
        MOVE_POINTS = 0,
        MOVE_BY_XFORM = 1,
        STICKY_CENTER_MODE = 2
    }
}
