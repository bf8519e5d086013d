using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnerex.MindManager.Host;
using Elnerex.MindManager.Interop;
using Elnerex.MmAnalyticViewsAddIn;
using Elnerex.Tests.Host;
using Extensibility;
using Xunit;

namespace Elnerex.Tests.P009
{
    /// <summary>
    /// The Analytic Views add-in connected as MapHost connects it (stand-in Application, the add-in's folder as the
    /// host folder), on a map with priority markers and properties: New / View / Add commands, the analysis form
    /// (axes, areas, dragged topics, Save with the name asked in the add-in's input box).
    /// </summary>
    public class AnalyticViewsJobsTests : IDisposable
    {
        private const string ViewNs = "http://www.realize.se/schemas/viewdata/";
        private const string TopicNs = "http://www.realize.se/schemas/topicdata/";
        private const string Map = "Product ideas\n  Faster search\n    | task priority: 1\n    | property: Cost=3\n" +
                                   "  Offline mode\n    | task priority: 2\n  Dark theme\n    | property: Cost=1\n  Team sharing\n";
        private readonly string _dir = MapHostRunner.TempDir();
        private HostApplication _app;
        private Connect _addIn;
        private Form _window = new Form();

        public AnalyticViewsJobsTests() => Connect(Map);

        public void Dispose() => Disconnect();

        private void Connect(string map)
        {
            File.WriteAllText(Path.Combine(_dir, "map.txt"), map);
            _app = new HostApplication(_window, MapHostRunner.Dir);
            _addIn = new Connect();
            Array custom = new object[0];
            _addIn.OnConnection(_app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            if (map != null) MapFormats.OpenOutline(_app, Path.Combine(_dir, "map.txt"));
        }

        private void Disconnect()
        {
            Array custom = new object[0];
            _addIn.OnBeginShutdown(ref custom);
            _addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        private static T Get<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);

        private static void Call(object owner, string method, params object[] args) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);

        private MainForm Form => Get<MainForm>(_addIn, "mform");
        private HostTopic Topic(string text) => _app.HostActiveDocument.HostCentralTopic.AllSubTopics.Cast<HostTopic>().First(t => t.Text == text);
        private string Attr(HostTopic topic, string ns, string name) => topic[ns].GetAttributeValue(name);
        private string Central(int slot, string name) => Attr(_app.HostActiveDocument.HostCentralTopic, ViewNs + slot, name);
        /// <summary>The topic's position in the view (0..100 on both axes), to the dragged pixel.</summary>
        private void AssertCoord(string text, int slot, double x, double y)
        {
            double[] xy = Array.ConvertAll(Attr(Topic(text), TopicNs + slot, "analyticscoord").Split(';'), v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(new[] { x, y }, xy, new Close());
        }

        private class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 0.5;
            public int GetHashCode(double d) => 0;
        }

        private Label TopicLabel(string text) => Get<Panel>(Form, "pnlChart").Controls.OfType<Label>().Single(l => l.Text == text);

        /// <summary>Clicks a command as the host does: mutable commands refreshed (UpdateCommand), then the click.</summary>
        private HostCommand Click(Func<HostCommand, bool> which)
        {
            foreach (HostCommand c in _app.HostCommands.Items.Where(c => c.Mutable).ToArray()) c.RaiseUpdateCommand();
            HostCommand command = _app.HostCommands.Items.First(which);
            command.RaiseClick();
            return command;
        }

        private void Select(params string[] texts)
        {
            foreach (string text in texts) _app.HostActiveDocument.HostSelection.Items.Add(Topic(text));
        }

        /// <summary>Drags a topic's label to the chart point (fractions of the chart's width and height).</summary>
        private void Drag(string text, double x, double y)
        {
            Label label = TopicLabel(text);
            var args = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            Call(Form, "topic_MouseDown", label, args);
            label.Left = (int)(x * Get<Panel>(Form, "pnlChart").ClientSize.Width) - label.Width / 2;
            label.Top = (int)(y * Get<Panel>(Form, "pnlChart").ClientSize.Height) - label.Height / 2;
            Call(Form, "topic_MouseUp", label, args);
        }

        /// <summary>Presses Save; the add-in's input box, if it asks a name, is answered with name.</summary>
        private void Save(string name)
        {
            var answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                foreach (frmInputBox box in System.Windows.Forms.Application.OpenForms.OfType<frmInputBox>().Where(f => f.Visible).ToArray())
                {
                    Get<TextBox>(box, "txtResponse").Text = name;
                    Get<Button>(box, "btnOK").PerformClick();
                }
            };
            answer.Start();
            Get<Button>(Form, "btnSave").PerformClick();
            answer.Stop();
        }

        private void CreateValueView()
        {
            Select("Faster search", "Offline mode");
            Click(c => c.Caption == "New");
            Get<TextBox>(Form, "txtXName").Text = "Effort";
            Get<TextBox>(Form, "txtYName").Text = "Value";
            Get<TextBox>(Form, "txtArea0").Text = "Quick wins";
            Drag("Faster search", 0.29, 0.36);   // 20 / 70 in the chart's 0..100 (percent2coord)
            Save("Value vs effort");
        }

        [Fact]
        public void NewOpensTheFormAndSaveKeepsTheNamedViewAndTopicPositionsInTheMap()
        {
            CreateValueView();

            Assert.True(Form.Visible);
            Assert.Equal("Value vs effort", Central(0, "analyticsname"));
            Assert.Equal("Effort,,,True", Central(0, "analyticsx"));
            Assert.Equal("Quick_wins,,,", Central(0, "analyticsarea"));
            Assert.Equal("@@notfound@@", Central(1, "analyticsname"));
            AssertCoord("Faster search", 0, 20, 70);
            Assert.Equal("50.0;50.0", Attr(Topic("Offline mode"), TopicNs + "0", "analyticscoord"));
            Assert.False(Topic("Dark theme").ContainsAttributesNamespace(TopicNs + "0"));
        }

        [Fact]
        public void ViewSubmenuRecallsTheStoredViewOfTheMap()
        {
            CreateValueView();
            Form.Hide();

            HostCommand view = Click(c => c.Caption == "Value vs effort");
            Assert.Equal("AnalyticViewsCmd6", view.InternalName);                       // View slot 0
            Assert.True(Form.Visible);
            Assert.Equal(new[] { "Value vs effort", "Effort", "Value", "Quick wins" },
                new[] { Get<Label>(Form, "lblView").Text, Get<TextBox>(Form, "txtXName").Text, Get<TextBox>(Form, "txtYName").Text, Get<TextBox>(Form, "txtArea0").Text });
            Assert.True(TopicLabel("Faster search").Left < TopicLabel("Offline mode").Left);
        }

        [Fact]
        public void AddSubmenuAddsTheSelectedTopicsToTheViewWithoutAskingItsNameAgain()
        {
            CreateValueView();
            _app.HostActiveDocument.HostSelection.RemoveAll();
            Select("Dark theme");

            Click(c => c.InternalName == "AnalyticViewsCmd27");                         // Add slot 0
            Drag("Dark theme", 0.71, 0.71);
            Save("not asked");

            AssertCoord("Dark theme", 0, 80, 20);
            Assert.Equal("Value vs effort", Central(0, "analyticsname"));
            Assert.Equal("@@notfound@@", Central(1, "analyticsname"));
        }

        [Fact]
        public void ASecondViewTakesTheNextSlotAndBothAreListedInTheMenus()
        {
            CreateValueView();
            _app.HostActiveDocument.HostSelection.RemoveAll();
            Select("Team sharing");
            Click(c => c.Caption == "New");
            Save("Reach vs risk");

            Assert.Equal("Reach vs risk", Central(1, "analyticsname"));
            Assert.Equal("@@notfound@@", Central(2, "analyticsname"));
            Assert.Equal("50.0;50.0", Attr(Topic("Team sharing"), TopicNs + "1", "analyticscoord"));
            foreach (HostCommand c in _app.HostCommands.Items.Where(c => c.Mutable)) c.RaiseUpdateCommand();
            Assert.Equal(2, _app.HostCommands.Items.Count(c => c.Caption == "Reach vs risk" && c.VisibleInDynamicMenu));   // View and Add
            Assert.DoesNotContain(_app.HostCommands.Items, c => c.Caption == "(no saved views)" && c.VisibleInDynamicMenu);
        }

        [Fact]
        public void ViewsSurviveSavingAndReopeningTheMap()
        {
            CreateValueView();
            string saved = Path.Combine(_dir, "saved.txt");
            MapFormats.SaveOutline(_app.HostActiveDocument, saved);
            Disconnect();

            Connect(File.ReadAllText(saved));
            Click(c => c.Caption == "Value vs effort");
            Assert.Equal("Effort", Get<TextBox>(Form, "txtXName").Text);
            Assert.Equal("task priority: 1", Topic("Faster search").DataLines().Single(l => l.StartsWith("task")));
            Assert.Equal(2, Get<Panel>(Form, "pnlChart").Controls.OfType<Label>().Count());
        }

        [Fact]
        public void NewWithoutAnOpenMapIsDisabledAndBehindTheCheckOpensNothing()
        {
            Disconnect();
            Connect(null);

            HostCommand command = _app.HostCommands.Items.Single(c => c.Caption == "New");
            Assert.False(command.RaiseUpdateState(out _));
            command.RaiseClick();
            Assert.False(Form.Visible);
            Assert.True(_app.HostCommands.Items.Where(c => c.Caption == "(no saved views)").All(c => !c.RaiseUpdateState(out _)));
        }
    }
}
