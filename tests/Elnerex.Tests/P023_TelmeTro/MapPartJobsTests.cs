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
        private const string Wizard = "SharePoint Map Part Wizard";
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
            for (int attempt = 1; ; attempt++)
            {
                Task task = Task.Run(driver);
                try
                {
                    string output = MapHostRunner.Run(AddIn, env, args);
                    task.Wait(10000);
                    return output;
                }
                catch (TimeoutException) when (attempt < 2)
                {
                    // a click the wizard missed left it open: the user starts again, without the half-made connection
                    task.Wait(10000);
                    File.Delete(SiteConnectionsFile);
                }
            }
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
            string edit = Window("Site Connection");
            Thread.Sleep(1000);
            Xdotool("type --delay 30 Team");
            Xdotool("key Tab");
            Xdotool("type --delay 30 " + url);
            Click(edit, 147, 189, 3000);
            return wizard;
        }

        /// <summary>A List map part (or the command's wizard): a new site connection, its first list, Finish; the host stays
        /// open for the refresh.</summary>
        private string AddListMapPart(string command = "List", Action beforeFinish = null)
        {
            return Run(() =>
            {
                string wizard = AddSite(_server.Url);
                Click(wizard, 216, 98);      // the site's box
                Click(wizard, 478, 478, 6000); // Next: the site's lists
                Click(wizard, 193, 80);      // the first list
                beforeFinish?.Invoke();
                Click(wizard, 600, 478);     // Finish
            }, "--open", Path.Combine(_dir, "map.txt"), "--click", command, "--wait", "60", "--idle", "12");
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
        public void ImportResources_BringsTheSiteMembersAtFinish()
        {
            // a member who joins the site after the wizard signed in arrives with the import
            string output = AddListMapPart("Import Resources", () =>
                _server.RootWeb.Users.Add(new SPUser { ID = 9, Name = "Ann Lee", Login = @"TEAM\ann", Email = "ann@example.com" }));

            string list = output.Split('\n').Single(l => l.StartsWith("resource list '" + _server.Url + "' (Team, Ready): "));
            Assert.Contains("John Smith <john@example.com>", list);
            Assert.Contains("Ann Lee <ann@example.com>", list);
        }

        [Fact]
        public void ImportCategories_MakesTheTaskListsCategoriesMarkers()
        {
            Assert.Contains("| map marker group: Categories: Reports, Events, Venues\n", AddListMapPart("Import Categories"));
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
                string send = Window("Send to SharePoint");
                Thread.Sleep(2000);
                Click(send, 53, 168, 5000);  // the site: its lists that take new items (Calendar, Hyperlinks, Tasks)
                Click(send, 233, 218);       // Tasks
                Click(send, 405, 418, 6000); // Create item; the progress dialog reports the item sent
                Xdotool("mousemove 486 126 click 1");
            }, "--open", Path.Combine(_dir, "task.txt"), "--select", "Notes", "--click", "Send", "--wait", "60", "--idle", "3");

            // the item is there, with the topic's task info in its task fields
            SPItem item = _server.RootWeb.GetList("Tasks").Items.Single(i => i.Title == "Notes");
            Assert.Equal("(1) High", item.Get("Priority"));
            Assert.Equal("0.5", item.Get("PercentComplete"));
            Assert.StartsWith("2024-05-02", item.Get("DueDate"));
        }

        /// <summary>A queue running its commands side by side ends when every command ended inside its own Execute.</summary>
        [Fact]
        public void ParallelQueue_WhoseCommandsEndAtOnce_Ends()
        {
            var queue = new ParallelQueue();
            queue.Run(new EndsAtOnce("a"), new EndsAtOnce("b"));
            Assert.Equal(global::TelmeTro.Commands.CommandResult.Successful, queue.Result);
        }

        /// <summary>Keywords given to the keyword box a second time replace the first ones.</summary>
        [Fact]
        public void KeywordBox_SetTwice_HoldsTheLastKeywords()
        {
            using (var box = new global::TelmeTro.UI_Components.KeywordText())
            {
                box.KeywordValues = new List<string> { "venue" };
                box.KeywordValues = new List<string> { "budget" };
                Assert.Equal(new[] { "budget" }, box.KeywordValues);
            }
        }

        /// <summary>Updating an item's task values writes them to the item on the site.</summary>
        [Fact]
        public void UpdateItem_WritesItsTaskValues()
        {
            // what the add-in sets up when it connects: the shared reporter and the site connections
            if (global::TelmeTro.MMAppContext.Instance.AddInReporter == null)
                global::TelmeTro.MMAppContext.Instance.AddInReporter = new global::TelmeTro.NestedActivityReporter();
            if (global::TelmeTro.SiteConnections.AppSiteConnections.Connections == null)
                global::TelmeTro.SiteConnections.AppSiteConnections.Load();
            SPItem task = _server.RootWeb.GetList("Tasks").Items.First(i => i.Title == "Write the report");
            Type crud = typeof(global::TelmeTro.Commands.SPListsRetriever).Assembly.GetType("TelmeTro.SharePointItems.CRUDItem");
            object item = Activator.CreateInstance(crud, _server.Url, task.List.ID, "", false);
            crud.GetMethod("update").Invoke(item, new object[] { task.ID.ToString(), new SortedList<string, string> { { "Priority", "(3) Low" } } });

            for (int i = 0; i < 100 && task.Get("Priority") != "(3) Low"; i++)
                Thread.Sleep(200);
            Assert.Equal("(3) Low", task.Get("Priority"));
        }

        /// <summary>Taking an item's links off a topic leaves the topic's other links and clears the item's URL.</summary>
        [Fact]
        public void RemoveItemLinks_KeepsTheTopicsOtherLinks() => UiThread.Run(() =>
        {
            var host = new Elnerex.MindManager.Host.HostApplication(new System.Windows.Forms.Form(), _dir);
            Elnerex.MindManager.Host.MapFormats.OpenOutline(host, Path.Combine(_dir, "map.txt"));
            var topic = host.HostActiveDocument.HostCentralTopic.Children[0];
            topic.CreateHyperlink("http://example.com/plans");
            global::TelmeTro.MMHelpers.MMTopic.SetTopicAttrVal(topic, global::TelmeTro.MMHelpers.MMTopic.TopicAttrs.ItemViewUrl, _server.Url + "Lists/Tasks/DispForm.aspx?ID=1");
            global::TelmeTro.MMHelpers.MMTopic.SetTopicAttrVal(topic, global::TelmeTro.MMHelpers.MMTopic.TopicAttrs.ItemURL, _server.Url);

            global::TelmeTro.MMHelpers.MMTopic.RemoveTopicSPHyperLink(topic);

            Assert.Equal("http://example.com/plans", topic.Hyperlinks.Cast<Elnerex.MindManager.Interop.Hyperlink>().Single().Address);
            Assert.Equal("", global::TelmeTro.MMHelpers.MMTopic.GetSPItemURL(topic));
        });

        private class EndsAtOnce : global::TelmeTro.Commands.SPCommand
        {
            public EndsAtOnce(string key) { _key = key; }

            protected override bool startExecution()
            {
                base.startExecution();
                endExecution(global::TelmeTro.Commands.CommandResult.Successful);
                return true;
            }
        }

        private class ParallelQueue : global::TelmeTro.Commands.SPCommandQueue
        {
            public void Run(params global::TelmeTro.Commands.ISPCommand[] commands)
            {
                startExecution();
                foreach (var command in commands) addToCommandQueue(command);
                executeSubCommands();
            }
        }
    }
}
