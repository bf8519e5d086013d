/*
 * Convexity setting with automatic, convex and non-convex values from zero.
 */
namespace MiveMex
{
    public enum WelvirioConvexType
    {
        AUTO_CONVEX = 0,
        CONVEX = 1,
        NON_CONVEX = 2
    }
}
