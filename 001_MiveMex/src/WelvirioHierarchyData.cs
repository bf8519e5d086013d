/*
 * Carries a callback-type condition, an object and a subobject, plus an internal busy flag hidden
 * from the debugger.
 */
using System.Diagnostics;

namespace MiveMex
    {
    public class WelvirioHierarchyData
        {
        public WelvirioHierarchyCallbackType condition;

        public WelvirioObject    welvirio_object;

        public WelvirioObject    subobject;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal bool busy;
        }
    }
