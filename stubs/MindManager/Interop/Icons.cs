// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Icons : IIcons
    {
        bool get_HasStockIcon(MmStockIcon stockIcon);
        bool get_HasCustomIcon(string pSignature);
        void RemoveStockIcon(MmStockIcon stockIcon);
        void RemoveCustomIcon(string pSignature);
        /// <summary>Adds a custom icon the map already holds, by its signature.</summary>
        Icon AddCustomIconFromMap(string pSignature);
    }
}
