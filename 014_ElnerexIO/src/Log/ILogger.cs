using System;

namespace Elnerex.IO.Log
{
    /// <summary>
    /// Logs exceptions for the grid readers and writers and for the add-ins that hand them a logger.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs the exception, with an optional message that tells what was going on.
        /// </summary>
        void LogException(Exception exception, string message = null);
    }

    /// <summary>
    /// A log that takes messages by level and category; the message is built only when it is written.
    /// </summary>
    public interface ILoggingHost
    {
        void Log(LogLevel level, string category, Func<string> buildMessage);
    }
}
