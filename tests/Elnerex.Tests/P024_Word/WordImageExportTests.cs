using System.IO;
using System.IO.Compression;
using System.Linq;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P024
{
    public partial class WordJobsTests
    {
        /// <summary>A topic with an image (a picture beside the outline) is exported to Word: the document carries the picture.</summary>
        [Fact]
        public void ExportCarriesATopicsImageIntoTheDocument()
        {
            string dir = MapHostRunner.TempDir();
            using (var picture = new System.Drawing.Bitmap(40, 30))
                picture.Save(Path.Combine(dir, "red.png"), System.Drawing.Imaging.ImageFormat.Png);
            File.WriteAllText(Path.Combine(dir, "map.txt"), "Project Plan\n  Design\n    | image: red.png\n    Screens\n  Build\n");
            string docx = Path.Combine(dir, "plan.docx");
            RunWithClicks("Export to Word", new[] { "784 628", "wait", "821 628" }, "--open", Path.Combine(dir, "map.txt"), "--click", "Microsoft Word", "--answer-file", docx);

            using (ZipArchive zip = ZipFile.OpenRead(docx))
                Assert.Contains(zip.Entries.Where(e => e.FullName.StartsWith("word/media/")), e =>
                {
                    using (var image = System.Drawing.Image.FromStream(new MemoryStream(new BinaryReader(e.Open()).ReadBytes((int)e.Length))))
                        return image.Width == 40 && image.Height == 30;
                });
            Assert.Contains("Design", DocumentText(docx));
        }
    }
}
