using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P021
{
    public class ExcelImportPaneTests
    {
        private static string Run(string tool, string arguments)
        {
            var start = new ProcessStartInfo("timeout", "60 " + tool + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The user clicks "Excel or CSV File" and picks a file: the import pane opens, its page painted light under its dark labels.</summary>
        [Fact]
        public void TheImportPaneIsPaintedLightBehindItsLabels()
        {
            string dir = MapHostRunner.TempDir();
            File.WriteAllText(Path.Combine(dir, "map.txt"), "Plan\n  Goals\n");
            File.WriteAllText(Path.Combine(dir, "plan.csv"), "Phase,Task\nDesign,Sketch\n");
            string shot = Path.Combine(dir, "pane.png");
            Task driver = Task.Run(() =>
            {
                string window = Run("xdotool", "search --sync --onlyvisible --name \"^Import from Excel$\"").Split('\n')[0];
                System.Threading.Thread.Sleep(3000);
                Run("import", "-window " + window + " " + shot);
            });
            MapHostRunner.Run("Elnerex.MmExcel.dll", null, "--open", Path.Combine(dir, "map.txt"), "--answer-file", Path.Combine(dir, "plan.csv"),
                "--click", "Excel or CSV File", "--wait", "45");
            driver.Wait(60000);

            using (var pane = new Bitmap(shot))
            {
                // Below the last radio button, above the navigation bar: the page's own background.
                Color background = pane.GetPixel(pane.Width / 2, pane.Height * 3 / 4);
                Assert.True(background.GetBrightness() > 0.8f, "pane background " + background);
            }
        }
    }
}
