/*
 * Modifier keys; each _MOD name repeats its _KEY value, shift 1 and control 2.
 */
namespace MiveMex
{
    public enum WelvirioModifierKey
    {
        SHIFT_KEY = 1,
        CONTROL_KEY = 2,
        SHIFT_MOD = 1,
        CONTROL_MOD = 2
    }
}
