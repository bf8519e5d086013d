/*
 * Eighteen boolean transform kinds, BOOL0_XF to BOOL17_XF, each valued at its own index, so 0x10
 * and 0x11 are 16 and 17.
 */
namespace MiveMex
{
    public enum WelvirioBoolXformType
    {
        BOOL0_XF = 0,
        BOOL1_XF = 1,
        BOOL2_XF = 2,
        BOOL3_XF = 3,
        BOOL4_XF = 4,
        BOOL5_XF = 5,
        BOOL6_XF = 6,
        BOOL7_XF = 7,
        BOOL8_XF = 8,
        BOOL9_XF = 9,
        BOOL10_XF = 10,
        BOOL11_XF = 11,
        BOOL12_XF = 12,
        BOOL13_XF = 13,
        BOOL14_XF = 14,
        BOOL15_XF = 15,
        BOOL16_XF = 0x10,
        BOOL17_XF = 0x11
    }
}
