/*
 * Pan flags: bits 1 and 2 pan X and Y, and bits 4 and 8 are their auto forms.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioPanType
    {
        NO_PAN = 0,
        PAN_X = 1,
        PAN_Y = 2,
        PAN_XY = 3,
        PAN_X_AUTO = 4,
        PAN_Y_AUTO = 8,
        PAN_XY_AUTO = 12
    }
}
