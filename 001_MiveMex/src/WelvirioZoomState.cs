/*
 * Zoom states as single bits: pan X, pan Y, drag and zoom-to.
 */
namespace MiveMex
{
    public enum WelvirioZoomState
    {
        NO_ZOOM_STATE = 0,
        PAN_X_STATE = 1,
        PAN_Y_STATE = 2,
        PAN_DRAG_STATE = 4,
        ZOOM_TO_STATE = 8
    }
}
