/*
 * Exposes one call that shows a notification with a title, a message and an
 * MmNotificationsDialogOptions value. Every parameter has a default, so ShowNotification() with no
 * arguments compiles and passes mmNotificationsDialogOptionsDefault.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier]
    [Guid("5D05EB6A-7169-46E7-B26A-170C6F92E521")]
    [ComImport]
    public interface INotificationsDialog
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(110101)]
        void ShowNotification([In, MarshalAs(UnmanagedType.BStr)] string pTitle = "", [In, MarshalAs(UnmanagedType.BStr)] string pMessage = "", [In] MmNotificationsDialogOptions dialogOptions = MmNotificationsDialogOptions.mmNotificationsDialogOptionsDefault);
    }
}
