// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>
    /// A file type an add-in adds to the host's Open (Commands.AddImportFilter): when the user opens a file of
    /// it, the host raises Import with the file name.
    /// </summary>
    public interface ImportFilter : IImportFilter, IImportFilterEvents_Event { }

    public partial interface IImportFilter
    {
        void Delete();
    }

    public interface IImportFilterEvents_Event
    {
        event IImportFilterEvents_ImportEventHandler Import;
    }
}
