using System;
using System.IO;
using Elnerex.Stubs.UsageLogServer;
using Elnerex.UsageLog.Common;
using Elnerex.UsageLog.Common.Utilities;
using Elnerex.UsageLog.Sender;
using Microsoft.Win32;
using Xunit;

namespace Elnerex.Tests.P004
{
    /// <summary>The replacement usage-log server, started in-process; UsageLogServerUri points the sender at it.</summary>
    public sealed class UsageLogServerFixture : IDisposable
    {
        public readonly UsageLogServer Server = new UsageLogServer(P007.CheckUpdateClientTests.FreePort(), Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        public UsageLogServerFixture()
        {
            Server.Start();
            RegistryUtils.WriteHklmRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogServerUriValueName, Server.Address.ToString(), RegistryValueKind.String);
            RegistryUtils.WriteHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.AllowLoggingValueName, 1, RegistryValueKind.DWord);
        }

        public void Dispose() => Server.Stop();
    }

    [Collection("UsageLog")]
    public class SenderTests : IClassFixture<UsageLogServerFixture>
    {
        private readonly UsageLogServerFixture m_fixture;
        private readonly SettingsManager m_settings = SettingsManager.GetSettings();

        public SenderTests(UsageLogServerFixture fixture) { m_fixture = fixture; }

        /// <summary>An archived log as the client leaves it: "guid.timestamp.txt" in the log folder.</summary>
        private string Archive(string content)
        {
            Directory.CreateDirectory(m_settings.GetLogFolderPath());
            string path = Path.Combine(m_settings.GetLogFolderPath(), m_settings.GetLogArchiveFilename());
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void SenderUploadsTheNewestArchiveAndTheServerKeepsIt()
        {
            m_settings.SetFailedAttempts(3);
            m_settings.SetUploadInterval(2 * Constants.DefaultUploadInterval);
            string archive = Archive("  <LogEntry>\n    <App>MMD 15.0.1 en</App>\n  </LogEntry>\n");
            bool uploadFailed = true;

            Assert.True(new Sender().SendLog(ref uploadFailed));
            Assert.False(uploadFailed);
            Assert.False(File.Exists(archive));
            Assert.Equal("  <LogEntry>\n    <App>MMD 15.0.1 en</App>\n  </LogEntry>\n",
                         File.ReadAllText(Path.Combine(m_fixture.Server.StorageFolder, Path.GetFileName(archive))));
            Assert.Equal(0, m_settings.GetFailedAttempts());
            Assert.Equal(Constants.DefaultUploadInterval, m_settings.GetUploadInterval());
        }

        [Fact]
        public void WithTheServerDownTheFailureCountGrowsAndTheLogStays()
        {
            m_settings.SetFailedAttempts(0);
            string archive = Archive("<LogEntry />");
            bool uploadFailed = false;

            Assert.False(new Sender { ServerURL = "http://127.0.0.1:" + P007.CheckUpdateClientTests.FreePort() + "/" }.SendLog(ref uploadFailed));
            Assert.True(uploadFailed);
            Assert.Equal(1, m_settings.GetFailedAttempts());
            Assert.True(File.Exists(archive));
            File.Delete(archive);
        }

        [Fact]
        public void TheTenthFailureLengthensTheUploadIntervalAndStartsCountingAgain()
        {
            m_settings.SetFailedAttempts(9);
            m_settings.SetUploadInterval(Constants.DefaultUploadInterval);
            string archive = Archive("<LogEntry />");
            bool uploadFailed = false;

            new Sender { ServerURL = "http://127.0.0.1:" + P007.CheckUpdateClientTests.FreePort() + "/" }.SendLog(ref uploadFailed);
            Assert.Equal(1, m_settings.GetFailedAttempts());
            Assert.Equal(2 * Constants.DefaultUploadInterval, m_settings.GetUploadInterval());
            File.Delete(archive);
        }

        [Fact]
        public void LogsNotNamedAfterTheUserOrOverTheSizeLimitAreDeletedUnsent()
        {
            Directory.CreateDirectory(m_settings.GetLogFolderPath());
            string stray = Path.Combine(m_settings.GetLogFolderPath(), "notes-not-a-log.txt");
            File.WriteAllText(stray, "x");
            bool uploadFailed = false;
            Assert.False(new Sender().SendLog(ref uploadFailed));
            Assert.False(File.Exists(stray));

            string large = Archive(new string('x', (int)m_settings.GetLogFileSizeLimit() + 1));
            Assert.False(new Sender().SendLog(ref uploadFailed));
            Assert.False(File.Exists(large));
            Assert.False(File.Exists(Path.Combine(m_fixture.Server.StorageFolder, Path.GetFileName(large))));
        }
    }
}
