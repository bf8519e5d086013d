/*
 * Stretch modes; RESIZE_AND_ZOOM is 3, adding bit 2 to RESIZE.
 */
namespace MiveMex
{
    public enum WelvirioStretchType
    {
        NO_STRETCH = 0,
        RESIZE_STRETCH = 1,
        RESIZE_AND_ZOOM_STRETCH = 3
    }
}
