// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Commands : IEnumerable
    {
        int Count { get; }
        /// <summary>Registers a command of the add-in with the given ProgId under an internal name.</summary>
        Command Add(string pProgId, string pInternalName);
        /// <summary>Adds a file type of the add-in to the host's Save As (description, extension without the dot).</summary>
        ExportFilter AddExportFilter(string pProgId, string pInternalName, string pDescription, string pExtension);
        /// <summary>Adds a file type of the add-in to the host's Open (description, extension without the dot).</summary>
        ImportFilter AddImportFilter(string pProgId, string pInternalName, string pDescription, string pExtension);
    }
}
