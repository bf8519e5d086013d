/*
 * Parallelogram kinds; the long names repeat PA_PA zero and RECT_PA one.
 */
namespace MiveMex
{
    public enum WelvirioParallType
    {
        PA_PA = 0,
        RECT_PA = 1,
        WELVIRIO_NORMAL_PARALLELOGRAM = 0,
        WELVIRIO_RECTANGLE = 1
    }
}
