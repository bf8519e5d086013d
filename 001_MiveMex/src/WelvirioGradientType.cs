/*
 * Gradient kinds where each INVERSED_ value is its base plus one; the line-width gradient is
 * 0x100, and its inverse adds 0x200, giving 0x300.
 */
namespace MiveMex
{
    public enum WelvirioGradientType
    {
        NO_GRADIENT = 0,
        LINEAR = 2,
        INVERSED_LINEAR = 3,
        LINEAR2 = 4,
        INVERSED_LINEAR2 = 5,
        CONICAL = 6,
        INVERSED_CONICAL = 7,
        CONICAL_ABS = 12,
        INVERSED_CONICAL_ABS = 13,
        SPHERICAL = 8,
        INVERSED_SPHERICAL = 9,
        ELLIPTICAL = 10,
        INVERSED_ELLIPTICAL = 11,
        LINE_WIDTH_GRADIENT = 0x100,
        INVERSED_LINE_WIDTH_GRADIENT = 0x300
    }
}
