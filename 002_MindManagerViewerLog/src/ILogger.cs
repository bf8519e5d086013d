/*
 * Defines the logging contract of four levels, each with a message-only form and a form that also
 * carries an exception.
 */
using System;

namespace MindManagerViewer.Log
{
    public interface ILogger
    {
        void Debug(string message);

        void Debug(string message, Exception ex);

        void Info(string message);

        void Info(string message, Exception ex);

        void Warning(string message);

        void Warning(string message, Exception ex);

        void Error(string message);

        void Error(string message, Exception ex);
    }
}
