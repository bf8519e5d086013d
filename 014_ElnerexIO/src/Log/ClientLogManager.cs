using System;
using System.Diagnostics;

namespace Elnerex.IO.Log
{
    /// <summary>
    /// The process-wide client log. Nothing is written to it until a writer is installed; until then
    /// errors go to the trace output.
    /// </summary>
    public static class ClientLogManager
    {
        public static ClientLogWriter LogWriter { get; set; }

        public static void LogExceptionAsError(Exception exception, string category, string title)
        {
            var writer = LogWriter;
            if (writer != null)
            {
                writer.Log(LogLevel.Error, category, () => LogFormatter.LogWithDescription(LogLevel.Error, title, category, exception.ToString()));
            }
            else
            {
                Trace.WriteLine(LogFormatter.LogWithDescription(LogLevel.Error, title, category, exception.ToString()));
            }
        }
    }

    /// <summary>
    /// Copies diagnostic text to the debug (trace) output.
    /// </summary>
    public static class DebugInfoManager
    {
        public static void LogDebugInfo(string text)
        {
            Trace.Write(text);
        }
    }
}
