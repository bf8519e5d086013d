using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P024
{
    /// <summary>
    /// The Word add-in's jobs run from MapHost: its windows are worked with xdotool as a user does; printing goes
    /// through the system's print path (CUPS with its PDF printer, whose files land in ~/PDF).
    /// </summary>
    public class WordJobsTests
    {
        private const string AddIn = "Elnerex.MmWordAddIn.dll";
        private const string Map =
            "Project Plan\n| notes: The plan for the year.\n" +
            "  Design\n  | notes: Sketch the screens first.\n  | task priority: 1\n  | task complete: 50\n  | task start: 2024-03-04\n" +
            "  | task due: 2024-03-20\n  | property: Owner=Alice\n    Screens\n    | property: Cost=120\n    Review\n" +
            "  Build\n  | task priority: 2\n  | property: Owner=Bob\n    Backend\n    | notes: Use the existing server.\n    Frontend\n";

        private static string WriteMap(string dir)
        {
            string path = Path.Combine(dir, "map.txt");
            File.WriteAllText(path, Map);
            return path;
        }

        /// <summary>Runs MapHost while xdotool clicks at the points of the window ("x y") once it shows ("wait": until the export is written).</summary>
        private static string RunWithClicks(string window, string[] clicks, params string[] args)
        {
            Task driver = Task.Run(() =>
            {
                string id = Tool("xdotool", "search --sync --onlyvisible --name \"" + window + "\"").Split('\n')[0].Trim();
                Thread.Sleep(1500);
                foreach (string click in clicks)
                {
                    if (click == "wait")
                    {
                        // The export runs until the answered file is written; its last page then waits for Close.
                        string file = args[Array.IndexOf(args, "--answer-file") + 1];
                        for (int i = 0; i < 120 && !File.Exists(file); i++)
                            Thread.Sleep(500);
                        Thread.Sleep(3000);
                        continue;
                    }
                    Tool("xdotool", "mousemove --window " + id + " " + click + " click 1");
                    Thread.Sleep(700);
                }
            });
            string output = MapHostRunner.Run(AddIn, null, args);
            driver.Wait(10000);
            return output;
        }

        private static string Tool(string name, string arguments)
        {
            var start = new ProcessStartInfo("timeout", "60 " + name + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The text of the document's body: a line a paragraph, without the hidden export marks.</summary>
        private static string DocumentText(string docx)
        {
            using (ZipArchive zip = ZipFile.OpenRead(docx))
            using (var reader = new StreamReader(zip.GetEntry("word/document.xml").Open()))
            {
                string xml = reader.ReadToEnd().Replace("</w:p>", "\n");
                return Regex.Replace(Regex.Replace(xml, "<[^>]+>", ""), " *PRIVATE \\{[^}]*\\}", "");
            }
        }

        /// <summary>Runs a print job and answers the text of the PDF the printer wrote.</summary>
        private static string Print(string window, string[] clicks, params string[] args)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // An earlier job's file may still be on its way: the queue is let run empty first.
            for (int i = 0; i < 40 && Tool("lpstat", "-o").Trim().Length > 0; i++)
                Thread.Sleep(500);
            Thread.Sleep(1000);
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf") : new string[0];
            if (clicks.Length > 0)
                RunWithClicks(window, clicks, args);
            else
                MapHostRunner.Run(AddIn, null, args);
            for (int i = 0; i < 40; i++)
            {
                string pdf = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Except(before).FirstOrDefault() : null;
                if (pdf != null)
                {
                    Thread.Sleep(500);
                    return Tool("pdftotext", "\"" + pdf + "\" -");
                }
                Thread.Sleep(500);
            }
            return null;
        }

        [Fact]
        public void ExportWritesTheMapWithNotesTaskInfoAndPropertiesThroughTheWizard()
        {
            string dir = MapHostRunner.TempDir();
            string docx = Path.Combine(dir, "plan.docx");
            string output = RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", WriteMap(dir), "--click", "Microsoft Word", "--answer-file", docx);

            string text = DocumentText(docx);
            Assert.Contains("save as 'Word Document (*.docx)': succeeded", output);
            Assert.Contains("Project Plan", text);
            Assert.Contains("Sketch the screens first.", text);
            Assert.Contains("Priority 1", text);
            Assert.Matches("Owner\\s*\\n\\s*Alice", text);
            Assert.Contains("Use the existing server.", text);
        }

        [Fact]
        public void ExportFollowsTheContentAndStyleChoicesKeptInTheMap()
        {
            string dir = MapHostRunner.TempDir();
            string docx = Path.Combine(dir, "plan.docx");
            const string ns = "| map attribute: http://schemas.elnerex.com/MindManager/MmWord/2020/Export ";
            // List layout, the map's numbering, no task info, no properties.
            string map = Path.Combine(dir, "map.txt");
            File.WriteAllText(map, Map.Replace("Project Plan\n", "Project Plan\n" + ns + "Format=JSON\n" + ns + "Version=1\n" + ns +
                "Settings={\"TopicLayout\":1,\"DocumentFormatting\":{\"NumberingScheme\":1},\"Task\":{\"IncludedInfo\":1},\"Properties\":{\"IncludedInfo\":1}}\n"));
            RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", map, "--click", "Microsoft Word", "--answer-file", docx);

            string text = DocumentText(docx);
            Assert.Contains("1.1 Screens", text);
            Assert.Contains("2.1 Backend", text);
            Assert.Contains("Sketch the screens first.", text);
            Assert.DoesNotContain("Priority 1", text);
            Assert.DoesNotContain("Alice", text);
        }

        [Fact]
        public void SendToWordWritesOnlyTheSelectedBranch()
        {
            string dir = MapHostRunner.TempDir();
            string docx = Path.Combine(dir, "design.docx");
            RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", WriteMap(dir), "--select", "Design", "--click", "Word", "--answer-file", docx);

            string text = DocumentText(docx);
            Assert.Contains("Screens", text);
            Assert.DoesNotContain("Backend", text);
            Assert.DoesNotContain("The plan for the year.", text);
        }

        [Fact]
        public void ImportMakesANewMapOfTheHeadingsAndNotesOfAnExportedDocument()
        {
            string dir = MapHostRunner.TempDir();
            string docx = Path.Combine(dir, "plan.docx");
            RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", WriteMap(dir), "--click", "Microsoft Word", "--answer-file", docx);

            string output = MapHostRunner.Run(AddIn, null, "--click", "WordImportMenuCommand", "--answer-file", docx);

            string map = output.Substring(output.LastIndexOf("map '", StringComparison.Ordinal));
            Assert.Contains("  Project Plan\n    | notes: The plan for the year.\n    Design\n      | notes: Sketch the screens first.\n      Screens\n      Review\n    Build\n      Backend\n", map.Replace("\r", ""));
        }

        [Fact]
        public void PrintOutlineThroughItsDialogPrintsTheTopicsWithTheChosenTaskInfo()
        {
            string dir = MapHostRunner.TempDir();
            // "Print task information", then Print.
            string text = Print("Outline Print", new[] { "301 138", "434 260" }, "--open", WriteMap(dir), "--click", "InteractiveOutlinePrintCommand");

            Assert.NotNull(text);
            Assert.Contains("Frontend", text);
            Assert.Contains("03/20/2024", text);
        }

        [Fact]
        public void PrintNotesFastPrintsEachNoteUnderItsTopic()
        {
            string dir = MapHostRunner.TempDir();
            string text = Print(null, new string[0], "--open", WriteMap(dir), "--click", "InteractiveNotesPrintMapFastCommand");

            Assert.NotNull(text);
            Assert.Contains("Backend", text);
            Assert.Contains("Use the existing server.", text);
            Assert.DoesNotContain("Frontend", text);
        }

        [Fact]
        public void PrintPropertiesThroughThePrintDialogPrintsTheCustomProperties()
        {
            string dir = MapHostRunner.TempDir();
            // The system print dialog's OK.
            string text = Print("^Print$", new[] { "303 281" }, "--open", WriteMap(dir), "--click", "InteractiveCustomPropertiesPrintMapCommand");

            Assert.NotNull(text);
            Assert.Matches("Owner\\s*\\n\\s*Bob", text);
            Assert.Contains("120", text);
        }

        [Fact]
        public void PageSetupKeepsTheChosenOrientationInTheMap()
        {
            string dir = MapHostRunner.TempDir();
            // Landscape, then OK.
            string output = RunWithClicks("Page Setup", new[] { "39 318", "200 368" }, "--open", WriteMap(dir), "--click", "InteractiveOutlinePageSetupCommand");

            Assert.Contains("MmWord/2020/Print PrintSettings=", output);
            Assert.Contains("\"IsPortrait\":false", output);
        }
    }
}
