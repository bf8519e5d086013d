/*
 * Plot drawing styles: line is zero, step is one.
 */
namespace MiveMex
{
    public enum WelvirioPlotType
    {
        LINE_PLOT = 0,
        STEP_PLOT = 1
    }
}
