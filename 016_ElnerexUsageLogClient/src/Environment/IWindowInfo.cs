using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to be used to access WindowInfo object
    /// </summary>
    [Guid("7B4E2D90-1A3C-4E6F-B812-5C9D0A4F7E54")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWindowInfo
    {
        /// <summary>
        /// Sets the window state
        /// </summary>
        void SetState(WindowState state);
        /// <summary>
        /// The window state
        /// </summary>
        WindowState State { get; set; }
    }
}
