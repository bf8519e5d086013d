/*
 * Spline kinds numbered from one: B-spline and C-spline.
 */
namespace MiveMex
{
    public enum WelvirioSplineType
    {
        B_SPLINE = 1,
        C_SPLINE = 2
    }
}
