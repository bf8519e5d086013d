// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>An undoable change: Start raises Execute with the document.</summary>
    public interface Transaction
    {
        event ITransactionEvents_ExecuteEventHandler Execute;
        void Start();
        void Commit();
        bool IsUndoable { get; set; }
        bool IsExecuting { get; }
    }
}
