using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MindManager.Host;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P020
{
    public class AddInLibraryTests
    {
        private static (HostApplication host, IApplication app) OpenMap(params string[] outline)
        {
            string path = Path.Combine(Path.GetTempPath(), "p020_" + Path.GetRandomFileName() + ".txt");
            File.WriteAllLines(path, outline);
            var host = new HostApplication(new Form(), Path.GetTempPath());
            MapFormats.OpenOutline(host, path);
            ILogger logger = AddInLib.CreateLogger(LogCategory.MmAddIn, "P020Tests");
            return (host, AddInLib.GetApplication(host, logger, AddInLib.CreateTempFileCollection("P020Tests", logger), false));
        }

        [Fact]
        public void ActiveMapReadsAndWritesTopicsNotesAndAttributes() => UiThread.Run(() =>
        {
            var (host, app) = OpenMap("Plan", "  Design", "    Sketch", "  Build");
            host.HostActiveDocument.HostCentralTopic.Children[0].NotesText = "first draft";

            using (IMapReader map = app.ActiveMap)
            {
                ITopicReader central = map.CentralTopic;
                Assert.Equal("Plan", central.Text);
                Assert.Equal(TopicType.CentralTopic, central.Type);
                ITopicReader design = central.SubTopics.First();
                Assert.Equal(new[] { "Design", "Build" }, central.SubTopics.Select(t => t.Text));
                Assert.Equal(TopicType.MainTopic, design.Type);
                Assert.Equal(TopicType.Subtopic, design.SubTopics.Single().Type);
                Assert.Equal("first draft", ((INotes)design).GetNote(FormattedTextType.Plain).Text);

                // Write through the library: a subtopic with notes and attributes, and a map attribute.
                var build = (ITopicWriter)central.SubTopics.Last();
                using (ITopicWriter test = build.CreateSubTopic("Test"))
                {
                    ((INotes)test).SetNotes(new List<TopicData.NoteInfo> { new TopicData.NoteInfo { Type = FormattedTextType.Plain, Text = "run all" } });
                    using (IAttributes attributes = test.Attributes("urn:p020"))
                        attributes.SetValue("source", "sheet1");
                }
                using (IAttributes mapAttributes = ((IMapWriter)map).Attributes("urn:p020"))
                    mapAttributes.SetValue("layout", "rows");
            }

            HostTopic hostTest = host.HostActiveDocument.HostCentralTopic.Children[1].Children.Single();
            Assert.Equal("Test", hostTest.Text);
            Assert.Contains("notes: run all", hostTest.DataLines());
            Assert.Contains("attribute: urn:p020 source=sheet1", hostTest.DataLines());

            using (IMapReader map = app.ActiveMap)
            using (IAttributes mapAttributes = ((IMapWriter)map).Attributes("urn:p020"))
            {
                Assert.Equal("rows", mapAttributes.GetValue("layout"));
                Assert.Null(mapAttributes.GetValue("missing"));
                mapAttributes.Delete("layout");
                Assert.Null(mapAttributes.GetValue("layout"));
            }
        });

        [Fact]
        public void CommandRunsItsWorkWhenTheHostClicksIt() => UiThread.Run(() =>
        {
            var (host, app) = OpenMap("Plan");
            var work = new CountingCommand(app);
            var command = app.CreateCommand<InteractiveCommand>("Elnerex.P020", "P020Command");
            command.Command = work;
            command.Caption = "Count";
            Assert.True(((IDynamicMenu)app).AddMenuItem(DynamicMenu.ExportFile, command));

            HostCommand hostCommand = host.HostCommands.Items.Cast<HostCommand>().Single();
            Assert.Equal("Count", hostCommand.Caption);
            Assert.True(hostCommand.RaiseUpdateState(out _));
            hostCommand.RaiseClick();
            Assert.Equal(1, work.Runs);

            work.Enabled = false;
            Assert.False(hostCommand.RaiseUpdateState(out _));
            command.Dispose();
            Assert.Empty(host.HostCommands.Items);
        });

        private class CountingCommand : CommandBase
        {
            public CountingCommand(IApplication application) : base(application) { }
            public int Runs { get; private set; }
            public bool Enabled { get; set; } = true;
            public override bool IsCommandEnabled() => base.IsCommandEnabled() && Enabled;
            protected override void Execute() => Runs++;
        }
    }
}
