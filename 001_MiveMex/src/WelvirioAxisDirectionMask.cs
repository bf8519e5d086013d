/*
 * Masks testing an axis direction code for its positive and vertical bits.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioAxisDirectionMask
    {
        POSITIVE_AXIS_MASK = 1,
        VERTICAL_AXIS_MASK = 8
    }
}
