/*
 * Adapts ILogger to log4net: construction configures log4net from an XML file and fetches one
 * named logger, and every method forwards to the matching log4net call.
 */
using System;
using log4net;
using log4net.Config;
using System.IO;

namespace MindManagerViewer.Log
{
    public class Log4netLogger : ILogger
    {
        /// <summary>
        /// Must be set before the first instance is created, because the constructor reads it when
        /// configuring log4net.
        /// </summary>
        public static FileInfo configurationFileInfo = null;
        private ILog logger;
        
        public Log4netLogger() {
            // Runs on every construction, so each new instance reapplies the configuration.
            XmlConfigurator.Configure(configurationFileInfo);
            this.logger = LogManager.GetLogger("test");
        }

        public void Debug(string message)
        {
            this.logger.Debug(message);
        }

        public void Info(string message)
        {
            this.logger.Info(message);
        }

        public void Warning(string message)
        {
            // The ILogger Warning level maps to log4net's Warn.
            this.logger.Warn(message);
        }

        public void Error(string message)
        {
            this.logger.Error(message);
        }
        #region Log with exceptions

        public void Debug(string message, Exception ex)
        {
            this.logger.Debug(message, ex);
        }

        public void Info(string message, Exception ex)
        {
            this.logger.Info(message, ex);
        }

        public void Warning(string message, Exception ex)
        {
            this.logger.Warn(message, ex);
        }

        public void Error(string message, Exception ex)
        {
            this.logger.Error(message, ex);
        }
        #endregion

    }
}
