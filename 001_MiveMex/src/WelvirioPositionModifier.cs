/*
 * Position modifiers, BEFORE 1 and AFTER 2; zero names neither.
 */
namespace MiveMex
{
    public enum WelvirioPositionModifier
    {
        BEFORE = 1,
        AFTER = 2
    }
}
