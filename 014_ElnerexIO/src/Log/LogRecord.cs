// Joined from 017_ElnerexWildcatRestClient/src/LogRecord.cs (the one copy; 017's stays out of the build).
using System.Diagnostics;
using System.Text;

namespace Elnerex.IO.Log
{
    /// <summary>
    /// Log information for none http sources lime Dropbox, GoogleDrive, OneDrive
    /// </summary>
    public class LogRecord : ILogRecord
    {
        private StringBuilder _message;
        private static ILogWriter _logWriter;
        /// <summary>
        /// The writer is static and shared by every record; until it is set, output goes to Trace.
        /// </summary>
        public static ILogWriter LogWriter
        {
            set { _logWriter = value; }
        }

        #region ILogRecord Implementation.

        public ILogRecord Initialize(string message)
        {
            // Initialize must be called before Append or any Log method, because the builder is
            // created only here.
            _message = new StringBuilder(message);
            return this;
        }

        /// <summary>
        /// With the delimiter on, ("Size", 5) appends ", Size = 5"; with it off, " Size = 5".
        /// </summary>
        public ILogRecord Append(string name, object value, bool addDelimeter = true)
        {
            if (addDelimeter)
                _message.Append(",");
            _message.Append(" "+ name + " = " + value);
            return this;
        }

        public ILogRecord Append(string item, bool addDelimeter = true)
        {
            if (addDelimeter)
                _message.Append(", "+item);
            else
                _message.Append(" "+item);
            return this;
        }

        /// <summary>
        /// One record can be logged more than once, since logging leaves the message unchanged.
        /// </summary>
        public void LogInfo()
        {
            if(_logWriter != null)
               _logWriter.LogInfo(_message.ToString());
            else
                Trace.WriteLine(_message.ToString());
        }

        public void LogDebugData()
        {
            if (_logWriter != null)
                _logWriter.LogDebugData(_message.ToString());
            else
                Trace.WriteLine(_message.ToString());
        }

        public void LogError()
        {
            if (_logWriter != null)
                _logWriter.LogError(_message.ToString());
            else
                Trace.WriteLine(_message.ToString());
        }
      
        #endregion //ILogRecord implementation
    }
}
