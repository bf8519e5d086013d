/*
 * Two chart element draw-order values, numbered one and two.
 */
namespace MiveMex
{
    public enum WelvirioChartElemDrawOrder
    {
        GRID_FOREGROUND = 1,
        OUTLINE_FOREGROUND = 2
    }
}
