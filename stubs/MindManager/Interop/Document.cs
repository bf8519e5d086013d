// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A map document (coclass interface over IDocument).</summary>
    public interface Document : IDocument { }

    public partial interface IDocument
    {
        /// <summary>The whole map as XML (root ap:Map).</summary>
        string Xml { get; }
        DocumentBars DocumentBars { get; }
        /// <summary>Saves the map under the file name (raises the save event).</summary>
        void SaveAs(string pFileName, bool pSaveForVersion = false);
        void Save();
        /// <summary>Saves the map under the file name; with pSaveAsCopy the map keeps its own file name.</summary>
        void SaveAsWithVersionOption(bool pSaveForVersion, string pFileName, bool pSaveAsCopy);
        void SaveWithVersionOption(bool pSaveForVersion);
        /// <summary>Reduces the map's images for the web.</summary>
        void OptimizeForWeb(bool pShowProgress);
        /// <summary>Closes the map (it leaves Documents; the map opened before it becomes active).</summary>
        void Close();
        /// <summary>The view the map is shown in.</summary>
        MmViewMode ActiveViewMode { get; }
        /// <summary>The 1-based hyperlink whose title the pointer rests on in the map; 0 if none.</summary>
        int HoveredLinkTitleIndex { get; }
    }
}
