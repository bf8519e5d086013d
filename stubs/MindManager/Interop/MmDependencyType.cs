// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public enum MmDependencyType
    {
        MmDependencyNone = 0,
        MmDependencyFinishToStart = 1,
        MmDependencyStartToStart = 2,
        MmDependencyFinishToFinish = 3,
        MmDependencyStartToFinish = 4
    }
}
