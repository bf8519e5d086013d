/*
 * Anti-aliasing modes; UNSET is 15, kept apart from the small mode values.
 */
namespace MiveMex
{
    public enum WelvirioAntiAliasingType
    {
        ANTI_ALIASING_OFF = 0,
        ANTI_ALIASING_UNSET = 15,
        ANTI_ALIASING_INT = 1,
        ANTI_ALIASING_DBL = 2
    }
}
