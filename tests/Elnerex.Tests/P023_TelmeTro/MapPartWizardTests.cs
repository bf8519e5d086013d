using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using DraraVan.Connectors;
using Elnerex.Tests.Host;
using SharePointStub;
using Xunit;
using static Elnerex.Tests.P023.MapPartJobsTests;

namespace Elnerex.Tests.P023
{
    /// <summary>
    /// The Search map part and the List wizard's kinds of lists with their filters, run from MapHost against a
    /// SharePoint stand-in seeded with the lists the test names (so the wizard's list rows are just those).
    /// </summary>
    public class MapPartWizardTests : IDisposable
    {
        private readonly string _dir = MapHostRunner.TempDir();
        private SharePointServer _server;

        public void Dispose() { _server?.Dispose(); }

        /// <summary>Clicks the command, adds a site connection, Next, lets the stages act, Finish.</summary>
        private string Run(string command, string[] lists, Action<string> stages)
        {
            var seed = new XmlDocument();
            seed.Load(Path.Combine(MapHostRunner.Dir, "site.xml"));
            foreach (XmlElement list in seed.DocumentElement.SelectNodes("List").Cast<XmlElement>().ToList())
                if (lists != null && !lists.Contains(list.GetAttribute("Title"))) seed.DocumentElement.RemoveChild(list);
            foreach (XmlElement row in seed.SelectNodes("//Row[@File]"))
                row.SetAttribute("File", Path.Combine(MapHostRunner.Dir, row.GetAttribute("File")));
            seed.Save(Path.Combine(_dir, "site.xml"));
            _server = new SharePointServer(Path.Combine(_dir, "site.xml"), 0);
            _server.Start();
            File.WriteAllText(Path.Combine(_dir, "map.txt"), "Plans\n");
            Task task = Task.Run(() =>
            {
                string wizard = AddSite(_server.Url);
                Click(wizard, 216, 98);
                Click(wizard, 478, 478, 6000); // Next
                stages(wizard);
                Click(wizard, 600, 478);       // Finish
            });
            string output = MapHostRunner.Run("TelmeTro.dll", new Dictionary<string, string> { { "XDG_CONFIG_HOME", _dir } },
                "--open", Path.Combine(_dir, "map.txt"), "--click", command, "--wait", "60", "--idle", "15");
            task.Wait(10000);
            return output;
        }

        /// <summary>In the custom filter stage's first row: the field, the operator (its row in the list), the value.</summary>
        private static void Filter(string wizard, string field, int operatorRow, string value)
        {
            Click(wizard, 356, 122);
            Xdotool("type --delay 50 \"" + field + "\"");
            Xdotool("key Return");
            Click(wizard, 548, 122);
            Click(wizard, 408, 142 + 15 * operatorRow);
            Click(wizard, 660, 122);
            Xdotool("type --delay 50 \"" + value + "\"");
        }

        [Fact]
        public void SearchMapPart_BringsTheResultsOfItsKeywordsAsTopics()
        {
            string output = Run("Search", null, wizard =>
            {
                Click(wizard, 456, 128); // include keywords
                Xdotool("type --delay 50 the");
                Click(wizard, 456, 173); // exclude keywords
                Xdotool("type --delay 50 venue");
                Click(wizard, 478, 478, 4000); // Next: the Review page
            });

            Assert.Contains("<SyncDefType>SharePointSearch</SyncDefType>", output);
            Assert.Contains("ItemURL=" + _server.Url + "Lists/Tasks/1_.000", output);
            Assert.Contains("      Write the report\n", output);
            Assert.DoesNotContain("Book the venue", output);
            Assert.Matches(@"<Summary>Sites\s+Team\s+Filter\s+Keywords: the\s+-venue\s+</Summary>", output);
        }

        [Fact]
        public void ListMapPart_OfTasks_FilteredToMyTasks()
        {
            string output = Run("List", new[] { "Tasks" }, wizard =>
            {
                Click(wizard, 193, 80);        // the Tasks list
                Click(wizard, 478, 478, 6000); // Next: the filter
                Filter(wizard, "Assigned To", 0, "Me");
                Click(wizard, 478, 478, 4000); // Next: the Review page
            });

            Assert.Contains("      Write the report\n", output);
            Assert.Contains("      Send invitations\n", output);
            Assert.Contains("task due: 2024-03-15", output);
            Assert.Contains("task resources: Jane Doe", output);
            Assert.DoesNotContain("Book the venue", output);
            Assert.Matches(@"<Summary>Lists\s+Team - Tasks - [^<]*Filter\s+AssignedTo Equals Me\s+</Summary>", output);
        }

        [Fact]
        public void ListMapPart_OfEachKind_BringsItemsWithTheirProperties()
        {
            string[] kinds = { "Issues", "Calendar", "Shared Documents", "Pictures", "Contacts" };
            string output = Run("List", kinds, wizard =>
            {
                for (int row = 0; row < kinds.Length; row++) Click(wizard, 193, 80 + 16 * row);
                Click(wizard, 478, 478, 6000);
                Filter(wizard, "Title", 1, "Wi-Fi drops"); // is not equal to
            });

            Assert.Contains("property: Issue Status=Active", output);              // issues
            Assert.DoesNotContain("      Wi-Fi drops\n", output);
            Assert.Contains("property: Location=Room 1", output);                   // calendar
            Assert.Contains("hyperlink: " + _server.Url + "Shared Documents/Plans/budget.txt", output); // documents
            Assert.Contains("hyperlink: " + _server.Url + "Pictures/Trip/beach.png", output); // pictures
            Assert.Contains("property: Company=Acme", output);                     // custom list
        }

        /// <summary>A filter row's comparison loaded while its page is not shown yet (a map part opened for editing) is kept.</summary>
        [Fact]
        public void ComparisonLoadedBeforeThePageShows_IsKept()
        {
            using (var page = new System.Windows.Forms.Form())
            {
                var selector = new global::TelmeTro.UI_Components.ComparisonSelector();
                page.Controls.Add(selector);
                selector.Initialize(global::TelmeTro.SPUtils.GeneralDataType.Text);
                selector.SelectedComparison = Predicate.Comparisons.NotEquals;
                Assert.Equal(Predicate.Comparisons.NotEquals, selector.SelectedComparison);
            }
        }

        /// <summary>The options page is made on the thread that asks for it (the host's) before StartWork returns.</summary>
        [Fact]
        public void OptionPaneCreator_MakesThePaneOnTheCallersThread()
        {
            using (var creator = new global::TelmeTro.Utilities.MMOptionPaneCreator())
            {
                int thread = -1;
                creator.Finished += (sender, successful) => thread = Thread.CurrentThread.ManagedThreadId;
                creator.StartWork();
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
                Assert.NotNull(creator.OptionPaneControl);
            }
        }
    }
}
