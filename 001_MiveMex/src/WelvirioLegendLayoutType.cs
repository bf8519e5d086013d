/*
 * Legend layouts, horizontal or vertical and each optionally wrapped, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioLegendLayoutType
    {
        HORIZONTAL_LEGEND = 0,
        HORIZONTAL_WRAPPED_LEGEND = 1,
        VERTICAL_LEGEND = 2,
        VERTICAL_WRAPPED_LEGEND = 3
    }
}
