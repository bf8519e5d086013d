/*
 * Declares the COM-facing logging contract: events are recorded through three entry points, and
 * the logger's lifecycle and sender service are controlled separately. In UsageLog, every event is
 * dropped until Start has initialized the logger.
 */
using System;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// This interface defines the methods for logging events and controlling the logger
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILogger
    {
        void LogCommandEvent(string commandID,
                             string commandName,
                             string sourceID,
                             string sourceDesc,
                             CommandContextUI contextUI,
                             string RibbonTabID,
                             string RibbonTabURI,
                             string previousRibbonTabId,
                             string TaskPaneId,
                             string PreviousTaskPaneId,
                             string contextMenu,
                             bool keyBoardUsed,
                             string language);

        void LogEnvironment(Environment.IEnvironmentInfo environmentInfo);

        /// <summary>
        /// UsageLog ignores EventType.Command here, so command events must go through
        /// LogCommandEvent.
        /// </summary>
        void LogEvent(EventType eventType, CommandInfo commandInfo);

        /// <summary>
        /// Call SetSubscriptionInfo before this, because Start logs the startup environment using
        /// the stored subscription info.
        /// </summary>
        void Start();

        void SetSubscriptionInfo(Environment.SubscriptionInfo subscriptionInfo);

        /// <summary>
        /// In UsageLog this only logs a shutdown command event. Releasing the logger is left to
        /// Dispose.
        /// </summary>
        void ShutDown();

        void Dispose();

        /// <summary>
        /// UsageLog swallows any failure from starting or stopping the service.
        /// </summary>
        void StartLogService();

        void StopLogService();
    }
}
