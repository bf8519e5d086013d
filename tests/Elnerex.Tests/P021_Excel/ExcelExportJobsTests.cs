using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Elnerex.IO.Grid;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P021
{
    public partial class ExcelExportJobsTests
    {
        private const string AddIn = "Elnerex.MmExcel.dll";
        private const string Map =
            "Project\n  Design\n    | notes: Design phase\n    | task priority: 1\n    | task complete: 50\n" +
            "    | task start: 2024-03-04\n    | task due: 2024-03-08\n    | property: Cost=120\n" +
            "    Sketches\n      | task priority: 2\n      | task resources: Ann\n      | property: Cost=30\n    Review\n      | task priority: 3\n" +
            "  Build\n    | notes: Build it\n    | property: Owner=Bob\n    Code\n      | hyperlink: http://example.com/code\n";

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

        /// <summary>Runs MapHost; the user keeps the quick export in the wizard, presses Export, then Close.</summary>
        private static string RunWizard(string title, params string[] args) => RunWizard(title, new int[0][], args);

        /// <summary>Runs MapHost; the user clicks the given points of the wizard (window coordinates), presses Export, then Close.</summary>
        private static string RunWizard(string title, int[][] clicks, params string[] args)
        {
            try { return RunWizardOnce(title, clicks, args); }
            catch (System.TimeoutException)
            {
                // a click the wizard missed left it open: the user starts again
                int answer = System.Array.IndexOf(args, "--answer-file");
                if (answer >= 0) File.Delete(args[answer + 1]);
                return RunWizardOnce(title, clicks, args);
            }
        }

        private static string RunWizardOnce(string title, int[][] clicks, params string[] args)
        {
            Task driver = Task.Run(() =>
            {
                string window = Xdotool("search --sync --onlyvisible --name \"" + title + "\"").Split('\n')[0];
                System.Threading.Thread.Sleep(2000);
                foreach (int[] point in clicks)
                {
                    Xdotool("mousemove --window " + window + " " + point[0] + " " + point[1] + " click 1");
                    System.Threading.Thread.Sleep(1500);
                }
                Xdotool("mousemove --window " + window + " 784 629 click 1");
                int answer = System.Array.IndexOf(args, "--answer-file");
                string file = args[(answer < 0 ? System.Array.IndexOf(args, "--save") : answer) + 1];
                for (int i = 0; i < 60 && !File.Exists(file); i++) System.Threading.Thread.Sleep(1000);
                System.Threading.Thread.Sleep(3000);
                Xdotool("mousemove --window " + window + " 849 631 click 1");
            });
            string output = MapHostRunner.Run(AddIn, null, args);
            driver.Wait(10000);
            return output;
        }

        /// <summary>The user selects one branch and sends it to CSV: only that branch is written.</summary>
        [Fact]
        public void SendToCsvWritesTheSelectedBranchOnly()
        {
            string dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(dir, "map.txt"), Map);
            string csv = Path.Combine(dir, "out.csv");
            string output = RunWizard("^CSV export$", "--open", Path.Combine(dir, "map.txt"), "--select", "Design", "--answer-file", csv, "--click", "Send to CSV");

            Assert.Contains("save as 'CSV (Comma delimited)': succeeded", output);
            string text = File.ReadAllText(csv);
            Assert.Contains("\"1 Design\"", text);
            Assert.Contains("\"1.1 Sketches\"", text);
            Assert.DoesNotContain("Build", text);
            Assert.Contains("\"Priority 1\"", text);
            Assert.Contains("\"Priority 2\"", text);
            Assert.Contains("\"Priority 3\"", text);
            Assert.Contains("\"Ann\",\"100%\"", text);
        }

        /// <summary>The user clicks "Excel File", keeps the quick export, presses Export, then Close.</summary>
        [Fact]
        public void ExportToExcelThroughTheWizardWritesTopicsTaskInfoPropertiesAndNotes()
        {
            string dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(dir, "map.txt"), Map);
            string xlsx = Path.Combine(dir, "out.xlsx");
            string output = RunWizard("^Excel export$", "--open", Path.Combine(dir, "map.txt"), "--answer-file", xlsx, "--click", "Excel File");

            Assert.Contains("save as 'Excel Workbook': succeeded", output);
            using (IWorkbookReader workbook = ReadFactory.BuildReader(ReadFormat.Excel, xlsx, null))
            {
                Assert.True(workbook.InitializeAsync().Result);
                IGridReader sheet = workbook.Sheets.First();
                var cells = Enumerable.Range(0, 7).SelectMany(r => Enumerable.Range(0, 14).Select(c => sheet.GetCellValueAsString(r, c))).ToList();
                Assert.Contains("Project", cells);
                Assert.Contains("1.1 Sketches", cells);
                Assert.Contains("Ann", cells);
                Assert.Contains("120", cells);
                Assert.Contains("Cost (Text)", cells);
                Assert.Contains("Design phase", cells);
                Assert.Contains("http://example.com/code", cells);
            }
        }

        /// <summary>The user saves the map as an Excel workbook (the host's Save As in the add-in's file type), then Export and Close.</summary>
        [Fact]
        public void SavingTheMapAsAnExcelWorkbookIsReportedSucceeded()
        {
            string dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(dir, "map.txt"), Map);
            string xlsx = Path.Combine(dir, "out.xlsx");
            string output = RunWizard("^Excel export$", "--open", Path.Combine(dir, "map.txt"), "--save", xlsx);

            Assert.Contains("save as 'Excel Workbook' (Excel Workbook xlsx): succeeded", output);
            Assert.True(File.Exists(xlsx));
        }

        /// <summary>
        /// The user picks the custom export, includes no property on the Properties page (Selected, Cost unticked), picks the
        /// pivot layout on the Layout page, exports and saves the map: the workbook follows the choices, and the map keeps them.
        /// </summary>
        [Fact]
        public void CustomExportUsesThePropertiesAndLayoutPagesAndKeepsTheChoicesInTheMap()
        {
            string dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(dir, "map.txt"), Map);
            string xlsx = Path.Combine(dir, "out.xlsx"), saved = Path.Combine(dir, "saved.txt");
            int[][] clicks = { new[] { 240, 129 }, new[] { 50, 171 }, new[] { 240, 136 }, new[] { 243, 162 }, new[] { 40, 251 }, new[] { 408, 300 } };
            string output = RunWizard("^Excel export$", clicks, "--open", Path.Combine(dir, "map.txt"), "--answer-file", xlsx, "--click", "Excel File", "--save", saved);

            Assert.Contains("save as 'Excel Workbook': succeeded", output);
            using (IWorkbookReader workbook = ReadFactory.BuildReader(ReadFormat.Excel, xlsx, null))
            {
                Assert.True(workbook.InitializeAsync().Result);
                IGridReader sheet = workbook.Sheets.First();
                var cells = Enumerable.Range(0, 9).SelectMany(r => Enumerable.Range(0, 16).Select(c => sheet.GetCellValueAsString(r, c))).ToList();
                Assert.Contains("1.1 Sketches", cells);
                Assert.DoesNotContain(cells, c => c != null && c.StartsWith("Cost"));
                Assert.True(cells.Count(c => c == "1 Design") >= 3, "the pivot layout repeats the parent topic on each row");
            }
            Assert.Contains("\"LayoutType\":\"Pivot\"", File.ReadAllText(saved));
            Assert.Contains("\"Properties\":{\"IncludedInfo\":\"SelectedOnly\"", File.ReadAllText(saved));
        }
    }
}
