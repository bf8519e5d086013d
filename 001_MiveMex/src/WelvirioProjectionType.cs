/*
 * Map projections; zero is undefined, then rectangular and orthographic.
 */
namespace MiveMex
{
    public enum WelvirioProjectionType
    {
        UNDEFINED_PROJECTION = 0,
        RECTANGULAR_PROJECTION = 1,
        ORTHOGRAPHIC_PROJECTION = 2
    }
}
