// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface MapMarkerGroups : IEnumerable
    {
        bool IsValid { get; }
        int Count { get; }
        /// <summary>1-based.</summary>
        MapMarkerGroup this[int index] { get; }
        MapMarker FindStockIconMarker(MmStockIcon stockIcon);
        MapMarker FindCustomIconMarker(string customIconSignature);
        MapMarkerGroup AddIconMarkerGroup(string pName);
    }
}
