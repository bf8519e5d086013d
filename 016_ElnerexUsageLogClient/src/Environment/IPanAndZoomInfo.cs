using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to be used to access PanAndZoomInfo object
    /// </summary>
    [Guid("8360A540-1120-46E9-BA84-21C69935CDA8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPanAndZoomInfo
    {
        /// <summary>
        /// weither a PanAndZoom control is present
        /// </summary>
        bool Visible { get; set; }
    }
}
