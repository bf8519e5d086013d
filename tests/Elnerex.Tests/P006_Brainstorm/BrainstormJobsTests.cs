using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnerex.MindManager.Host;
using Elnerex.MindManager.Interop;
using Elnerex.MmBrainstormAddIn;
using Elnerex.Tests.Host;
using Extensibility;
using Xunit;
using Application = System.Windows.Forms.Application;
using FileDialog = System.Windows.Forms.FileDialog;

namespace Elnerex.Tests.P006
{
    /// <summary>
    /// The Brainstorm add-in connected as MapHost connects it (stand-in Application, the add-in's folder copied to a
    /// fresh host folder), driven through its pane, dialogs and commands. The trial answers expired: where that
    /// disables a button, the test starts behind it with the button's own handler.
    /// </summary>
    public class BrainstormJobsTests : IDisposable
    {
        private readonly string _dir = MapHostRunner.TempDir();
        private readonly HostApplication _app;
        private readonly Connect _addIn = new Connect();
        private readonly Form _window = new Form();

        public BrainstormJobsTests()
        {
            Copy(Path.Combine(MapHostRunner.Dir, "BrainstormingAddIn"), Path.Combine(_dir, "BrainstormingAddIn"));
            File.WriteAllText(Path.Combine(_dir, "map.txt"), "Launch plan\n  Goals\n    Ship it\n  Risks\n");
            _app = new HostApplication(_window, _dir) { LocalDirectory = _dir };
            Array custom = new object[0];
            _addIn.OnConnection(_app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            MapFormats.OpenOutline(_app, Path.Combine(_dir, "map.txt"));
            _app.HostEvents.Raise(MmEventFlag.mmEventFlagDocumentActivate, _app.HostActiveDocument);
        }

        public void Dispose()
        {
            Array custom = new object[0];
            _addIn.OnBeginShutdown(ref custom);
            _addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            _window.Dispose();
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string sub in Directory.GetDirectories(from)) Copy(sub, Path.Combine(to, Path.GetFileName(sub)));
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

        private static void Call(object owner, string handler) =>
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { owner, EventArgs.Empty });

        private void Click(string command) => _app.HostCommands.Items.Single(c => c.InternalName == command).RaiseClick();

        private void Select(string text)
        {
            _app.HostActiveDocument.HostSelection.Items.Add(Topic(text));
            _app.HostEvents.Raise(MmEventFlag.mmEventFlagSelectionChanged, _app.HostActiveDocument);
        }

        private HostTopic Topic(string text) => _app.HostActiveDocument.HostCentralTopic.AllSubTopics.Cast<HostTopic>().First(t => t.Text == text);
        private MainForm Pane => Get<MainForm>(_addIn, "mform");

        /// <summary>
        /// Runs what the user does while a timer answers the modal dialogs it opens, in turn, as the user would
        /// (each answer takes the open dialog and presses its button).
        /// </summary>
        private static void WithDialogs(Action action, params Action<Form>[] answers)
        {
            int next = 0;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (dialog != null && next < answers.Length) answers[next++](dialog);
                };
                timer.Start();
                action();
            }
            Assert.Equal(answers.Length, next);
        }

        /// <summary>The file dialog's answer: the path typed as file name, then Open / Save.</summary>
        private static Action<Form> FileAnswer(FileDialog fileDialog, string path) => form =>
        {
            Get<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
            Get<Button>(fileDialog, "openSaveButton").PerformClick();
        };

        private static void Ok(Form messageBox) => messageBox.AcceptButton.PerformClick();

        [Fact]
        public void BrainstormButtonOpensThePaneOnTheAdvancedTabAndWalksItsThreeSteps()
        {
            var output = new StringWriter();
            _app.HostRibbon.Print(output);
            Assert.Contains("ribbon group 'Brainstorm' on tab mmRibbonTabAdvanced: 'Brainstorm' ['Session planning', -, 'Challenge', 'Idea', 'Inspiration']", output.ToString());
            Assert.False(_app.HostCommands.Items.Single(c => c.InternalName == "brainstorm").RaiseUpdateState(out _));   // trial expired

            Click("brainstorm");
            Assert.True(_app.HostTaskPanes.Items.Single().Window.Visible);
            Get<Button>(Pane, "btnGenerateIdeas").PerformClick();
            Assert.True(Get<Panel>(Pane, "pnlGenerateIdeas").Visible);
            Get<Button>(Pane, "btnCategorizeNRefine").PerformClick();
            Assert.True(Get<Panel>(Pane, "pnlCategorizeNRefine").Visible);
            Assert.False(Get<Button>(Pane, "btnAddCategorization").Enabled);                                              // trial expired
            Get<Button>(Pane, "btnDefineChallenge").PerformClick();
            Assert.True(Get<Panel>(Pane, "pnlDefineChallenge").Visible);
        }

        [Fact]
        public void ChallengesTypedWithNotesAndPickedFromTheListArriveWithTheQuestionIcon()
        {
            Select("Goals");
            Click("challenge");
            var dialog = Get<frmChallenges>(Pane, "dlgChallenges");
            Get<TextBox>(dialog, "txtChallenge").Text = "How might we launch sooner?";
            Get<TextBox>(dialog, "txtNotes").Text = "Before summer";
            Get<Button>(dialog, "OK_Button").PerformClick();
            dialog.SwitchDialog(true);
            Get<ListBox>(dialog, "lstChallenges").SelectedIndex = 1;
            Get<Button>(dialog, "OK_Button").PerformClick();

            HostTopic typed = Topic("How might we launch sooner?");
            Assert.Equal("Goals", typed.HostParent.Text);
            Assert.Equal("Before summer", typed.NotesText);
            Assert.Equal(MmStockIcon.mmStockIconQuestionMark, typed.StockIcons.Single());
            Assert.Equal(MmStockIcon.mmStockIconQuestionMark, Topic("How might we reach more people?").StockIcons.Single());
            Assert.Equal("Brainstorm", _app.HostActiveDocument.HostMapMarkerGroups.Items.Single().Name);
        }

        [Fact]
        public void AnEmptyChallengeCannotBeAdded()
        {
            Click("challenge");
            var dialog = Get<frmChallenges>(Pane, "dlgChallenges");
            Get<TextBox>(dialog, "txtChallenge").Text = "x";
            Assert.True(Get<Button>(dialog, "OK_Button").Enabled);
            Get<TextBox>(dialog, "txtChallenge").Text = "";
            Assert.False(Get<Button>(dialog, "OK_Button").Enabled);
            Get<Button>(dialog, "OK_Button").PerformClick();
            Assert.Equal(3, _app.HostActiveDocument.HostCentralTopic.AllSubTopics.Count);
        }

        [Fact]
        public void AnIdeaEnteredInTheIdeaDialogBecomesABulbTopicUnderTheSelection()
        {
            Select("Risks");
            Click("idea");
            var dialog = Get<frmEnterIdeas>(Pane, "dlgEnterIdeas");
            Get<TextBox>(dialog, "txtIdea").Text = "Ask early users";
            Get<TextBox>(dialog, "txtNotes").Text = "Five interviews";
            Get<Button>(dialog, "OK_Button").PerformClick();

            HostTopic idea = Topic("Ask early users");
            Assert.Equal("Risks", idea.HostParent.Text);
            Assert.Equal("Five interviews", idea.NotesText);
            Assert.Equal(MmStockIcon.mmStockIconLightbulb, idea.StockIcons.Single());
            Assert.Equal("", Get<TextBox>(dialog, "txtIdea").Text);
        }

        [Fact]
        public void InspirationCardsTurnOverAndBecomeFavourites()
        {
            Click("inspiration");
            var card = Get<frmCard>(Pane, "dlgCard");
            Assert.True(card.Visible);
            Get<Button>(card, "btnNext").PerformClick();
            string first = Get<TextBox>(Pane, "txtPromptBig").Text;
            Assert.Contains(first, new[] { "What if it were the other way round?", "What would a child do?" });
            Get<Button>(card, "btnFavorite").PerformClick();
            Assert.True(Get<Button>(card, "btnNextFavorite").Visible);
            Get<Button>(card, "btnNext").PerformClick();
            Assert.NotEqual(first, Get<TextBox>(Pane, "txtPromptBig").Text);
            Get<Button>(card, "btnNextFavorite").PerformClick();
            Assert.Equal(first, Get<TextBox>(Pane, "txtPromptBig").Text);

            Array custom = new object[0];
            _addIn.OnBeginShutdown(ref custom);                               // a changed deck is kept in the local data folder
            Assert.Contains("<Favorite>True</Favorite>", File.ReadAllText(Path.Combine(_dir, "BrainstormingAddIn", "Cards.xml")));
        }

        [Fact]
        public void CategorizationAndRefinementBranchSetsAddTheirBranches()
        {
            Click("brainstorm");
            Get<Button>(Pane, "btnCategorizeNRefine").PerformClick();
            Call(Pane, "btnAddCategorization_Click");                        // behind the trial check
            Assert.Equal(new[] { "Who", "What", "Where" }, Topic("Who, what, where").Children.Select(t => t.Text));

            Select("Ship it");
            Get<ComboBox>(Pane, "cboAddRefinement").SelectedIndex = 1;
            Call(Pane, "btnAddRefinement_Click");
            Assert.Equal(new[] { "Owner", "Due date" }, Topic("Ship it").Children.Select(t => t.Text));
        }

        [Fact]
        public void TheEditedChallengeListIsSavedAndLoadedNextTime()
        {
            Click("challenge");
            var dialog = Get<frmChallenges>(Pane, "dlgChallenges");
            dialog.SwitchDialog(true);
            Get<Button>(dialog, "btnEdit").PerformClick();
            Assert.Equal("How might we save time?\r\nHow might we reach more people?\r\nHow might we cut costs?\r\n", Get<TextBox>(dialog, "txtChallengesEdit").Text);
            Get<TextBox>(dialog, "txtChallengesEdit").Text = "How might we grow?\r\nWhat would we stop?";
            Get<Button>(dialog, "btnSave").PerformClick();

            Assert.Equal(new[] { "How might we grow?", "What would we stop?" }, Get<ListBox>(dialog, "lstChallenges").Items.Cast<string>());
            string saved = File.ReadAllText(Path.Combine(_dir, "BrainstormingAddIn", "Challenges.xml"));
            Assert.Contains("<Challenge>What would we stop?</Challenge>", saved);
        }

        [Fact]
        public void AChallengeListSavedWithATrailingLineBreakGetsNoBlankChallenge()
        {
            Click("challenge");
            var dialog = Get<frmChallenges>(Pane, "dlgChallenges");
            dialog.SwitchDialog(true);
            Get<Button>(dialog, "btnEdit").PerformClick();
            var list = Get<TextBox>(dialog, "txtChallengesEdit");
            list.Text += "How might we grow?\r\n";
            Get<Button>(dialog, "btnSave").PerformClick();
            Get<Button>(dialog, "btnEdit").PerformClick();

            Assert.Equal("How might we save time?\r\nHow might we reach more people?\r\nHow might we cut costs?\r\nHow might we grow?\r\n", list.Text);
        }

        [Fact]
        public void AnExportedChallengeListImportsWithoutABlankChallenge()
        {
            string exported = Path.Combine(_dir, "mine.mmbc");
            Click("challenge");
            var dialog = Get<frmChallenges>(Pane, "dlgChallenges");
            dialog.SwitchDialog(true);
            Get<Button>(dialog, "btnEdit").PerformClick();
            var list = Get<TextBox>(dialog, "txtChallengesEdit");
            string shown = list.Text;

            WithDialogs(() => Get<Button>(dialog, "btnExport").PerformClick(), FileAnswer(Get<FileDialog>(dialog, "fdlgExport"), exported));
            WithDialogs(() => Get<Button>(dialog, "btnImport").PerformClick(), FileAnswer(Get<FileDialog>(dialog, "fdlgImport"), exported));
            Assert.Equal(shown, list.Text);
        }

        [Fact]
        public void AnEmptyBranchSetIsStillThereWhenTheSavedSetsAreLoadedAgain()
        {
            Click("brainstorm");
            Get<Button>(Pane, "btnCategorizeNRefine").PerformClick();
            WithDialogs(() => Get<Button>(Pane, "btnEditCategorization").PerformClick(), editor =>
            {
                Get<Button>(editor, "btnCreateSet").PerformClick();                 // left without branches
                Get<Button>(editor, "OK_Button").PerformClick();
            });
            Assert.Equal(3, Get<ComboBox>(Pane, "cboAddCategorization").Items.Count);

            Type branches = typeof(MainForm).Assembly.GetType("Elnerex.MmBrainstormAddIn.mdlBranches");
            branches.GetMethod("BranchesLoad").Invoke(null, new object[] { Path.Combine(_dir, "BrainstormingAddIn", "Branches.xml") });
            Assert.Equal(3, (int)branches.GetMethod("BranchSetCount").Invoke(null, new object[] { "categorization" }));
        }

        [Fact]
        public void ANewBranchSetMadeInTheBranchSetEditorIsSavedAndOfferedInThePane()
        {
            Click("brainstorm");
            Get<Button>(Pane, "btnCategorizeNRefine").PerformClick();
            WithDialogs(() => Get<Button>(Pane, "btnEditCategorization").PerformClick(), editor =>
            {
                Get<Button>(editor, "btnCreateSet").PerformClick();                 // after the selected set
                Get<TextBox>(editor, "txtBranches").Text = "Now\r\nLater";
                Get<ListView>(editor, "lstBranchSet").Items[0].Selected = true;     // another set: the typed branches are kept
                Get<Button>(editor, "OK_Button").PerformClick();
            });

            Assert.Equal(new[] { "Who, what, where", "New set 3", "Cost and benefit" }, Get<ComboBox>(Pane, "cboAddCategorization").Items.Cast<string>());
            Get<ComboBox>(Pane, "cboAddCategorization").SelectedIndex = 1;
            Assert.Equal(new[] { "Now", "Later" }, Get<ListBox>(Pane, "lstAddCategorization").Items.Cast<string>());
            Assert.Contains("<SetName>New set 3</SetName>", File.ReadAllText(Path.Combine(_dir, "BrainstormingAddIn", "Branches.xml")));
        }

        [Fact]
        public void TheChallengeListIsExportedImportedAndResetToTheDefaults()
        {
            string exported = Path.Combine(_dir, "mine.mmbc"), other = Path.Combine(_dir, "other.mmbc");
            File.WriteAllText(other, "<challenges><Challenge>How might we hire faster?</Challenge></challenges>");
            Click("challenge");
            var dialog = Get<frmChallenges>(Pane, "dlgChallenges");
            dialog.SwitchDialog(true);
            Get<Button>(dialog, "btnEdit").PerformClick();
            var list = Get<TextBox>(dialog, "txtChallengesEdit");
            list.Text += "How might we share more?";

            WithDialogs(() => Get<Button>(dialog, "btnExport").PerformClick(), FileAnswer(Get<FileDialog>(dialog, "fdlgExport"), exported));
            Assert.Contains("<Challenge>How might we share more?</Challenge>", File.ReadAllText(exported));
            WithDialogs(() => Get<Button>(dialog, "btnImport").PerformClick(), FileAnswer(Get<FileDialog>(dialog, "fdlgImport"), other));
            Assert.Equal("How might we hire faster?\r\n", list.Text);
            WithDialogs(() => Get<Button>(dialog, "btnReset").PerformClick(), Ok);
            Assert.Equal("How might we save time?\r\nHow might we reach more people?\r\nHow might we cut costs?\r\n", list.Text);
        }

        [Fact]
        public void AnEditedCardAndANewCardAreKeptInTheDeck()
        {
            Click("inspiration");
            var card = Get<frmCard>(Pane, "dlgCard");
            Get<Button>(card, "btnNext").PerformClick();
            string edited = Get<TextBox>(Pane, "txtPromptBig").Text;
            WithDialogs(() => Get<ToolStripMenuItem>(card, "EditCardToolStripMenuItem").PerformClick(), editor =>
            {
                Get<TextBox>(editor, "txtDetails").Text = "Ask a six-year-old.";
                Get<Button>(editor, "OK_Button").PerformClick();
            });
            WithDialogs(() => Get<ToolStripMenuItem>(card, "NewCardToolStripMenuItem").PerformClick(), editor =>
            {
                Get<TextBox>(editor, "txtPrompt").Text = "What would you remove?";
                Get<Button>(editor, "OK_Button").PerformClick();
            });
            Assert.Equal("What would you remove?", Get<TextBox>(Pane, "txtPromptBig").Text);

            Array custom = new object[0];
            _addIn.OnBeginShutdown(ref custom);                               // the changed deck is kept in the local data folder
            string deck = File.ReadAllText(Path.Combine(_dir, "BrainstormingAddIn", "Cards.xml"));
            Assert.Matches("<Text>" + System.Text.RegularExpressions.Regex.Escape(edited) + "</Text>\\s*<Word />\\s*<Image />\\s*<BackText>Ask a six-year-old.</BackText>", deck);
            Assert.Contains("<Text>What would you remove?</Text>", deck);
        }

        [Fact]
        public void ACardDeckIsSavedToAFileAndAnotherIsLoaded()
        {
            string saved = Path.Combine(_dir, "saved.mmbd"), small = Path.Combine(_dir, "small.mmbd");
            File.WriteAllText(small, "<deck><card><Type>Image</Type><Mode>Challenge</Mode><Text>Who needs this most?</Text></card></deck>");
            Click("inspiration");
            var card = Get<frmCard>(Pane, "dlgCard");

            WithDialogs(() => Get<ToolStripMenuItem>(card, "SaveCardDeckToolStripMenuItem").PerformClick(), FileAnswer(Get<FileDialog>(Pane, "fdlgSaveCards"), saved));
            Assert.Equal(6, File.ReadAllText(saved).Split(new[] { "<card>" }, StringSplitOptions.None).Length - 1);
            WithDialogs(() => Get<ToolStripMenuItem>(card, "LoadCardDeckToolStripMenuItem").PerformClick(), FileAnswer(Get<FileDialog>(Pane, "fdlgLoadCards"), small), Ok);
            Get<Button>(card, "btnNext").PerformClick();
            Assert.Equal("Who needs this most?", Get<TextBox>(Pane, "txtPromptSmall").Text);
        }

        [Fact]
        public void TheCardDetachesIntoItsOwnWindowAndReturnsToThePaneWhenClosed()
        {
            Click("brainstorm");
            var card = Get<frmCard>(Pane, "dlgCard");
            Get<Button>(Pane, "btnDetach").PerformClick();
            Assert.True(card.Visible);
            Assert.False(Get<Panel>(Pane, "pnlCard").Visible);

            card.Close();
            Assert.False(card.Visible);
            Assert.True(Get<Panel>(Pane, "pnlCard").Visible);
        }
    }

    /// <summary>The README's start of a Brainstorm job in MapHost, the dialog worked with xdotool as a user does.</summary>
    public class BrainstormHostTests
    {
        private static void Xdotool(string arguments) =>
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("timeout", "40 xdotool " + arguments) { UseShellExecute = false }).WaitForExit();

        [Fact]
        public void TheIdeaCommandGreyedByTheKeptTrialAnswerOpensItsDialogBehindTheCheckAndTheTypedIdeaIsInTheMap()
        {
            string map = Path.Combine(MapHostRunner.TempDir(), "map.txt");
            File.WriteAllText(map, "Launch plan\n  Goals\n  Risks\n");
            var user = System.Threading.Tasks.Task.Run(() =>
            {
                Xdotool("search --sync --onlyvisible --name \"^Idea$\"");
                System.Threading.Thread.Sleep(2000);
                Xdotool("mousemove 200 42 click 1 sleep 0.5 type --delay 50 \"Ask early users\"");
                Xdotool("mousemove 280 197 click 1 sleep 1 mousemove 406 197 click 1");   // Add to map, Close
            });
            string output = MapHostRunner.Run("Elnerex.MmBrainstormAddIn.dll", null, "--open", map, "--select", "Goals", "--click", "Idea", "--wait", "40");
            user.Wait(10000);

            Assert.Contains("command 'Idea' is disabled by the add-in's check; clicking behind it", output);
            Assert.Contains("    Goals\n      Ask early users\n        | icon: mmStockIconLightbulb\n", output.Replace("\r", ""));
        }

        [Fact]
        public void ReturnInTheModelessIdeaWindowAddsTheIdeaAndTabMovesToItsNotes()
        {
            string dir = MapHostRunner.TempDir(), map = Path.Combine(dir, "map.txt"), saved = Path.Combine(dir, "out.txt");
            File.WriteAllText(map, "Launch plan\n  Goals\n  Risks\n");
            var user = System.Threading.Tasks.Task.Run(() =>
            {
                Xdotool("search --sync --onlyvisible --name \"^Idea$\"");
                System.Threading.Thread.Sleep(2000);
                Xdotool("mousemove 200 42 click 1 sleep 0.5 type --delay 50 \"Ask early users\"");
                Xdotool("key Tab type --delay 50 \"Five interviews\"");
                Xdotool("key Return sleep 1 key Escape");                                                   // the AcceptButton, then Close
            });
            MapHostRunner.Run("Elnerex.MmBrainstormAddIn.dll", null, "--open", map, "--select", "Goals", "--click", "Idea", "--wait", "40", "--save", saved);
            user.Wait(10000);

            Assert.Contains("  Goals\n    Ask early users\n      | notes: Five interviews\n      | icon: mmStockIconLightbulb\n", File.ReadAllText(saved).Replace("\r", ""));
        }
    }
}
