/*
 * Writes messages through System.Diagnostics.Trace, each prefixed with the current local time and
 * a level tag, so output reaches whatever trace listeners are attached.
 */
using System;
using System.Diagnostics;

namespace MindManagerViewer.Log
{
    public class DefaultLogger : ILogger
    {
        public DefaultLogger()
        {
            // do nothing
        }

        public void Debug(string message)
        {
            // With the current culture's date format, "Started" yields the timestamp followed by "
            // DEBUG - Started".
            Trace.WriteLine(string.Format("{0} DEBUG - {1}", DateTime.Now.ToString(), message));
        }

        public void Info(string message)
        {
            Trace.WriteLine(string.Format("{0} INFO - {1}", DateTime.Now.ToString(), message));
        }

        public void Warning(string message)
        {
            Trace.WriteLine(string.Format("{0} WARN - {1}", DateTime.Now.ToString(), message));
        }

        public void Error(string message)
        {
            Trace.WriteLine(string.Format("{0} ERROR - {1}", DateTime.Now.ToString(), message));
        }

        public void Debug(string message, Exception ex)
        {
            // Only the exception's Message is kept, not its type or stack trace; "Load failed"
            // with message "Denied" becomes "Load failed. Exception: Denied" before the level
            // prefix.
            this.Debug(string.Format("{0}. Exception: {1}", message, ex.Message));
        }

        public void Info(string message, Exception ex)
        {
            this.Info(string.Format("{0}. Exception: {1}", message, ex.Message));
        }

        public void Warning(string message, Exception ex)
        {
            this.Warning(string.Format("{0}. Exception: {1}", message, ex.Message));
        }

        public void Error(string message, Exception ex)
        {
            this.Error(string.Format("{0}. Exception: {1}", message, ex.Message));
        }
    }
}
