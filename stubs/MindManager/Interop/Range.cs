// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>Objects of a map (Document.Range), 1-based: topics, or relationships.</summary>
    public interface Range : System.Collections.IEnumerable
    {
        int Count { get; }
        object this[int index] { get; }
        /// <summary>The object of the range with this guid; null if none.</summary>
        object FindByGuid(string pGuid);
    }
}
