// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A formula of a topic or a map.</summary>
    public interface Formula
    {
        string Text { get; }
        /// <summary>Deletes the formula from its topic.</summary>
        void Delete();
    }
}
