// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface DataContainerDefinition
    {
        CustomPropertiesDefinition CustomPropertiesDefinition { get; }
        /// <summary>Raised before the host opens the topic's property editor; pCancel keeps it closed.</summary>
        event IDataContainerDefinitionEvents_StartEditorEventHandler StartEditor;
        /// <summary>Raised after the user changed the topic's properties in the editor.</summary>
        event IDataContainerDefinitionEvents_SubmitEditorEventHandler SubmitEditor;
    }

    public delegate void IDataContainerDefinitionEvents_SubmitEditorEventHandler([In, MarshalAs(UnmanagedType.Interface)] Topic pTopic);
}
