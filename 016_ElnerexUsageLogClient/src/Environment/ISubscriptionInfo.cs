using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods to access the MindManager subscription information
    /// </summary>
    [Guid("C5F19A3B-8E2D-4C7A-9B60-1F4E3D8A2B65")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISubscriptionInfo
    {
        /// <summary>
        /// Whether the user is on a trial license rather than a subscription
        /// </summary>
        Boolean IsTrial { get; set; }
        /// <summary>
        /// The type of products associated to the subscription
        /// </summary>
        Int32 Products { get; set; }
        /// <summary>
        /// When the subscription expires
        /// </summary>
        DateTime ExpiryDate { get; set; }
        /// <summary>
        /// Whether there is a subscription expiry date
        /// </summary>
        Boolean HasExpiryDate { get; set; }
    }
}
