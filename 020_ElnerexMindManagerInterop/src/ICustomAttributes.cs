using System;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> Named attribute values stored under a single namespace URI. </summary>
    [Guid("AED3B2A9-D3EB-46F5-BE4F-97D003243CF7")]
    [ComImport()]
    public interface ICustomAttributes
    {
        /// <summary>
        /// The DispId values here must match the host's. This interface has no InterfaceType
        /// attribute, so it is treated as dual, and the order of its members sets the vtable slots.
        /// Reordering or inserting members would call the wrong host method.
        /// </summary>
        [DispId(21)]
        bool IsValid { [DispId(21)] get; }

        /// <summary> Tests whether an attribute with the given local name exists. </summary>
        [DispId(100)]
        bool HasAttribute([In, MarshalAs(UnmanagedType.BStr)] string pLocalName);

        /// <summary> Sets the value of the attribute with the given local name. </summary>
        [DispId(101)]
        void SetAttributeValue([In, MarshalAs(UnmanagedType.BStr)] string pLocalName,
                               [In, MarshalAs(UnmanagedType.BStr)] string pValue);

        /// <summary> Returns the value of the attribute with the given local name. </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(102)]
        string GetAttributeValue([In, MarshalAs(UnmanagedType.BStr)] string pLocalName);

        /// <summary> Removes the attribute with the given local name. </summary>
        [DispId(103)]
        void DeleteAttribute([In, MarshalAs(UnmanagedType.BStr)] string pLocalName);

        /// <summary> Removes all attributes. </summary>
        [DispId(104)]
        void DeleteAll();

        /// <summary>
        /// DispId 211001 falls outside the 100–104 method range. Keep it exactly as declared rather
        /// than renumbering it in sequence.
        /// </summary>
        [DispId(211001)]
        string NamespaceUri { [DispId(211001)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
