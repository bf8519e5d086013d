using System;
using System.Windows.Forms;

/// <summary>
/// Wraps a native window handle so it can be used as an owner of forms.
/// </summary>
internal class Win32Window : IWin32Window
{
    private IntPtr handle;

    /// <summary>
    /// The int overload serves hosts that expose the window handle as a 32-bit integer.
    /// </summary>
    public Win32Window(int hWnd)
    {
        handle = (IntPtr)hWnd;
    }

    public Win32Window(IntPtr hWnd)
    {
        handle = hWnd;
    }

    public virtual IntPtr Handle
    {
        get { return handle; }
    }
}
