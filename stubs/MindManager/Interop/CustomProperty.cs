// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A custom property of a topic (name, value, format).</summary>
    public interface CustomProperty
    {
        string CustomPropertyName { get; }
        string Uri { get; }
        object Value { get; set; }
        bool Basic { get; set; }
        bool ReadOnly { get; set; }
        /// <summary>False while no value was set.</summary>
        bool HasValue { get; }
        /// <summary>The value as the host shows it (formatted text).</summary>
        string DisplayValue { get; }
        CustomPropertyFormat CustomPropertyFormat { get; }
    }
}
