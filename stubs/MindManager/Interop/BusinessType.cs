// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface BusinessType : IBusinessTypeEvents_Event
    {
        string Uri { get; }
        string ToolTip { get; set; }
        int DisableUiMask { get; set; }
        BusinessTypeVariations Variations { get; }
        Controls ContextMenu { get; }
        DataContainerDefinition DataContainerDefinition { get; }
        bool ShowContextMenuOnClick { get; set; }
        MmDataContainerType DataContainerType { get; set; }
    }

    public interface IBusinessTypeEvents_Event
    {
        event IBusinessTypeEvents_BusinessTopicAddedEventHandler BusinessTopicAdded;
        event IBusinessTypeEvents_RefreshEventHandler Refresh;
    }
}
