/*
 * Orientations; NORMAL shares zero with HORIZONTAL, DOWN is 2 and UP is 3.
 */
namespace MiveMex
{
    public enum WelvirioOrientation
    {
        HORIZONTAL = 0,
        VERTICAL = 1,
        NORMAL = 0,
        UP = 3,
        DOWN = 2
    }
}
