/*
 * Anchoring flags: horizontal bits 1 and 2, vertical bits 0x10 and 0x20, both centers zero.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioAnchoringType
    {
        HCENTER = 0,
        VCENTER = 0,
        HLEFT = 1,
        HRIGHT = 2,
        VTOP = 0x10,
        VBOTTOM = 0x20
    }
}
