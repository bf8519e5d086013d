/*
 * Control point types; only the default, zero, is defined.
 */
namespace MiveMex
{
    public enum WelvirioControlPointType
    {
        DEFAULT_POINT_TYPE = 0
    }
}
