// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>The formulas of a topic or a map.</summary>
    public interface Formulas : IEnumerable
    {
        /// <summary>Adds a formula ("[Result] = SUM(Descendants[Property])"); the host keeps the result property's value.</summary>
        Formula Add(string pFormula);
    }
}
