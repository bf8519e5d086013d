using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to be used to access RibbonInfo object
    /// </summary>
    [Guid("3E8A1F27-6C4D-4B9E-A5F0-8D2B7C1E6A43")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRibbonInfo
    {
        /// <summary>
        /// Sets the Ribbon window state
        /// </summary>
        void SetState(WindowState state);
        /// <summary>
        /// The Ribbon window state
        /// </summary>
        WindowState State { get; set; }
    }
}
