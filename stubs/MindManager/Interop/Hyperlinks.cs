// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A topic's hyperlinks, 1-based.</summary>
    public interface Hyperlinks : IEnumerable
    {
        int Count { get; }
        Hyperlink this[int index] { get; }
        Hyperlink AddHyperlink(string pAddress);
        /// <summary>Removes the hyperlink at the 1-based index.</summary>
        void Remove(int index);
    }
}
