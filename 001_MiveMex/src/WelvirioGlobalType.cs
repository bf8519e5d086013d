/*
 * Five scope levels numbered from zero, local through bound.
 */
namespace MiveMex
{
    public enum WelvirioGlobalType
    {
        LOCAL = 0,
        SEMI_GLOBAL = 1,
        GLOBAL = 2,
        UNCONSTRAINED = 3,
        BOUND = 4
    }
}
