using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Elnerex.UsageLog.Client;
using Elnerex.UsageLog.Client.Environment;
using Elnerex.UsageLog.Common;
using Xunit;
using ClientUsageLog = Elnerex.UsageLog.Client.UsageLog;

namespace Elnerex.Tests.P016
{
    [Collection("UsageLog")]
    public class UsageLogTests
    {
        /// <summary>Runs what the host does with a UsageLog on a fresh log file, then reads the entries written.</summary>
        private static XElement[] Run(Action<ClientUsageLog> host)
        {
            string path = SettingsManager.GetSettings().GetLogFilePath();
            if (File.Exists(path)) File.Delete(path);
            using (var log = new ClientUsageLog())
            {
                host(log);
            }
            return XElement.Parse("<Log>" + File.ReadAllText(path) + "</Log>").Elements("LogEntry").ToArray();
        }

        [Fact]
        public void StartEventsEnvironmentAndShutDownAreWrittenAsXmlEntries()
        {
            XElement[] entries = Run(log =>
            {
                log.SetSubscriptionInfo(new SubscriptionInfo { IsTrial = false, Products = 3 });
                log.Start();
                log.LogCommandEvent("InsertTopic", "Insert Topic", "host", "Host", CommandContextUI.RibbonButton,
                                    "tabHome", "uri:home", "tabView", "paneLibrary", "paneTasks", null, true, "en");
                log.LogEvent(EventType.General, new CommandInfo("Save", "Save", null, "Host", null, false, "en"));
                var environment = new EnvironmentInfo { MindManagerQat = new QatInfo(), MindManagerWindow = new WindowInfo(WindowState.Maximized) };
                environment.MindManagerQat.SetContents(new[] { "Save", "Undo" });
                log.LogEnvironment(environment);
                log.ShutDown();
            });

            Assert.Equal(new[] { "Command", "Environment", "Command", "General", "Environment", "Command" },
                         entries.Select(e => e.Element("EntryInformation").Element("EventType").Value));
            Assert.Equal(new[] { "Startup", "InsertTopic", "Save", "Shutdown" }, entries.Descendants("CommandInformation").Select(c => c.Element("ID").Value));
            Assert.Equal("3", entries[1].Descendants("SubscriptionInfo").Single().Element("Products").Value);
            XElement context = entries[2].Descendants("CommandContext").Single();
            Assert.Equal(new[] { "tabHome", "uri:home", "tabView" }, context.Element("RibbonTab").Elements().Select(e => e.Value));
            Assert.Equal("paneLibrary", context.Element("TaskPaneTab").Element("Id").Value);
            Assert.Equal("paneTasks", context.Element("TaskPaneTab").Element("PreviousId").Value);
            Assert.Equal(new[] { "Save", "Undo" }, entries[4].Descendants("Contents").Elements().Select(e => e.Value));
            Assert.Equal("Maximized", entries[4].Descendants("MindManagerWindow").Single().Element("State").Value);
        }

        [Fact]
        public void EventsBeforeStartAndCommandsThroughLogEventAreDropped()
        {
            XElement[] entries = Run(log =>
            {
                log.LogEvent(EventType.General, new CommandInfo("BeforeStart", null, null, null, null, false, null));
                log.Start();
                log.LogEvent(EventType.Command, new CommandInfo("NotACommandEvent", null, null, null, null, false, null));
            });

            Assert.Equal(new[] { "Startup" }, entries.Descendants("CommandInformation").Select(c => c.Element("ID").Value));
        }
    }
}
