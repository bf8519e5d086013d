/*
 * Arrow fill flags where FILL_EDGE_ATYPE, 3, is LINE_ATYPE and FILL_ATYPE together.
 */
namespace MiveMex
{
    using System;

    [Flags]
    public enum WelvirioArrowFillTypeFlags
    {
        LINE_ATYPE = 1,
        FILL_ATYPE = 2,
        FILL_EDGE_ATYPE = 3
    }
}
