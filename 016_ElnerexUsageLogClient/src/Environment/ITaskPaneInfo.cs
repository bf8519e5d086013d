using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client.Environment
{
    /// <summary>
    /// This interface defines the methods used to access TaskPaneInfo object
    /// </summary>
    [Guid("55C245C9-D0CB-4DEA-B460-FAB03E615193")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskPaneInfo
    {
        /// <summary>
        /// Also exposed as a method besides the ActivePane setter, for COM callers that set the
        /// value in one call.
        /// </summary>
        void SetActivePane(string activePane);
        /// <summary>
        /// The active task pane
        /// </summary>
        string ActivePane { get; set; }
    }
}
