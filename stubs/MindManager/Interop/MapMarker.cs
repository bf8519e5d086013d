// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface MapMarker : IMapMarker
    {
        bool IsValid { get; }
        MapMarkerIcon Icon { get; }
        MapMarkerPriority Priority { get; }
        MapMarkerPercentage Percentage { get; }
        /// <summary>The kind of group the marker belongs to.</summary>
        MmMapMarkerGroupType Type { get; }
        void Delete();
        /// <summary>Writes the marker's icon as a picture file.</summary>
        void SaveIcon(string pPath, MmGraphicType graphicType);
    }

    /// <summary>The priority of a priority map marker.</summary>
    public interface MapMarkerPriority
    {
        MmTaskPriority Priority { get; }
    }

    /// <summary>The percentage of a progress map marker.</summary>
    public interface MapMarkerPercentage
    {
        int Percentage { get; }
    }
}
