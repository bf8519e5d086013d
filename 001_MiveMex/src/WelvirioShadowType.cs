/*
 * Shadow direction: out is zero, in is one.
 */
namespace MiveMex
{
    public enum WelvirioShadowType
    {
        SHADOW_OUT = 0,
        SHADOW_IN = 1
    }
}
