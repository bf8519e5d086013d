using System;
using System.Globalization;

namespace Elnerex.IO.Log
{
    /// <summary>
    /// Builds the text of one log line.
    /// </summary>
    public static class LogFormatter
    {
        public static string LogWithType(LogLevel level, string entry, string category)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, level, category, entry);
        }

        public static string LogWithDescription(LogLevel level, string entry, string category, string description)
        {
            return string.IsNullOrEmpty(description) ? LogWithType(level, entry, category) : LogWithType(level, entry, category) + " - " + description;
        }
    }
}
