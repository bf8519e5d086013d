using System;
using System.IO;
using MindManagerViewer.Log;
using Xunit;

namespace Elnerex.Tests.P002
{
    public class ViewerLogTests
    {
        [Fact]
        public void LoggerWritesThroughLog4netToTheLogFileInTheUserDataFolder()
        {
            Log4netLogger.configurationFileInfo = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config"));
            string message = "viewer log test " + Guid.NewGuid();

            Logger.Info(message);
            Logger.Error("failed", new InvalidOperationException("boom"));
            log4net.LogManager.Flush(1000);

            string path = Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, "logfile.txt");
            string text;
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = reader.ReadToEnd();
            Assert.Contains("INFO  - " + message, text);
            Assert.Contains("System.InvalidOperationException: boom", text);
        }
    }
}
