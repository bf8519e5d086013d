/*
 * Text kinds numbered from one; TEXT_TYPE_DEFAULT equals FIXED_TEXT.
 */
namespace MiveMex
{
    public enum WelvirioTextType
    {
        FIXED_TEXT = 1,
        AUTOSCALED_TEXT = 2,
        SCROLLED_TEXT = 3,
        SPACED_TEXT = 4,
        TEXT_TYPE_DEFAULT = 1
    }
}
