using System;
using System.IO;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.AddInLibrary
{
    /// <summary>
    /// An add-in's log. It is also the grid readers' and writers' logger (Elnerex.IO.Log.ILogger).
    /// </summary>
    public interface ILogger : Elnerex.IO.Log.ILogger
    {
        void LogError(string message);
        void LogError(string message, Exception exception);
        void LogMessage(string message);
    }

    /// <summary>
    /// Writes an add-in's log lines to a text file in the user's local application data folder.
    /// </summary>
    internal sealed class FileLogger : ILogger
    {
        private readonly object m_lock = new object();

        internal FileLogger(LogCategory category, string name)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Elnerex", "Logs", category.ToString());
            Directory.CreateDirectory(folder);
            FilePath = Path.Combine(folder, name + ".log");
        }

        internal string FilePath { get; }

        public void LogException(Exception exception, string message = null)
        {
            Write("ERROR", (message != null ? message + " " : string.Empty) + exception);
        }

        public void LogError(string message)
        {
            Write("ERROR", message);
        }

        public void LogError(string message, Exception exception)
        {
            Write("ERROR", exception != null ? message + " " + exception : message);
        }

        public void LogMessage(string message)
        {
            Write("INFO", message);
        }

        private void Write(string level, string text)
        {
            try
            {
                lock (m_lock)
                    File.AppendAllText(FilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {text}{Environment.NewLine}");
            }
            catch (IOException)
            {
                // A log that cannot be written must not stop the add-in.
            }
        }
    }
}
