using System.IO;
using System.Linq;
using Elnerex.IO.Grid;
using Elnerex.MindManager.Host;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P021
{
    /// <summary>Roll-ups of an import: the host sums the descendants' values into each parent's result property.</summary>
    public partial class ExcelImportJobsTests
    {
        [Fact]
        public void ImportingAWorkbookWithASumRollUpGivesEachPhaseTheSumOfItsTasksHours() => UiThread.Run(() =>
        {
            string xlsx = Path.Combine(_dir, "hours.xlsx"), preset = Path.Combine(_dir, "hours.preset");
            using (IGridWriter writer = WriterFactory.BuildWriter(WriteFormat.Excel, xlsx, null))
            {
                writer.Initialize("Sheet1", true);
                new[] { "Phase", "Task", "Hours" }.Select((title, c) => writer.SetHeaderTitle(c, title)).ToList();
                string[][] rows = { new[] { "Analysis", "Interview", "4" }, new[] { "Analysis", "Survey", "6" }, new[] { "Build", "Code", "20" } };
                for (int r = 0; r < rows.Length; r++)
                {
                    writer.SetCellTextValue(r, 0, rows[r][0]);
                    writer.SetCellTextValue(r, 1, rows[r][1]);
                    writer.SetCellRealValue(r, 2, double.Parse(rows[r][2]), 0);
                }
                Assert.True(writer.FinalizeAsync(System.Threading.CancellationToken.None).Result);
            }
            File.WriteAllText(preset, "{\"Layout\":{\"Header\":{\"GridIndex\":0},\"Levels\":[{\"Type\":\"Topic\",\"Data\":[],\"GridIndex\":0}," +
                "{\"Type\":\"Topic\",\"Data\":[{\"Type\":\"Property\",\"Format\":\"Number\",\"AutoCalc\":\"Sum\",\"GridIndex\":2}],\"GridIndex\":1}],\"Orientation\":\"Vertical\"}}");
            Select("Goals");
            StartImport(xlsx, false);
            _app.AnswerFile = preset;
            Call(Steps.ActivePage, "OnSelectPreset", null, System.EventArgs.Empty);
            Next();
            Next();
            Import(() => Topic("Goals").Children.Count > 0);

            Assert.Contains("      Analysis\n        | property: Sum Hours=10\n        | formula: [Sum Hours] = SUM(Descendants[Hours])\n", Printed());
            Assert.Contains("      Build\n        | property: Sum Hours=20\n", Printed());
        });
    }
}
