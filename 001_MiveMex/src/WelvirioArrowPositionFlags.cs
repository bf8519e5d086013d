/*
 * Arrow position flags; 3 combines start and end, while 5 is middle plus the start bit.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioArrowPositionFlags
    {
        START_APOS = 1,
        END_APOS = 2,
        START_END_APOS = 3,
        MIDDLE_APOS = 4,
        MIDDLE_INVERSED_APOS = 5
    }
}
