/*
 * Marker flags with one bit per shape; CROSS_BOX (3) and CROSS_CIRCLE (9) add CROSS to BOX or
 * CIRCLE.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioMarkerType
    {
        CROSS = 1,
        BOX = 2,
        FILLED_BOX = 4,
        CIRCLE = 8,
        FILLED_CIRCLE = 0x10,
        DOT = 0x20,
        DIAMOND = 0x40,
        FILLED_DIAMOND = 0x80,
        CROSS_BOX = 3,
        CROSS_CIRCLE = 9
    }
}
