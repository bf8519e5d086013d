// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface Hyperlink
    {
        string Address { get; }
        /// <summary>False for a link relative to the map's hyperlink base (DocumentProperties.CurrentHyperlinkBase).</summary>
        bool Absolute { get; set; }
        /// <summary>The bookmark (fragment) the link points at; empty if none.</summary>
        string Bookmark { get; }
        /// <summary>Opens the link as a click on it does; with pFireEvents the link manager's BeforeHyperlinkOpened comes first (an add-in may cancel).</summary>
        void Open(bool pFireEvents);
    }
}
