using System.Collections.Generic;
using System.IO;
using System.Xml;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P022
{
    public class OpmlJobsTests
    {
        private const string AddIn = "Elnerex.MmOpml.dll";
        private const string Map = "Project plan\n  Goals\n    Ship the outline tool\n    Keep it small\n  Risks\n    Late review\n  People\n";

        private static string WriteMap(string dir)
        {
            string path = Path.Combine(dir, "map.txt");
            File.WriteAllText(path, Map);
            return path;
        }

        [Fact]
        public void ExportWritesTheMapOutlineThroughTheHostSaveDialog()
        {
            string dir = MapHostRunner.TempDir();
            string opml = Path.Combine(dir, "out.opml");
            string output = MapHostRunner.Run(AddIn, null, "--open", WriteMap(dir), "--click", "Export to OPML", "--answer-file", opml);

            var xml = new XmlDocument();
            xml.Load(opml);
            Assert.NotNull(xml.SelectSingleNode("/opml/body/outline[@text='Project plan']/outline[@text='Goals']/outline[@text='Keep it small']"));
            Assert.NotNull(xml.SelectSingleNode("/opml/body/outline/outline[@text='Risks']/outline[@text='Late review']"));
            Assert.Contains("command 'Export to OPML'", output);
        }

        [Fact]
        public void ImportAddsTheOpmlTopicsBelowTheSelectedTopicBehindTheLicenceCheck()
        {
            string dir = MapHostRunner.TempDir();
            string opml = Path.Combine(dir, "in.opml");
            File.WriteAllText(opml, "<opml version=\"2.0\"><body><outline text=\"Ideas\"><outline text=\"Budget\"><outline text=\"Q3\"/></outline></outline></body></opml>");
            string saved = Path.Combine(dir, "after.txt");
            string output = MapHostRunner.Run(AddIn, null, "--open", WriteMap(dir), "--select", "Risks", "--click", "Import OPML",
                "--answer-file", opml, "--save", saved);

            Assert.Contains("command 'Import OPML' is disabled by the add-in's check", output);
            Assert.Contains("  Risks\n    Late review\n    Ideas\n      Budget\n        Q3\n", File.ReadAllText(saved).Replace("\r", ""));
        }

        [Fact]
        public void SendTransformsTheSelectedBranchesWithTheRegisteredStyleSheet()
        {
            string dir = MapHostRunner.TempDir();
            string sent = Path.Combine(dir, "sent.opml");
            var registry = new Dictionary<string, string> { { "MONO_REGISTRY_PATH", Path.Combine(MapHostRunner.Dir, "registry") } };
            MapHostRunner.Run(AddIn, registry, "--open", WriteMap(dir), "--select", "Goals", "--select", "Late review",
                "--click", "Send as OPML (XSLT)", "--answer-file", sent);

            var xml = new XmlDocument();
            xml.Load(sent);
            XmlNode central = xml.SelectSingleNode("/opml/body/outline[@text='Project plan']");
            Assert.Equal(new[] { "Goals", "Late review" }, new[] { central.ChildNodes[0].Attributes["text"].Value, central.ChildNodes[1].Attributes["text"].Value });
            Assert.Equal(2, central.SelectNodes("outline[@text='Goals']/outline").Count);
            Assert.Null(central.SelectSingleNode("outline[@text='People']"));
        }

        [Fact]
        public void MistakesEndInTheAddInsMessageAndLeaveTheMapAsItWas()
        {
            string dir = MapHostRunner.TempDir();
            string notOpml = Path.Combine(dir, "notes.opml");
            File.WriteAllText(notOpml, "just text");
            string import = MapHostRunner.Run(AddIn, null, "--open", WriteMap(dir), "--click", "Import OPML", "--answer-file", notOpml);
            Assert.Contains("message box 'MindManager': The import failed:", import);
            Assert.Contains("    People\n", import.Replace("\r", ""));

            // Without the add-in's registry settings Send finds no style sheet and writes nothing.
            string sent = Path.Combine(dir, "sent.opml");
            var emptyRegistry = new Dictionary<string, string> { { "MONO_REGISTRY_PATH", dir } };
            string send = MapHostRunner.Run(AddIn, emptyRegistry, "--open", WriteMap(dir), "--click", "Send as OPML (XSLT)", "--answer-file", sent);
            Assert.Contains("The XSL style sheet for Send could not be found.", send);
            Assert.False(File.Exists(sent));
        }
    }
}
