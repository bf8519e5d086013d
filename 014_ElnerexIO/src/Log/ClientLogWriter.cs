using System;
using System.IO;

namespace Elnerex.IO.Log
{
    /// <summary>
    /// Writes log lines at or above a level to a text file (appending) or to a given writer.
    /// </summary>
    public class ClientLogWriter : ILogger, ILoggingHost
    {
        private readonly TextWriter m_writer;
        private readonly object m_lock = new object();

        public ClientLogWriter(TextWriter writer, LogLevel minimumLevel = LogLevel.Info)
        {
            m_writer = writer;
            MinimumLevel = minimumLevel;
        }

        public ClientLogWriter(string filePath, LogLevel minimumLevel = LogLevel.Info)
            : this(new StreamWriter(filePath, true) { AutoFlush = true }, minimumLevel)
        {
        }

        public LogLevel MinimumLevel { get; set; }

        public void Log(LogLevel level, string category, Func<string> buildMessage)
        {
            if (level < MinimumLevel)
                return;
            var line = buildMessage();
            lock (m_lock)
            {
                m_writer.WriteLine(line);
                m_writer.Flush();
            }
        }

        public void LogException(Exception exception, LogLevel level)
        {
            Log(level, "Exception", () => LogFormatter.LogWithDescription(level, exception.GetType().FullName, "Exception", exception.ToString()));
        }

        public void LogException(Exception exception, string message = null)
        {
            Log(LogLevel.Error, "Exception", () => LogFormatter.LogWithDescription(LogLevel.Error, message ?? exception.GetType().FullName, "Exception", exception.ToString()));
        }
    }
}
