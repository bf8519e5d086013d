/*
 * Wraps a raw window handle, given as an int or an IntPtr, as an IWin32Window so it can be passed
 * where WinForms expects a window owner.
 */
using System.Windows.Forms;

class Win32Window : IWin32Window
{
    private System.IntPtr handle;

    public Win32Window(int hWnd) { handle = (System.IntPtr)hWnd; }
    public Win32Window(System.IntPtr hWnd) { handle = hWnd; }

    public virtual System.IntPtr Handle
    {
        get { return handle; }
    }
}
