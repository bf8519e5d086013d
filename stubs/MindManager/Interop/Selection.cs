// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The selected document objects of a map.</summary>
    public interface Selection : IEnumerable
    {
        int Count { get; }
        bool IsEmpty { get; }
        /// <summary>Whether a topic is among the selected objects.</summary>
        bool HasTopic { get; }
        /// <summary>Whether the object is selected.</summary>
        bool this[IDocumentObject pDocumentObject] { get; }
        /// <summary>The first selected topic; null when no topic is selected.</summary>
        Topic PrimaryTopic { get; }
        /// <summary>The selected object at the 1-based index.</summary>
        object this[int index] { get; }
        void Add(object pObject);
        void RemoveAll();
    }
}
