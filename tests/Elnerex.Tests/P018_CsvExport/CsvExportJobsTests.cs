using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P018
{
    public class CsvExportJobsTests
    {
        private const string AddIn = "Elnerex.MmExcelExportAddIn.dll";
        private const string Ns = "http://schemas.elnerex.com/MindManager/Mm9ExcelExport/2003";
        private const string Central = "Launch plan\n";
        private const string Topics =
            "  Design\n    | task priority: 1\n    | task complete: 50\n    | task start: 2024-03-04\n    | task due: 2024-03-08\n" +
            "    | task resources: Ann\n    | task effort: 16h\n    | property: Cost=1200\n" +
            "    Sketches\n      | property: Owner=Ann\n    Review\n      | task milestone: yes\n" +
            "  Build\n    | task priority: 2\n    Backend\n      | property: Cost=3000\n    Frontend\n" +
            "Parking lot\n  Ideas\n";

        /// <summary>Writes the map with the export settings stored in it ("LayoutType=TableLayout", ...).</summary>
        private static string WriteMap(string dir, params string[] settings)
        {
            string path = Path.Combine(dir, "map.txt");
            var text = Central;
            foreach (string setting in settings) text += "  | map attribute: " + Ns + " " + setting + "\n";
            File.WriteAllText(path, text + Topics);
            return path;
        }

        /// <summary>
        /// Runs MapHost while xdotool works the layout dialog as a user: clicks at points of the dialog
        /// ("x,y"), or "Return" (the Export button).
        /// </summary>
        private static string RunWithDialog(string dir, string[] actions, params string[] args)
        {
            var registry = new Dictionary<string, string> { { "MONO_REGISTRY_PATH", Path.Combine(dir, "registry") } };
            Task driver = Task.Run(() =>
            {
                string window = Xdotool("search --sync --onlyvisible --name \"Export MindManager Data To CSV File\"").Split('\n')[0];
                System.Threading.Thread.Sleep(1000);
                foreach (string action in actions)
                {
                    Xdotool(action == "Return" ? "windowfocus --sync " + window + " key Return"
                                               : "mousemove --window " + window + " " + action.Replace(",", " ") + " click 1");
                    System.Threading.Thread.Sleep(500);
                }
            });
            string output = MapHostRunner.Run(AddIn, registry, args);
            driver.Wait(10000);
            return output;
        }

        private static string Xdotool(string arguments)
        {
            var start = new ProcessStartInfo("timeout", "60 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        private static string Csv(string path) => File.ReadAllText(path).TrimStart('\uFEFF').Replace("\r", "");

        [Theory]
        [InlineData(new[] { "LayoutType=OutlinedLayout", "AddCustomProperties=True" },
                    "Level 1,Level 2,Priority,Progress,Start,Due,Duration,Work,Milestone,Resources,\"Cost\",\"Owner\",\n" +
                    "\"Design\",,\"1\",\"0.5000\",\"2024-03-04\",\"2024-03-08\",\"         5\",\"         2\",\"0\",\"Ann\",\"1200\",,\n" +
                    ",\"Sketches\",,,,,,,,,,\"Ann\",\n", "\"Parking lot\",,")]
        [InlineData(new[] { "LayoutType=TableLayout", "AddHeader=False", "AddTaskInfo=False", "IncludeFloatingTopics=False" },
                    "\"Design\",\"Sketches\",\n,\"Review\",\n\"Build\",\"Backend\",\n,\"Frontend\",\n", null)]
        [InlineData(new string[0],
                    "Level 1,Level 2,Priority,Progress,Start,Due,Duration,Work,Milestone,Resources,\n\"Design\",\"Sketches\",,,,,,,,,\n" +
                    "\"Design\",\"Review\",\"\",\"\",\"\",\"\",\"\",\"         0\",\"1\",\"\",\n", "\"Parking lot\",\"Ideas\",")]
        public void ExportWritesTheMapInTheLayoutAndWithTheOptionsTheDialogShows(string[] settings, string expectedStart, string floating)
        {
            string dir = MapHostRunner.TempDir();
            string csv = Path.Combine(dir, "out.csv");
            string output = RunWithDialog(dir, new[] { "Return" }, "--open", WriteMap(dir, settings), "--click", "Export CSV", "--answer-file", csv);

            Assert.Contains("command 'Export CSV' is disabled by the add-in's check", output);
            Assert.StartsWith(expectedStart, Csv(csv));
            if (floating == null) Assert.DoesNotContain("Parking lot", Csv(csv));
            else Assert.Contains(floating, Csv(csv));
        }

        [Fact]
        public void SendToCsvExportsTheUpperOfTwoNestedSelectedBranchesOnce()
        {
            string dir = MapHostRunner.TempDir();
            string csv = Path.Combine(dir, "branch.csv");
            RunWithDialog(dir, new[] { "Return" }, "--open", WriteMap(dir), "--select", "Design", "--select", "Sketches",
                "--click", "Send to CSV", "--answer-file", csv);

            Assert.Equal("Level 1,Level 2,Priority,Progress,Start,Due,Duration,Work,Milestone,Resources,\n\"Design\",\"Sketches\",,,,,,,,,\n" +
                         "\"Design\",\"Review\",\"\",\"\",\"\",\"\",\"\",\"         0\",\"1\",\"\",\n", Csv(csv));
        }

        [Fact]
        public void SettingsChosenInTheDialogAreSavedInTheMapAndReadBackOnTheNextExport()
        {
            string dir = MapHostRunner.TempDir();
            string saved = Path.Combine(dir, "saved.txt");
            // More Options, the table layout, header off, Export.
            RunWithDialog(dir, new[] { "80,210", "28,76", "28,225", "363,345" }, "--open", WriteMap(dir), "--click", "Export CSV",
                "--answer-file", Path.Combine(dir, "first.csv"), "--save", saved);
            Assert.Contains("| map attribute: " + Ns + " LayoutType=TableLayout", File.ReadAllText(saved));

            string csv = Path.Combine(dir, "second.csv");
            RunWithDialog(dir, new[] { "Return" }, "--open", saved, "--click", "Export CSV", "--answer-file", csv);
            Assert.StartsWith("\"Design\",\"Sketches\",,,,,,,,,\n,\"Review\",", Csv(csv));
        }

        [Fact]
        public void SaveAsInTheCsvFileTypeExportsThroughTheAddInsFilter()
        {
            string dir = MapHostRunner.TempDir();
            string csv = Path.Combine(dir, "saved.csv");
            string output = RunWithDialog(dir, new[] { "Return" }, "--open", WriteMap(dir, "LayoutType=OutlinedLayout", "AddHeader=False"), "--save", csv);

            Assert.Contains("save as 'MindManager CSV File' (ExportToExcelCommand): succeeded", output);
            Assert.StartsWith("\"Design\",,\"1\",", Csv(csv));
        }

        [Fact]
        public void AMisspelledStoredLayoutIsIgnoredAndTheOtherStoredSettingsStillApply()
        {
            string dir = MapHostRunner.TempDir();
            string csv = Path.Combine(dir, "out.csv");
            string output = RunWithDialog(dir, new[] { "Return" }, "--open", WriteMap(dir, "LayoutType=Tabel", "AddHeader=False"),
                "--click", "Export CSV", "--answer-file", csv);

            Assert.StartsWith("\"Design\",\"Sketches\",,,,,,,,,\n\"Design\",\"Review\",", Csv(csv));
            Assert.Contains(Ns + " LayoutType=PivotLayout", output);
        }
    }
}
