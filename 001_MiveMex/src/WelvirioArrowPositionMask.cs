/*
 * Masks splitting an arrow code: low four bits position, next four type.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioArrowPositionMask
    {
        ARROW_POSITION_MASK = 15,
        ARROW_TYPE_MASK = 240
    }
}
