/*
 * Declares the COM collection interface for review comments, with a count, a validity flag, an Add
 * call and a RemoveAll call. As an IEnumerable it can be walked with foreach.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Item")]
    [Guid("020ECC70-EF66-48AC-8EB5-67E077C64671")]
    public interface IReviewComments : IEnumerable
    {
        [DispId(20)]
        int Count
        {
            [DispId(20)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(21)]
        bool IsValid
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Only pText is required. A C# caller that omits pAuthorName gets the empty-string
        /// default, and omitting Date makes the compiler pass the fixed DateTimeConstant tick value
        /// rather than reading the clock.
        /// </summary>
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.ReviewComment Add([In] [MarshalAs(UnmanagedType.BStr)] string pText, [In] [MarshalAs(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string pAuthorName, [In] [Optional] [DateTimeConstant(599264352000000000L)] DateTime Date);


        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void RemoveAll();
    }
}
