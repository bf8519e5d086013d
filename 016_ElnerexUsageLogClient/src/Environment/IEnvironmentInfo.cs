using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods for accessing environment info
    /// </summary>
    [Guid("B642C03C-2A1F-49CE-9766-301D4E5231C6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnvironmentInfo
    {
        /// <summary>
        /// operating system information
        /// </summary>
        Environment.OperatingSystemInfo OperatingSystem { get; set; }

        /// <summary>
        /// Physical memory information
        /// </summary>
        Environment.PhysicalMemoryInfo PhysicalMemory { get; set; }

        /// <summary>
        /// Hard disk information
        /// </summary>
        Environment.HardDiskInfo HardDisk { get; set; }

        /// <summary>
        /// Video card information
        /// </summary>
        Environment.VideoInfo Video { get; set; }

        /// <summary>
        /// MindManager product information
        /// </summary>
        Environment.MindManagerInfo MindManager { get; set; }

        /// <summary>
        /// Mindmanager window information
        /// </summary>
        Environment.WindowInfo MindManagerWindow { get; set; }

        /// <summary>
        /// WorkspaceManager window information
        /// </summary>
        Environment.WindowInfo WorkspaceManagerWindow { get; set; }

        /// <summary>
        /// MindManager Quick Access Toolbar( QAT) information
        /// </summary>
        Environment.QatInfo MindManagerQat { get; set; }

        /// <summary>
        /// List of Add-Ins currently installed
        /// </summary>
        Environment.AddInsInfo AddInsInfo { get; set; }

        /// <summary>
        /// WorkspaceManager Quick Access Toolbar( QAT) information
        /// </summary>
        Environment.QatInfo WorkspaceManagerQat { get; set; }

        /// <summary>
        /// MindManager Ribbon information
        /// </summary>
        Environment.RibbonInfo MindManagerRibbon { get; set; }

        /// <summary>
        /// WorkspaceManager Ribbon information
        /// </summary>
        Environment.RibbonInfo WorkspaceManagerRibbon { get; set; }

        /// <summary>
        /// PanAndZoom Information
        /// </summary>
        Environment.PanAndZoomInfo PanAndZoom { get; set; }

        /// <summary>
        /// PurchasedStatus information
        /// </summary>
        Environment.PurchasedStatusInfo PurchasedState { get; set; }

        /// <summary>
        /// Task pane information
        /// </summary>
        Environment.TaskPaneInfo TaskPane { get; set; }

        /// <summary>
        /// Auto Sign in information
        /// </summary>
        Environment.AutomaticSignInInfo AutomaticSignIn { get; set; }

        /// <summary>
        /// Subscriptoni information
        /// </summary>
        Environment.SubscriptionInfo SubscriptionInfo { get; set; }
    }
}
