/*
 * Three lighting modes numbered from zero: none, flat, point.
 */
namespace MiveMex
{
    public enum WelvirioLightType
    {
        NO_LIGHT = 0,
        FLAT_LIGHT = 1,
        POINT_LIGHT = 2
    }
}
