/*
 * Shading values where FILL_EDGE_SHADING, 3, equals edge plus fill.
 */
namespace MiveMex
{
    public enum WelvirioPolygonShadingType
    {
        NO_SHADING = 0,
        EDGE_SHADING = 1,
        FILL_SHADING = 2,
        FILL_EDGE_SHADING = 3
    }
}
