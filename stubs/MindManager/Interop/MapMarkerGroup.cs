// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface MapMarkerGroup : IMapMarkerGroup
    {
        MapMarker AddStockIconMarker(string pLabel, MmStockIcon stockIcon);
        int Count { get; }
        /// <summary>1-based.</summary>
        MapMarker this[int index] { get; }
        string GroupId { get; }
    }
}
