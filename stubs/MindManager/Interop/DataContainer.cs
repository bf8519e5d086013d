// Stands in for the host's type library (Elnerex.MindManager.Interop): a host declaration that no part holds,
// written from its callers with only the members they call. Add a member here when a part calls one.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    public interface DataContainer
    {
        CustomProperties CustomProperties { get; }
        MmDataContainerType DataContainerType { get; }
        bool Visible { get; set; }
        /// <summary>Shows the custom properties in the topic's data container.</summary>
        void InsertCustomProperties();
        float Width { get; set; }
        float Height { get; set; }
    }
}
