using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> An object that belongs to a document. </summary>
    [Guid("0D095AB8-E847-4447-9080-BAD0FAEC1A8F")]
    [ComImport()]
    public interface IDocumentObject : IBaseObject
    {
        /// <summary>
        /// This redeclares IBaseObject.IsValid with DispId 21, the same id used by IDocument and
        /// ICustomAttributes.
        /// </summary>
        [DispId(21)]
        new bool IsValid { [DispId(21)] get; }

        [DispId(1002)]
        new string Guid { [DispId(1002)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// This returns MmDocumentObjectType, which tells callers what kind of object FindByGuid on
        /// a document returned.
        /// </summary>
        [DispId(2001)]
        MmDocumentObjectType Type { [DispId(2001)] get; }

        [DispId(2002)]
        Document Document { [DispId(2002)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary> Deletes the object from its document. </summary>
        [DispId(2101)]
        void Delete();
    }
}
