using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to access the purchased status of mind manager
    /// </summary>
    [Guid("F4B33DDF-964D-4421-AAC6-D689A61E26A5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPurchasedStatusInfo
    {
        /// <summary>
        /// Represents the MindManager  purchase status
        /// </summary>
        bool PurchasedStatus { get; set; }
    }
}
