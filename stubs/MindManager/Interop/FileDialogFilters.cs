// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The dialog's file type filters, 1-based.</summary>
    public interface FileDialogFilters : IEnumerable
    {
        int Count { get; }
        FileDialogFilter this[int index] { get; }
        void Delete(int index);
        FileDialogFilter Add(string pDescription, string pExtensions);
    }
}
