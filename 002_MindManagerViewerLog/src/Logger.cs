/*
 * Gives the application one shared ILogger through static methods, creating a Log4netLogger on
 * first use; that first use triggers log4net configuration, so Log4netLogger.configurationFileInfo
 * must be set beforehand.
 */
using System;
namespace MindManagerViewer.Log
{
    public sealed class Logger
    {
        private static object _instanceLock = new object();
        private static ILogger _instance;

        public static ILogger Instance
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock once the instance
                // exists, and the test inside the lock stops two racing threads from each
                // constructing one.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            var newInstance = new Log4netLogger();
                            // Keeps the constructor's writes from moving after the assignment, so
                            // a thread reading the field without the lock never sees a partly
                            // built logger.
                            System.Threading.Thread.MemoryBarrier();
                            _instance = newInstance;
                        }
                    }
                }

                return _instance;
            }
        }

        public static void Debug(string message)
        {
            Instance.Debug(message);
        }

        public static void Debug(string message, Exception ex)
        {
            Instance.Debug(message, ex);
        }

        public static void Info(string message)
        {
            Instance.Info(message);
        }

        public static void Info(string message, Exception ex)
        {
            Instance.Info(message, ex);
        }

        public static void Warning(string message)
        {
            Instance.Warning(message);
        }

        public static void Warning(string message, Exception ex)
        {
            Instance.Warning(message, ex);
        }

        public static void Error(string message)
        {
            Instance.Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            Instance.Error(message, ex);
        }
    }
}
