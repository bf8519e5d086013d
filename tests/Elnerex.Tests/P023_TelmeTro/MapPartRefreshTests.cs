using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.MindManager.Host;
using MmEventFlag = Elnerex.MindManager.Interop.MmEventFlag;
using MmEventTime = Elnerex.MindManager.Interop.MmEventTime;
using Elnerex.Tests.Host;
using SharePointStub;
using Xunit;
using static Elnerex.Tests.P023.MapPartJobsTests;

namespace Elnerex.Tests.P023
{
    /// <summary>
    /// A List map part (the wizard's first list) is made in one MapHost run and saved; its items change on the
    /// SharePoint stand-in; a second run opens the saved map and refreshes it.
    /// </summary>
    public class MapPartRefreshTests : IDisposable
    {
        private readonly SharePointServer _server;
        private readonly string _dir;

        public MapPartRefreshTests()
        {
            _server = new SharePointServer(Path.Combine(MapHostRunner.Dir, "site.xml"), 0);
            _server.Start();
            _dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(_dir, "map.txt"), "Plans\n  Notes\n");
        }

        public void Dispose() { _server.Dispose(); }

        private string Saved => Path.Combine(_dir, "saved.txt");

        private string Run(Action driver, params string[] args)
        {
            for (int attempt = 1; ; attempt++)
            {
                Task task = Task.Run(driver ?? (() => { }));
                var env = new Dictionary<string, string> { { "XDG_CONFIG_HOME", _dir }, { "XDG_DATA_HOME", Path.Combine(_dir, "data") } };
                try
                {
                    string output = MapHostRunner.Run("TelmeTro.dll", env, args);
                    task.Wait(10000);
                    return output;
                }
                catch (TimeoutException) when (attempt < 2 && driver != null)
                {
                    // a click the wizard missed left it open: the user starts again, without the half-made connection
                    task.Wait(10000);
                    File.Delete(Path.Combine(_dir, "TelmeTro", "SiteConnections.xml"));
                }
            }
        }

        /// <summary>The wizard: a new site connection, its first list, Finish; the map is saved with the map part.</summary>
        private string AddListMapPart(string wait = "60", Action then = null) => Run(() =>
        {
            string wizard = AddSite(_server.Url);
            Click(wizard, 216, 98);
            Click(wizard, 478, 478, 6000);
            Click(wizard, 193, 80);
            Click(wizard, 600, 478);
            then?.Invoke();
        }, "--open", Path.Combine(_dir, "map.txt"), "--click", "List", "--wait", wait, "--idle", "12", "--save", Saved);

        /// <summary>The items of the list the map part shows (the wizard's first list), by its topics' text label.</summary>
        private static List<SharePointStub.SPItem> Items(SharePointServer server, string output) =>
            server.RootWeb.GetList(output.Split('\n').First(l => l.Contains("| text label: Team Site / ")).Split('/').Last().Trim()).Items;

        private string Refresh(params string[] acts) =>
            Run(null, new[] { "--open", Saved }.Concat(acts).Concat(new[] { "--idle", "12", "--save", Saved }).ToArray());

        [Fact]
        public void RefreshSelectedAndRefreshAll_TopicsFollowTheChangedItems()
        {
            List<SharePointStub.SPItem> items = Items(_server, AddListMapPart());
            string first = items[0].Title;

            items[0].Values["Title"] = "Changed first";
            string output = Refresh("--select", "SharePoint list", "--click", "Refresh Selected");
            Assert.Contains("      Changed first\n", output);
            Assert.DoesNotContain(first, output);

            items[1].Values["Title"] = "Changed second";
            items[1].Values["Priority"] = "(1) High";
            output = Refresh("--click", "Refresh All");
            int topic = output.IndexOf("      Changed second\n");
            Assert.Contains("| task priority: 1\n", output.Substring(topic, output.IndexOf("| business type:", topic) - topic));

            // Refresh Selected on one item's topic refreshes that topic from its item, its column properties too
            // (the status column is "Status" in a task list, "Issue Status" in an issue list)
            items[0].Values["Title"] = "Changed again";
            items[0].Values["Status"] = "Closed";
            output = Refresh("--select", "Changed first", "--click", "Refresh Selected");
            topic = output.IndexOf("      Changed again\n");
            Assert.Contains("Status=Closed\n", output.Substring(topic, output.IndexOf("| business type:", topic) - topic));
        }

        [Fact]
        public void ItemDeletedOnTheServer_ItsTopicLeaves_TopicDeletedInTheMap_ComesBackFromItsItem()
        {
            List<SharePointStub.SPItem> items = Items(_server, AddListMapPart());
            string deleted = items[1].Title;
            items.RemoveAt(1);
            // the user deletes the first item's topic in the map (and saves the map)
            List<string> lines = File.ReadAllLines(Saved).ToList();
            int at = lines.IndexOf("    " + items[0].Title);
            do lines.RemoveAt(at); while (lines[at].StartsWith("      |"));
            File.WriteAllLines(Saved, lines);

            string output = Refresh("--click", "Refresh All");

            Assert.Contains("      " + items[0].Title + "\n", output);
            Assert.DoesNotContain(deleted, output);
        }

        [Fact]
        public void AMapPartWithTheLibrariesImagesIsSavedAndRefreshedWhenOpenedAgain()
        {
            Run(() =>
            {
                string wizard = AddSite(_server.Url);
                Click(wizard, 216, 98);
                Click(wizard, 478, 478, 6000);
                foreach (int y in new[] { 80, 96, 113, 129, 145, 161, 177 }) Click(wizard, 193, y);   // every list, the libraries among them
                Click(wizard, 600, 478);
            }, "--open", Path.Combine(_dir, "map.txt"), "--click", "List", "--wait", "60", "--idle", "12", "--save", Saved);
            Assert.Contains("| image: folder.png", File.ReadAllText(Saved));

            string output = Refresh("--click", "Refresh All");

            Assert.Contains("opened " + Saved, output);
            Assert.Contains("| image: folder.png", output);
        }

        [Fact]
        public void Sync_ShowsTheProgressPaneAndWritesItsStepsToTheLog()
        {
            // the user's setting "show the sync activity pane" (user.config of the host program, by its location)
            string exe = "file://" + Path.Combine(MapHostRunner.Dir, "MapHost.exe");
            string hash = string.Concat(new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(exe)).Select(b => b.ToString("x2")));
            string config = Path.Combine(_dir, "data", "Elnerex", "MapHost.exe_Url_" + hash);
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "user.config"), "<configuration><configSections><sectionGroup name=\"userSettings\" " +
                "type=\"System.Configuration.UserSettingsGroup, System\"><section name=\"TelmeTro.Properties.Settings\" " +
                "type=\"System.Configuration.ClientSettingsSection, System\" /></sectionGroup></configSections><userSettings>" +
                "<TelmeTro.Properties.Settings><setting name=\"ShowSyncActivityWindow\" serializeAs=\"String\"><value>True</value>" +
                "</setting></TelmeTro.Properties.Settings></userSettings></configuration>");
            string pane = null;
            string output = AddListMapPart("30", () => pane = Xdotool("search --onlyvisible --name \"SharePoint Progress\""));
            Assert.NotEmpty(pane);

            // the log gets a line for each step of the sync (its text is kept encoded: it is not read here)
            Assert.True(File.ReadAllLines(Path.Combine(_dir, "TelmeTro", "Logging", "TelmeTro.log")).Length >= 3);
        }

        /// <summary>A refresh turns every event handler off, two of one event type too, and gives each its own flag back.</summary>
        [Fact]
        public void EventsOffDuringARefresh_TwoHandlersOfOneType_BothOffThenBothBack()
        {
            var app = new HostApplication(new Form(), MapHostRunner.Dir);
            global::TelmeTro.MMAppContext.Instance.MMApp = app;
            var handlers = new global::TelmeTro.MMEventHandlers();
            int fired = 0;
            handlers.RegisterMMEvent(MmEventFlag.mmEventFlagObjectModified, false, true, null, (int f, MmEventTime t, object s, ref object x) => fired++);
            handlers.RegisterMMEvent(MmEventFlag.mmEventFlagObjectModified, false, true, null, (int f, MmEventTime t, object s, ref object x) => fired++);

            handlers.ChangeAllEventsEnabledState(false, "refresh");
            app.HostEvents.Raise(MmEventFlag.mmEventFlagObjectModified, null);
            Assert.Equal(0, fired);

            handlers.RestoreAllEventsEnabledState("refresh");
            app.HostEvents.Raise(MmEventFlag.mmEventFlagObjectModified, null);
            Assert.Equal(2, fired);
        }

        /// <summary>The strip on an item's topic opens a menu with the item's view and edit links.</summary>
        [Fact]
        public void ItemTopicStrip_OffersTheItemsViewAndEditLinks()
        {
            var app = new HostApplication(new Form(), MapHostRunner.Dir);
            new global::TelmeTro.MMHelpers.SPAIControlStrips().Connect(app);

            HostControlStripType strip = app.HostControlStrips.Items.Single();
            Assert.True(strip.ShowContextMenuOnClick);
            Assert.Equal(new[] { "View item", "Edit item" }, ((HostMenuControls)strip.ContextMenu).Items.Select(c => c.Caption));
        }
    }
}
