using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P005
{
    public class PlayerExportJobsTests
    {
        private const string AddIn = "Elnerex.MmPlayerExport.dll";
        private const string SettingsKey = ".mono/registry/CurrentUser/software/elnerex/mindmanager/16/addins/elnerex.mmplayerexport.7";

        private readonly string _dir = MapHostRunner.TempDir();
        private string Home => Path.Combine(_dir, "home");

        private string WriteMap()
        {
            string path = Path.Combine(_dir, "map.txt");
            File.WriteAllText(path, "Trip plan\n  Route\n    North coast\n  Budget (EUR)\n");
            return path;
        }

        /// <summary>
        /// Runs MapHost as this user (HOME with the add-in's settings: socket transformation or not) with the Java
        /// runtime the build registered (or none); xdotool answers the add-in's dialog of that title with Return.
        /// </summary>
        private string Run(string dialog, bool socket, bool java, params string[] args)
        {
            Directory.CreateDirectory(Path.Combine(Home, ".local/share"));
            if (socket)
            {
                Directory.CreateDirectory(Path.Combine(Home, SettingsKey));
                File.WriteAllText(Path.Combine(Home, SettingsKey, "values.xml"),
                    "<values><value name=\"SocketBasedTransformation\" type=\"int\">1</value>" +
                    "<value name=\"PortNumber\" type=\"int\">" + new Random().Next(20000, 40000) + "</value></values>");
            }
            var environment = new Dictionary<string, string>
            {
                { "HOME", Home }, { "LANG", "en_US.UTF-8" },
                { "MONO_REGISTRY_PATH", java ? Path.Combine(MapHostRunner.Dir, "registry") : Path.Combine(_dir, "no-java") },
            };
            Task<bool> driver = Task.Run(() => dialog == null || Xdotool("search --sync --onlyvisible --name \"^" + dialog + "$\" key --window %1 Return"));
            string output = MapHostRunner.Run(AddIn, environment, args);
            Assert.True(driver.Wait(10000) && driver.Result, "no dialog '" + dialog + "' in: " + output);
            return output;
        }

        private static bool Xdotool(string arguments)
        {
            var start = new ProcessStartInfo("timeout", "60 xdotool " + arguments) { UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }

        private static string Text(string path) => Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(path));

        [Fact]
        public void ExportToPdfByConsoleWritesAPdfOfTheMapsTopicsBehindTheLicenceCheck()
        {
            string pdf = Path.Combine(_dir, "trip.pdf");
            string output = Run("Player Export Complete", false, true, "--open", WriteMap(), "--click", "Player (PDF)", "--answer-file", pdf);

            Assert.Contains("command 'Player (PDF)' is disabled by the add-in's check", output);
            Assert.StartsWith("%PDF-", Text(pdf));
            Assert.Contains("(Trip plan) Tj T*\n(    Route) Tj T*\n(        North coast) Tj T*\n(    Budget \\(EUR\\)) Tj", Text(pdf));
            Assert.False(File.Exists(Path.Combine(_dir, "trip.swf")));
        }

        [Fact]
        public void ExportToSwfBySocketInjectsTheMapIntoThePlayerFile()
        {
            string swf = Path.Combine(_dir, "trip.swf");
            Run("Player Export Complete", true, true, "--open", WriteMap(), "--click", "Player (SWF)", "--answer-file", swf);

            byte[] bytes = File.ReadAllBytes(swf);
            Assert.Equal("FWS", Encoding.ASCII.GetString(bytes, 0, 3));
            Assert.Equal(bytes.Length, BitConverter.ToInt32(bytes, 4));
            Assert.Contains("PlainText=\"North coast\"", Text(swf));
        }

        [Fact]
        public void SaveAsPlayerPdfBySocketExportsThroughTheAddInsFileType()
        {
            string pdf = Path.Combine(_dir, "saved.pdf");
            string output = Run("Player Export Complete", true, true, "--open", WriteMap(), "--save", pdf);

            Assert.Contains("save as 'Player PDF File' (PlayerExportCommand): succeeded", output);
            Assert.Contains("(        North coast) Tj", Text(pdf));
        }

        [Fact]
        public void SaveAsPlayerFlashKeepsItsFileWhenAPdfOfTheSameNameIsSavedBesideIt()
        {
            string swf = Path.Combine(_dir, "saved.swf");
            string output = Run("Player Export Complete", false, true, "--open", WriteMap(), "--save", swf);
            Run("Player Export Complete", false, true, "--open", WriteMap(), "--save", Path.ChangeExtension(swf, "pdf"));

            Assert.Contains("save as 'Player Flash File' (PlayerExportCommandSwf): succeeded", output);
            Assert.Contains("PlainText=\"North coast\"", Text(swf));
        }

        [Fact]
        public void SendBuildsAMailMessageWithThePlayerFileOfTheChosenFormatAttached()
        {
            Run("Send as Player", false, true, "--open", WriteMap(), "--click", "Player File");

            string pdf = Path.Combine(Home, ".local/share/map.pdf");
            string message = File.ReadAllText(Path.Combine(Home, ".local/share/map.eml"));
            Assert.Contains("X-Unsent: 1\r\nSubject: map.pdf\r\n", message);
            Assert.Contains("Content-Type: application/pdf; name=\"map.pdf\"", message);
            Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(pdf), Base64FormattingOptions.InsertLineBreaks), message);
        }

        [Fact]
        public void TheHostCallsIPlayerExportWithoutAnyDialog()
        {
            string swf = Path.Combine(_dir, "called.swf");
            string output = Run(null, false, true, "--open", WriteMap(), "--addin-export", swf);

            Assert.Contains("addin-export '" + swf + "': succeeded", output);
            Assert.Contains("PlainText=\"Budget (EUR)\"", Text(swf));
        }

        [Fact]
        public void WithoutAJavaRuntimeTheUserIsToldAndACallerOnlyGetsFalse()
        {
            string pdf = Path.Combine(_dir, "none.pdf");
            string output = Run("Java Runtime Needed", false, false, "--open", WriteMap(), "--click", "Player (PDF)", "--answer-file", pdf);
            Assert.DoesNotContain("host dialog", output);

            output = Run(null, false, false, "--open", WriteMap(), "--addin-export", pdf);
            Assert.Contains("addin-export '" + pdf + "': failed", output);
            Assert.False(File.Exists(pdf));
        }
    }
}
