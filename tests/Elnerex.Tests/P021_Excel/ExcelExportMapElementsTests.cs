using System.IO;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P021
{
    public partial class ExcelExportJobsTests
    {
        /// <summary>The map keeps detailed comments as its export choice; the user exports to CSV through the wizard.</summary>
        [Fact]
        public void ExportToCsvWritesTagsCommentsAndRelationshipsInTheirColumns()
        {
            string dir = MapHostRunner.TempDir();
            const string ns = "  | map attribute: http://schemas.vendor.example/MindManager/MmExcel/2019/Export ";
            File.WriteAllText(Path.Combine(dir, "map.txt"), "Project\n  Design\n    | text label: urgent\n    | comment: Ann: Check the sketches\n" +
                "    | relationship: Build\n  Build\n" + ns + "Format=JSON\n" + ns + "Version=1\n" +
                ns + "Settings={\"MapElements\":\"All\",\"TagsGroups\":{\"IncludedInfo\":\"All\"},\"Comments\":{\"Include\":true,\"Style\":\"Expanded\"}}\n");
            string csv = Path.Combine(dir, "out.csv");
            RunWizard("^CSV export$", "--open", Path.Combine(dir, "map.txt"), "--answer-file", csv, "--click", "CSV File");

            string text = File.ReadAllText(csv);
            Assert.Contains("\"Tags ()\",\"Relationship\",\"Relationship type\",\"Comment author\",\"Comment date\",\"Comment\"", text);
            Assert.Contains("\"1 Design\",\"urgent\",\"Build\",\"Both ways\",\"Ann\",\"\",\"Check the sketches\"", text);
            Assert.Contains("\"2 Build\",\"\",\"Design\",", text);
        }
    }
}
