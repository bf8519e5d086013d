using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elnerex.UI
{
    /// <summary>
    /// Stops and restarts a control's drawing around a batch of changes. On Windows this is
    /// WM_SETREDRAW; Mono has no such message, so there drawing goes on and resuming only repaints.
    /// </summary>
    public static class ControlExtensions
    {
        private const int WM_SETREDRAW = 0x000B;
        private static readonly bool s_isMono = Type.GetType("Mono.Runtime") != null;

        public static void SuspendDrawing(this Control control)
        {
            if (!s_isMono && control.IsHandleCreated)
                SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ResumeDrawing(this Control control, bool redraw = true)
        {
            if (!s_isMono && control.IsHandleCreated)
                SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            if (redraw)
                control.Refresh();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
