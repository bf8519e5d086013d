/*
 * Shape openness: closed, open or open inversed, numbered from zero.
 */
namespace MiveMex
{
    public enum WelvirioOpenType
    {
        CLOSED = 0,
        OPEN = 1,
        OPEN_INVERSED = 2
    }
}
