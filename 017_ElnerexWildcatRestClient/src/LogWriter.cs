/*
 * Adapts REST client logging to the shared ClientLogManager writer. Each public method fixes a
 * level and forwards to one of two private Log overloads, which tag entries with "REST". When no
 * writer is set, entries are dropped.
 */
using Elnerex.IO.Log;

namespace Elnerex.Wildcat.RestClient
{
    internal class LogWriter : ILogWriter
    {
        public void LogInternalError(string description)
        {
            // An internal error is an error-level entry with a fixed heading, and the caller's
            // text becomes its description.
            LogError("REST client internal error", description);
        }

        public void LogError(string entry, string description)
        {
            Log(LogLevel.Error, entry, description);
        }

        public void LogError(string entry)
        {
            Log(LogLevel.Error, entry);
        }

        public void LogInfo(string entry, string description)
        {
            Log(LogLevel.Info, entry, description);
        }

        public void LogInfo(string entry)
        {
            Log(LogLevel.Info, entry);
        }

        public void LogDebugData(string entry)
        {
            Log(LogLevel.Debug, entry);
        }

        private static void Log(LogLevel logLevel, string entry, string description)
        {
            if (ClientLogManager.LogWriter != null)
            {
                ((ILoggingHost)ClientLogManager.LogWriter).Log(logLevel, "REST", () =>
                    LogFormatter.LogWithDescription(logLevel, entry, "REST", description));
            }
        }

        private static void Log(LogLevel logLevel, string entry)
        {
            if (ClientLogManager.LogWriter != null)
            {
                ((ILoggingHost)ClientLogManager.LogWriter).Log(logLevel, "REST", () =>
                    LogFormatter.LogWithType(logLevel, entry, "REST"));
            }
        }
    }
}
