/*
 * Declares the COM interface for a remote storage location in the host. Besides a validity flag it
 * has three file transfers keyed by string ids and local paths. None of them returns a transfer
 * result directly; each hands back an AsyncCallbackOperation interface pointer for the caller to
 * keep.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [Guid("9D02B896-DA78-442C-B5EF-B63932E182BC")]
    public interface IRemotePlace
    {
        [DispId(21)]
        bool IsValid
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Creation takes a folder id plus a remote file name, while upload and download take a
        /// file id. Every string, including the local path, travels as a BSTR.
        /// </summary>
        [DispId(222101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.AsyncCallbackOperation CreateFileAsync([In] [MarshalAs(UnmanagedType.BStr)] string pRemoteFolderId, [In] [MarshalAs(UnmanagedType.BStr)] string pRemoteFileName, [In] [MarshalAs(UnmanagedType.BStr)] string pSourceFilePath);

        /// <summary>
        /// forceUnlock is optional with a default of false, so UploadFileAsync(id, path) is sent
        /// exactly as UploadFileAsync(id, path, false).
        /// </summary>
        [DispId(222102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.AsyncCallbackOperation UploadFileAsync([In] [MarshalAs(UnmanagedType.BStr)] string pRemoteFileId, [In] [MarshalAs(UnmanagedType.BStr)] string pSourceFilePath, [In] [Optional] [DefaultParameterValue(false)] bool forceUnlock);

        [DispId(222103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.AsyncCallbackOperation DownloadFileAsync([In] [MarshalAs(UnmanagedType.BStr)] string pRemoteFileId, [In] [MarshalAs(UnmanagedType.BStr)] string pTargetFilePath);
    }
}
