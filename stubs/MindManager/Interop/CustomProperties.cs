// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The custom properties of a topic's data container (by property uri).</summary>
    public interface CustomProperties
    {
        CustomPropertyCollection CustomPropertyCollection { get; }
        void SetCustomPropertyValue(string pUri, object value);
        object GetCustomPropertyValue(string pUri);
    }
}
