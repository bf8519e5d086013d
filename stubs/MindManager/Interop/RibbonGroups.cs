// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface RibbonGroups : IRibbonGroups
    {
        int Count { get; }
        /// <summary>Adds a group at index with its display name, URI and image.</summary>
        RibbonGroup Add(int index, string pDisplayName, string pUri, string pImagePath);
    }
}
