// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface DocumentBars : IEnumerable
    {
        /// <summary>Hosts the add-in's window (hWnd) as a bar on the document.</summary>
        DocumentBar Add(int hWnd, bool pIsVisible);
    }
}
