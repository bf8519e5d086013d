// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>A document event the add-in listens to (Events.AddDocumentEvent); Fire is raised while Enabled.</summary>
    public interface Event : IEventEvents_Event
    {
        bool Enabled { get; set; }
        void Delete();
    }

    /// <summary>Event flags for Events.AddDocumentEvent (combinable).</summary>
    [Flags]
    public enum MmEventFlag
    {
        mmEventFlagDocumentOpen = 0x1,
        mmEventFlagDocumentClose = 0x2,
        mmEventFlagDocumentSave = 0x4,
        mmEventFlagObjectAdded = 0x8,
        mmEventFlagObjectModified = 0x10,
        mmEventFlagDocumentNew = 0x20,
        mmEventFlagDocumentActivate = 0x40,
        mmEventFlagDocumentDeactivate = 0x80,
        mmEventFlagSelectionChanged = 0x800
    }
}
