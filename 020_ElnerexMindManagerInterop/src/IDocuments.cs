using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> Contains all the open Document objects in a session of
    /// Elnerex MindManager. Encapsulates the Documents collection. </summary>
    [Guid("C8574969-FEBE-45A4-970B-5DB65C70BCA0")]
    [ComImport()]
    [DefaultMember("Item")]
    public interface IDocuments : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the COM DISPID_NEWENUM. The custom marshaler turns the host's IEnumVARIANT
        /// into an IEnumerator, which lets foreach work over the open documents. It must stay first
        /// in the vtable order.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler,
                           MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary> Creates a new document and returns the corresponding Document object. </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(100)]
        Document Add([In] bool Visible = true);
    }
}
