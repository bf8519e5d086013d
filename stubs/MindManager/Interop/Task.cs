// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Task : ITask
    {
        /// <summary>The task's categories, separated by commas.</summary>
        string Categories { get; set; }
        bool IsCompleteLockedByConditionalFormatting { get; }
        bool IsPriorityLockedByConditionalFormatting { get; }
        bool IsResourceRemovingLockedByConditionalFormatting(string pResource);
    }
}
