/*
 * Holds two untyped references and an integer, and init clears all three to null and zero, then
 * returns the same instance so the call can be chained.
 */
using System.Diagnostics;

namespace MiveMex
{
    class WelvirioObjectRef
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object ptr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object ptr2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int lvalue;

        [DebuggerHidden]
        internal WelvirioObjectRef init()
        {
            ptr = null;
            ptr2 = null;
            lvalue = 0;
            return this;
        }
    }
}
