/*
 * Declares the COM interface for looking up remote places by string. One call maps a URL string to
 * an id string, one answers with a bool for an id string, and one returns the RemotePlace
 * interface for an id string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [Guid("6D048FC4-163E-485C-8784-08D7B76480C9")]
    public interface IRemotePlacesManager
    {
        /// <summary>
        /// DispIds 222101 to 222103 repeat those on IRemotePlace, but each interface resolves its
        /// own DispIds, so they do not conflict.
        /// </summary>
        [DispId(222101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool HasRemotePlace([In] [MarshalAs(UnmanagedType.BStr)] string pRemotePlaceId);

        [DispId(222102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string FindRemotePlaceIdByRemoteUrl([In] [MarshalAs(UnmanagedType.BStr)] string pRemoteUrl);

        [DispId(222103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.RemotePlace GetRemotePlace([In] [MarshalAs(UnmanagedType.BStr)] string pRemotePlaceId);
    }
}
