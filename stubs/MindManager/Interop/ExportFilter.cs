// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>
    /// A file type an add-in adds to the host's Save As (Commands.AddExportFilter): when the user saves the map
    /// in it, the host raises Export with the map and the file name.
    /// </summary>
    public interface ExportFilter : IExportFilter, IExportFilterEvents_Event { }

    public partial interface IExportFilter
    {
        /// <summary>Whether the user asked the host to open the file after this export.</summary>
        bool IsOpenEnabledForCurrentExport { get; }
        void Delete();
    }

    public interface IExportFilterEvents_Event
    {
        event IExportFilterEvents_ExportEventHandler Export;
    }
}
