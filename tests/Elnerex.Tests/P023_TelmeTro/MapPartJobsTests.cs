using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.Tests.Host;
using SharePointStub;
using Xunit;

namespace Elnerex.Tests.P023
{
    /// <summary>
    /// The SharePoint add-in's jobs, run from MapHost against a fresh SharePoint stand-in on 127.0.0.1, with xdotool
    /// working the wizard as a user (points are relative to the wizard's window). The add-in's site connections
    /// live in the test's own folder (XDG_CONFIG_HOME).
    /// </summary>
    public class MapPartJobsTests : IDisposable
    {
        private const string AddIn = "TelmeTro.dll";
        private const string Wizard = "Caption format";
        private readonly SharePointServer _server;
        private readonly string _dir;

        public MapPartJobsTests()
        {
            _server = new SharePointServer(Path.Combine(MapHostRunner.Dir, "site.xml"), 0);
            _server.Start();
            _dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(_dir, "map.txt"), "Plans\n  Notes\n");
        }

        public void Dispose() { _server.Dispose(); }

        private string SiteConnectionsFile => Path.Combine(_dir, "TelmeTro", "SiteConnections.xml");

        /// <summary>Runs MapHost while the driver works the add-in's windows.</summary>
        private string Run(Action driver, params string[] args)
        {
            var env = new Dictionary<string, string> { { "XDG_CONFIG_HOME", _dir } };
            Task task = Task.Run(driver);
            string output = MapHostRunner.Run(AddIn, env, args);
            task.Wait(10000);
            return output;
        }

        internal static string Xdotool(string arguments)
        {
            var start = new ProcessStartInfo("timeout", "40 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        private static string Window(string name) =>
            Xdotool("search --sync --onlyvisible --name \"" + name + "\"").Split('\n')[0];

        internal static void Click(string window, int x, int y, int pause = 1500)
        {
            Xdotool("mousemove --window " + window + " " + x + " " + y + " click 1");
            Thread.Sleep(pause);
        }

        /// <summary>In the wizard's first stage: Select sites, enter a new site connection (name, URL), OK.</summary>
        internal static string AddSite(string url)
        {
            string wizard = Window(Wizard);
            Thread.Sleep(2000);
            Click(wizard, 512, 101);
            string edit = Window("Form SC edit caption");
            Thread.Sleep(1000);
            Xdotool("type --delay 30 Team");
            Xdotool("key Tab");
            Xdotool("type --delay 30 " + url);
            Click(edit, 147, 189, 3000);
            return wizard;
        }

        /// <summary>A List map part: a new site connection, its first list, Finish; the host stays open for the refresh.</summary>
        private string AddListMapPart(params string[] more)
        {
            var args = new List<string> { "--open", Path.Combine(_dir, "map.txt"), "--click", "List", "--wait", "60", "--idle", "12" };
            args.AddRange(more);
            return Run(() =>
            {
                string wizard = AddSite(_server.Url);
                Click(wizard, 216, 98);      // the site's box
                Click(wizard, 478, 478, 6000); // Next: the site's lists
                Click(wizard, 193, 80);      // the first list
                Click(wizard, 600, 478);     // Finish
            }, args.ToArray());
        }

        [Fact]
        public void AddSiteConnection_AndListMapPart_BringsItemsAsTopics()
        {
            string output = AddListMapPart();

            Assert.Contains("<SiteUrl>" + _server.Url + "</SiteUrl>", File.ReadAllText(SiteConnectionsFile));
            Assert.Contains("business type: http://www.elnerex.com/MindManager/SharePoint/2007/SPConnector", output);
            Assert.Contains("InFirstRefresh=False", output);
            // the list's items arrive under the map part as linked topics carrying their item's data
            Assert.Contains("business type: http://www.elnerex.com/MindManager/SharePoint/2007/SPLinked", output);
            Assert.Contains("SiteURL=" + _server.Url, output);
            Assert.Contains("ItemURL=" + _server.Url, output);
        }

        [Fact]
        public void AddSiteConnection_WithWrongUrl_ShowsNoLists()
        {
            string output = Run(() =>
            {
                string wizard = AddSite("http://127.0.0.1:1/");
                Click(wizard, 216, 98);
                Click(wizard, 478, 478, 6000);
                Click(wizard, 700, 478);     // Cancel
            }, "--open", Path.Combine(_dir, "map.txt"), "--click", "List", "--wait", "60");

            Assert.Contains("<SiteUrl>http://127.0.0.1:1/</SiteUrl>", File.ReadAllText(SiteConnectionsFile));
            Assert.DoesNotContain("SPConnector", output);
        }

        [Fact]
        public void SendTopicToSharePoint_CreatesTheItem()
        {
            AddListMapPart(); // the site connection the send dialog offers
            File.WriteAllText(Path.Combine(_dir, "task.txt"), "Plans\n  Notes\n    | task priority: 1\n    | task complete: 50\n    | task due: 2024-05-02\n");
            Run(() =>
            {
                string send = Window("Create item title send to");
                Thread.Sleep(2000);
                Click(send, 53, 168, 5000);  // the site: its lists that take new items (Calendar, Hyperlinks, Tasks)
                Click(send, 233, 218);       // Tasks
                Click(send, 405, 418, 6000); // Create item; the progress dialog reports the item sent
                Xdotool("mousemove 486 126 click 1");
            }, "--open", Path.Combine(_dir, "task.txt"), "--select", "Notes", "--click", "Send title", "--wait", "60", "--idle", "3");

            // the item is there, with the topic's task info in its task fields
            SPItem item = _server.RootWeb.GetList("Tasks").Items.Single(i => i.Title == "Notes");
            Assert.Equal("(1) High", item.Get("Priority"));
            Assert.Equal("0.5", item.Get("PercentComplete"));
            Assert.StartsWith("2024-05-02", item.Get("DueDate"));
        }
    }
}
