/*
 * Compatibility levels; LATEST_RELEASE is int.MaxValue, above every other possible level.
 */
namespace MiveMex
{
    public enum WelvirioCompatibilityMode
    {
        PRE_2_9 = 0,
        LATEST_RELEASE = 0x7fffffff
    }
}
