/*
 * Zoom modes; ORIGINAL_ZOOM_MODE aliases DRAWING_ZOOM_MODE at zero.
 */
namespace MiveMex
{
    public enum WelvirioZoomMode
    {
        DRAWING_ZOOM_MODE = 0,
        GIS_ZOOM_MODE = 1,
        CHART_ZOOM_MODE = 2,
        ORIGINAL_ZOOM_MODE = 0
    }
}
