/*
 * Three label selection modes, numbered implicitly from zero in declared order.
 */
namespace MiveMex
{
    public enum GlmLabelSelectionMode
    {
        GIS_LBL_SEL_NONE,
        GIS_LBL_SEL_IN_TILE_PRECISION,
        GIS_LBL_SEL_MAX_PRECISION
    }
}
