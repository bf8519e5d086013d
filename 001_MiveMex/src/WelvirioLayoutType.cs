/*
 * Layout operations numbered 1 to 19: six alignments, then seven equal-size and equal-spacing
 * operations, then six set operations for size, distance and space.
 */
namespace MiveMex
{
    public enum WelvirioLayoutType
    {
        ALIGN_LEFT = 1,
        ALIGN_RIGHT = 2,
        ALIGN_HCENTER = 3,
        ALIGN_TOP = 4,
        ALIGN_BOTTOM = 5,
        ALIGN_VCENTER = 6,
        SET_EQUAL_VSIZE = 7,
        SET_EQUAL_HSIZE = 8,
        SET_EQUAL_SIZE = 9,
        SET_EQUAL_VDISTANCE = 10,
        SET_EQUAL_HDISTANCE = 11,
        SET_EQUAL_VSPACE = 12,
        SET_EQUAL_HSPACE = 13,
        SET_VSIZE = 14,
        SET_HSIZE = 15,
        SET_VDISTANCE = 0x10,
        SET_HDISTANCE = 0x11,
        SET_VSPACE = 0x12,
        SET_HSPACE = 0x13
    }
}
