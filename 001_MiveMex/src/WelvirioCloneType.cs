/*
 * Five clone modes numbered from zero, weak through shallow.
 */
namespace MiveMex
{
    public enum WelvirioCloneType
    {
        WEAK_CLONE = 0,
        STRONG_CLONE = 1,
        FULL_CLONE = 2,
        CONSTRAINED_CLONE = 3,
        SHALLOW_CLONE = 4
    }
}
