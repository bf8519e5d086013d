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
    public partial class WordJobsTests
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
            try { return RunWithClicksOnce(window, clicks, args); }
            catch (TimeoutException)
            {
                // a click the window missed left it open: the user starts again
                int answer = Array.IndexOf(args, "--answer-file");
                if (answer >= 0) File.Delete(args[answer + 1]);
                return RunWithClicksOnce(window, clicks, args);
            }
        }

        private static string RunWithClicksOnce(string window, string[] clicks, params string[] args)
        {
            Task driver = Task.Run(() =>
            {
                string id = Tool("xdotool", "search --sync --onlyvisible --name \"" + window + "\"").Split('\n')[0].Trim();
                Thread.Sleep(1500);
                for (int c = 0; c < clicks.Length; c++)
                {
                    if (clicks[c] == "wait")
                    {
                        // The export runs until the answered file is written; its last page then waits for Close.
                        string file = args[Array.IndexOf(args, "--answer-file") + 1];
                        for (int i = 0; i < 120 && !File.Exists(file); i++)
                            Thread.Sleep(500);
                        Thread.Sleep(3000);
                        continue;
                    }
                    Tool("xdotool", "mousemove --window " + id + " " + clicks[c] + " click 1");
                    Thread.Sleep(700);
                }
                // a last click the window missed is given again while it stays open
                for (int i = 0; i < 5 && Tool("xdotool", "search --onlyvisible --name \"" + window + "\"").Contains(id); i++)
                {
                    Thread.Sleep(2000);
                    if (Tool("xdotool", "search --onlyvisible --name \"" + window + "\"").Contains(id))
                        Tool("xdotool", "mousemove --window " + id + " " + clicks[clicks.Length - 1] + " click 1");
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
            // List layout, the map's numbering, no task info, no properties.
            string text = ExportWithSettingsKeptInTheMap(
                "{\"TopicLayout\":1,\"DocumentFormatting\":{\"NumberingScheme\":1},\"Task\":{\"IncludedInfo\":1},\"Properties\":{\"IncludedInfo\":1}}");
            Assert.Contains("1.1 Screens", text);
            Assert.Contains("2.1 Backend", text);
            Assert.Contains("Sketch the screens first.", text);
            Assert.DoesNotContain("Priority 1", text);
            Assert.DoesNotContain("Alice", text);
        }

        [Fact]
        public void ExportWithTheMapsStylesAndNoContentsLevelsStillWritesEveryTopic()
        {
            // The map's styles with a table of contents of no levels: no style is listed in it.
            string text = ExportWithSettingsKeptInTheMap("{\"DocumentFormatting\":{\"TocLevel\":0}}");
            Assert.Contains("Screens", text);
            Assert.Contains("Backend", text);
        }

        /// <summary>Exports the map through the wizard with the export settings kept in the map; the document's text.</summary>
        private static string ExportWithSettingsKeptInTheMap(string settings)
        {
            string dir = MapHostRunner.TempDir();
            string docx = Path.Combine(dir, "plan.docx");
            const string ns = "| map attribute: http://schemas.elnerex.com/MindManager/MmWord/2020/Export ";
            string map = Path.Combine(dir, "map.txt");
            File.WriteAllText(map, Map.Replace("Project Plan\n", "Project Plan\n" + ns + "Format=JSON\n" + ns + "Version=1\n" + ns +
                "Settings=" + settings + "\n"));
            RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", map, "--click", "Microsoft Word", "--answer-file", docx);
            return DocumentText(docx);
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
        public void ImportMakesANewMapOfTheHeadingsNotesAndTaskInfoOfAnExportedDocument()
        {
            string dir = MapHostRunner.TempDir();
            string docx = Path.Combine(dir, "plan.docx");
            RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", WriteMap(dir), "--click", "Microsoft Word", "--answer-file", docx);

            string output = MapHostRunner.Run(AddIn, null, "--click", "WordImportMenuCommand", "--answer-file", docx);

            string map = output.Substring(output.LastIndexOf("map '", StringComparison.Ordinal));
            Assert.Contains("  Project Plan\n    | notes: The plan for the year.\n    Design\n      | notes: Sketch the screens first.\n      | task priority: 1\n" +
                "      | task complete: 50\n      | task start: 2024-03-04\n      | task due: 2024-03-20\n      Screens\n      Review\n    Build\n      | task priority: 2\n      Backend\n", map.Replace("\r", ""));
        }

        /// <summary>A document whose headings sit inside custom XML, a tracked insertion and a text box.</summary>
        private static string WriteTripDocument()
        {
            string docx = Path.Combine(MapHostRunner.TempDir(), "trip.docx");
            const string w = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"";
            Func<string, string, string> p = (style, runs) => "<w:p><w:pPr><w:pStyle w:val=\"" + style + "\"/></w:pPr>" + runs + "</w:p>";
            Func<string, string> r = text => "<w:r><w:t>" + text + "</w:t></w:r>";
            using (ZipArchive zip = ZipFile.Open(docx, ZipArchiveMode.Create))
            {
                Action<string, string> add = (name, text) => { using (var writer = new StreamWriter(zip.CreateEntry(name).Open())) writer.Write(text); };
                add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/><Override PartName=\"/word/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml\"/></Types>");
                add("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                add("word/_rels/document.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/></Relationships>");
                add("word/styles.xml", "<w:styles " + w + "><w:style w:type=\"paragraph\" w:styleId=\"Title\"><w:name w:val=\"Title\"/></w:style>" +
                    "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:pPr><w:outlineLvl w:val=\"0\"/></w:pPr></w:style></w:styles>");
                add("word/document.xml", "<w:document " + w + " xmlns:v=\"urn:schemas-microsoft-com:vml\"><w:body>" + p("Title", r("Trip")) +
                    "<w:customXml w:element=\"part\">" + p("Heading1", r("Goals")) + "</w:customXml>" +
                    p("Heading1", "<w:ins w:id=\"1\" w:author=\"A\">" + r("Budget") + "</w:ins>") + p("Normal", "<w:smartTag w:element=\"place\">" + r("By train.") + "</w:smartTag>") +
                    p("Normal", "<w:r><w:pict><v:shape><v:textbox><w:txbxContent>" + p("Heading1", r("Risks")) + "</w:txbxContent></v:textbox></v:shape></w:pict></w:r>") + "</w:body></w:document>");
            }
            return docx;
        }

        [Fact]
        public void ImportReadsTheHeadingsInsideCustomXmlTrackedChangesAndTextBoxes()
        {
            string output = MapHostRunner.Run(AddIn, null, "--click", "WordImportMenuCommand", "--answer-file", WriteTripDocument());

            Assert.Contains("  Trip\n    Goals\n    Budget\n      | notes: By train.\n    Risks\n", output.Replace("\r", ""));
        }

        [Fact]
        public void OpeningAWordDocumentInTheHostMakesTheMapFromIt()
        {
            string output = MapHostRunner.Run(AddIn, null, "--open", WriteTripDocument());

            Assert.Contains("open 'Word Document (*.docx)' (Word Document (*.docx) docx): succeeded", output);
            Assert.Contains("  Trip\n    Goals\n    Budget\n      | notes: By train.\n    Risks\n", output.Replace("\r", ""));
        }

        [Fact]
        public void PrintingTheSelectionWithNothingSelectedIsDisabledAndDoesNothing()
        {
            string dir = MapHostRunner.TempDir();
            string output = MapHostRunner.Run(AddIn, null, "--open", WriteMap(dir), "--click", "InteractiveNotesPrintSelectionFastCommand");

            Assert.Contains("command 'InteractiveNotesPrintSelectionFastCommand' is disabled; the click does nothing", output);
            Assert.DoesNotContain("click 'InteractiveNotesPrintSelectionFastCommand'", output);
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
