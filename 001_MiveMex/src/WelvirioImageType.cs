/*
 * Image kinds; zero is Unspecified, and fixed and scaled are one and two.
 */
namespace MiveMex
{
    public enum WelvirioImageType
    {
        FIXED_IMAGE = 1,
        SCALED_IMAGE = 2,
        Unspecified = 0
    }
}
