using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnerex.IO.Grid;
using Elnerex.MindManager.Host;
using Elnerex.MindManager.Interop;
using Elnerex.MmExcel.AddIn;
using Elnerex.Tests.Host;
using Extensibility;
using Xunit;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;

namespace Elnerex.Tests.P021
{
    /// <summary>
    /// The Excel add-in connected as MapHost connects it (stand-in Application), its import wizard driven in its task
    /// pane. The product answers expired, which disables the wizard's Next and Import buttons: the test starts behind
    /// them with the buttons' own handlers.
    /// </summary>
    public partial class ExcelImportJobsTests : IDisposable
    {
        private readonly string _dir = MapHostRunner.TempDir();
        private Form _window;
        private Timer _answer;
        private HostApplication _app;
        private ExcelAddIn _addIn;
        private readonly StringWriter _boxes = new StringWriter();

        public ExcelImportJobsTests() => UiThread.Run(() =>
        {
            _window = new Form();
            _answer = new Timer { Interval = 100 };
            _addIn = new ExcelAddIn();
            _answer.Tick += (s, e) => AnswerBoxes();
            _answer.Start();
            File.WriteAllText(Path.Combine(_dir, "map.txt"), "Plan\n  Goals\n  Risks\n");
            _app = new HostApplication(_window, MapHostRunner.Dir) { LocalDirectory = _dir };
            Array custom = new object[0];
            _addIn.OnConnection(_app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            MapFormats.OpenOutline(_app, Path.Combine(_dir, "map.txt"));
            _app.HostEvents.Raise(MmEventFlag.mmEventFlagDocumentActivate, _app.HostActiveDocument);
        });

        public void Dispose() => UiThread.Run(() =>
        {
            Array custom = new object[0];
            _addIn.OnBeginShutdown(ref custom);
            _addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            _answer.Dispose();
            _window.Dispose();
        });

        private void AnswerBoxes()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
            {
                _boxes.WriteLine(form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form));
                if (form.AcceptButton != null) form.AcceptButton.PerformClick(); else form.Close();
            }
        }

        private static void Pump(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        private static T Get<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null) return (T)p.GetValue(owner);
                FieldInfo f = t.GetField(name, all);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingMemberException(owner.GetType().Name, name);
        }

        private static object Call(object owner, string method, params object[] args) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);

        private Form Wizard => Get<Form>(_addIn, "ImportWizard");
        private Elnerex.UI.Controls.Wizard.Wizard Steps => Get<Elnerex.UI.Controls.Wizard.Wizard>(Wizard, "m_wizard");

        /// <summary>The user presses Next (disabled by the expired product: its own handler runs behind the check).</summary>
        private void Next()
        {
            Assert.False(Steps.NextButton.Enabled);
            Call(Steps, "GoNext");
            Application.DoEvents();
        }

        /// <summary>The user presses Import (disabled by the expired product: its own handler runs behind the check).</summary>
        private void Import(Func<bool> done)
        {
            Assert.False(Steps.FinishButton.Enabled);
            Call(Steps, "Finish");
            Pump(done);
            Assert.True(done(), _boxes.ToString());
        }

        private void Select(string text)
        {
            _app.HostActiveDocument.HostSelection.Items.Clear();
            _app.HostActiveDocument.HostSelection.Items.Add(_app.HostActiveDocument.HostCentralTopic.AllSubTopics.Cast<HostTopic>().First(t => t.Text == text));
            _app.HostEvents.Raise(MmEventFlag.mmEventFlagSelectionChanged, _app.HostActiveDocument);
        }

        private void WriteWorkbook(string path)
        {
            using (IGridWriter writer = WriterFactory.BuildWriter(WriteFormat.Excel, path, null))
            {
                writer.Initialize("Sheet1", true);
                writer.SetHeaderTitle(0, "Phase");
                writer.SetHeaderTitle(1, "Task");
                writer.SetHeaderTitle(2, "Cost");
                string[][] rows = { new[] { "Design", "Sketch", "30" }, new[] { "Design", "Review", "20" }, new[] { "Build", "Code", "50" } };
                for (int r = 0; r < rows.Length; r++)
                {
                    writer.SetCellTextValue(r, 0, rows[r][0]);
                    writer.SetCellTextValue(r, 1, rows[r][1]);
                    writer.SetCellRealValue(r, 2, double.Parse(rows[r][2]), 0);
                }
                Assert.True(writer.FinalizeAsync(System.Threading.CancellationToken.None).Result);
            }
        }

        private HostTopic Topic(string text) => _app.HostActiveDocument.HostCentralTopic.AllSubTopics.Cast<HostTopic>().First(t => t.Text == text);

        private string Printed()
        {
            var output = new StringWriter();
            MapFormats.Print(_app.HostActiveDocument, output);
            return output.ToString();
        }

        /// <summary>The user picks the source (host dialog) and goes on to the field mapping page.</summary>
        private void StartImport(string source, bool newMap)
        {
            _app.AnswerFile = source;
            _app.HostCommands.Items.Single(c => c.InternalName == "ExcelImportMenuCommand").RaiseClick();
            if (newMap) Get<RadioButton>(Steps.ActivePage, "m_newMapButton").Checked = true;
            Next();
        }

        /// <summary>The field mapping page's levels, once it has built them; the user sees them.</summary>
        private List<Control> Levels()
        {
            Pump(() => !Get<bool>(Steps.ActivePage, "IsDynamicPopulation"));
            object levels = Get<object>(Steps.ActivePage, "m_controlsManager");
            Assert.True(Get<Control>(levels, "LayoutPanel").Visible, "the field mapping page shows its levels");
            return ((System.Collections.IEnumerable)Get<object>(levels, "DataControls")).Cast<Control>().ToList();
        }

        /// <summary>The "Add level" button is drawn below every level of the field mapping page.</summary>
        private void AssertAddLevelIsBelowTheLevels()
        {
            var panel = Get<TableLayoutPanel>(Steps.ActivePage, "m_levelsPanel");
            int buttonRow = panel.GetPositionFromControl(Get<Control>(Steps.ActivePage, "m_addLevelButton")).Row;
            Assert.All(Levels(), level => Assert.True(panel.GetPositionFromControl(level).Row < buttonRow, "Add level is in row " + buttonRow));
        }

        /// <summary>Imports the workbook into "Goals" with the Cost level removed, saving that mapping as a preset.</summary>
        private void ImportIntoGoals(string xlsx, string preset)
        {
            Select("Goals");
            StartImport(xlsx, false);
            Next();
            Next();
            AssertAddLevelIsBelowTheLevels();
            Call(Steps.ActivePage, "OnRemoveLevel", Levels()[2]);
            _app.AnswerFile = preset;
            Call(Steps.ActivePage, "OnPresetSaveClick", null, EventArgs.Empty);
            Import(() => Topic("Goals").Children.Count > 0);
        }

        [Fact]
        public void ImportingAWorkbookIntoTheSelectedTopicWithAFieldMappingMakesAnImportTopicAndSavesThePreset() => UiThread.Run(() =>
        {
            string xlsx = Path.Combine(_dir, "plan.xlsx"), preset = Path.Combine(_dir, "plan.preset");
            WriteWorkbook(xlsx);
            ImportIntoGoals(xlsx, preset);

            Assert.Contains("    Goals\n", Printed());
            Assert.Contains("      | business type: http://www.vendor.example/MindManager/MmExcel/2019/Import/RootTopic\n      Design\n        Sketch\n        Review\n      Build\n        Code\n", Printed());
            Assert.Contains("\"Levels\":[{", File.ReadAllText(preset));
            Assert.DoesNotContain("\"GridIndex\":2", File.ReadAllText(preset));
        });

        [Fact]
        public void ACustomRangeOverTheLastRowOfTheSheetIsAcceptedAndAnEmptyColumnRefused() => UiThread.Run(() =>
        {
            string xlsx = Path.Combine(_dir, "plan.xlsx");
            WriteWorkbook(xlsx);
            Select("Goals");
            StartImport(xlsx, false);
            var page = Assert.IsType<Elnerex.MmExcel.UI.Wizard.ImportPages.GeneralPage>(Steps.ActivePage);
            Get<RadioButton>(page, "m_rangeCustomButton").Checked = true;
            Get<Control>(page, "m_rangeCustomBox").Text = "A4:C4";
            Assert.True(page.ValidateData(Elnerex.UI.Controls.Wizard.Wizard.ValidationReason.Next), _boxes.ToString());
            Get<Control>(page, "m_rangeCustomBox").Text = "D1:D4";
            Assert.False(page.ValidateData(Elnerex.UI.Controls.Wizard.Wizard.ValidationReason.Next));
        });

        [Fact]
        public void ImportingACsvFileIntoANewMapWithALoadedPresetUsesThePresetsMapping() => UiThread.Run(() =>
        {
            string csv = Path.Combine(_dir, "plan.csv"), preset = Path.Combine(_dir, "two-levels.preset");
            File.WriteAllText(csv, "Phase,Task,Cost\nDesign,Sketch,30\nBuild,Code,50\n");
            File.WriteAllText(preset, "{\"Layout\":{\"Header\":{\"GridIndex\":0},\"Levels\":[{\"Type\":\"Topic\",\"Data\":[],\"GridIndex\":1}," +
                "{\"Type\":\"Topic\",\"Data\":[],\"GridIndex\":0}],\"Orientation\":\"Vertical\"}}");
            HostDocument before = _app.HostActiveDocument;
            StartImport(csv, true);
            _app.AnswerFile = preset;
            Call(Steps.ActivePage, "OnSelectPreset", null, EventArgs.Empty);
            Next();
            Next();
            Assert.Equal(2, Levels().Count);
            Import(() => _app.HostActiveDocument != before && _app.HostActiveDocument.HostCentralTopic.Children.Count > 0);

            Assert.NotSame(before, _app.HostActiveDocument);
            Assert.Contains("    Sketch\n      Design\n    Code\n      Build\n", Printed());
        });

        [Fact]
        public void AnImportTopicIsRefreshedFromItsChangedSourceShowsItsConfigurationAndIsDisconnected() => UiThread.Run(() =>
        {
            string xlsx = Path.Combine(_dir, "plan.xlsx");
            WriteWorkbook(xlsx);
            ImportIntoGoals(xlsx, Path.Combine(_dir, "plan.preset"));
            using (IGridWriter writer = WriterFactory.BuildWriter(WriteFormat.Excel, xlsx, null))
            {
                writer.Initialize("Sheet1", true);
                writer.SetHeaderTitle(0, "Phase");
                writer.SetHeaderTitle(1, "Task");
                writer.SetCellTextValue(0, 0, "Test");
                writer.SetCellTextValue(0, 1, "Try");
                Assert.True(writer.FinalizeAsync(System.Threading.CancellationToken.None).Result);
            }

            Select("Goals");
            _app.HostCommands.Items.Single(c => c.Caption == "Refresh").RaiseClick();
            Pump(() => Topic("Goals").Children.Any(t => t.Text == "Test"));
            Assert.Contains("Refresh the topics from the source file?", _boxes.ToString());
            Assert.Contains("    Goals\n", Printed());
            Assert.Contains("      Test\n        Try\n    Risks", Printed());

            _app.HostCommands.Items.Single(c => c.Caption == "Show Configuration").RaiseClick();
            Assert.IsType<Elnerex.MmExcel.UI.Wizard.ImportPages.FieldMappingPage>(Steps.ActivePage);
            Assert.Equal(2, Levels().Count);
            Call(Steps.ActivePage, "OnAddLevel", null, EventArgs.Empty);
            Assert.Equal(3, Levels().Count);
            AssertAddLevelIsBelowTheLevels();

            _app.HostCommands.Items.Single(c => c.Caption == "Disconnect").RaiseClick();
            Assert.DoesNotContain("business type", Printed());
            Assert.Contains("      Test\n        Try\n", Printed());
        });

        [Fact]
        public void RefreshingWhenTheSourceFileIsGoneSaysSoAndKeepsTheTopics() => UiThread.Run(() =>
        {
            string xlsx = Path.Combine(_dir, "plan.xlsx");
            WriteWorkbook(xlsx);
            ImportIntoGoals(xlsx, Path.Combine(_dir, "plan.preset"));
            File.Delete(xlsx);

            Select("Goals");
            _app.HostCommands.Items.Single(c => c.Caption == "Refresh").RaiseClick();
            Pump(() => _boxes.ToString().Contains("plan.xlsx"));
            Assert.Contains("The file " + xlsx + " does not exist.", _boxes.ToString());
            Assert.Contains("      Design\n        Sketch\n", Printed());
        });
    }
}
