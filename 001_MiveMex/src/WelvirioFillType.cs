/*
 * Fill flags: FILL_EDGE, 3, combines EDGE and FILL; LINE_FILL is bit 4.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioFillType
    {
        EDGE = 1,
        FILL = 2,
        FILL_EDGE = 3,
        LINE_FILL = 4
    }
}
