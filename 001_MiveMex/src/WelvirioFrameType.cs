/*
 * Frame kinds numbered from one: 1D, 2D, 3D and free.
 */
namespace MiveMex
{
    public enum WelvirioFrameType
    {
        FRAME_1D = 1,
        FRAME_2D = 2,
        FRAME_3D = 3,
        FREE_FRAME = 4
    }
}
