/*
 * Single-bit flags that the axis outline types are built from.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioAxisOutlineFlags
    {
        AXIS_ELEM = 1,
        BOX_ELEM = 2,
        MINOR_ELEM = 4,
        MAJOR_ELEM = 8
    }
}
