using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.IO.Grid;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P021
{
    public class ExcelOpenImportTests
    {
        /// <summary>The user opens a workbook in the host: the add-in's import file type starts the import wizard in its pane.</summary>
        [Fact]
        public void OpeningAWorkbookInTheHostStartsTheImportWizard()
        {
            string xlsx = Path.Combine(MapHostRunner.TempDir(), "plan.xlsx");
            using (IGridWriter writer = WriterFactory.BuildWriter(WriteFormat.Excel, xlsx, null))
            {
                writer.Initialize("Sheet1", true);
                writer.SetHeaderTitle(0, "Task");
                writer.SetCellTextValue(0, 0, "Sketch");
                Assert.True(writer.FinalizeAsync(CancellationToken.None).Result);
            }
            string pane = null;
            Task driver = Task.Run(() =>
            {
                var start = new ProcessStartInfo("timeout", "40 xdotool search --sync --onlyvisible --name \"^Import from Excel$\"") { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process process = Process.Start(start))
                {
                    pane = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                }
            });
            string output = MapHostRunner.Run("Elnerex.MmExcel.dll", null, "--open", xlsx, "--wait", "20");
            driver.Wait(25000);

            Assert.Contains("open 'Excel and CSV Files' (Excel and CSV Files xlsx): succeeded", output);
            Assert.NotEmpty(pane);
        }
    }
}
