/*
 * Lets the user add challenge topics to the current map, either one typed challenge with optional
 * notes or items picked from a predefined list, and lets the user edit, import, export or reset
 * that list on a second panel that replaces the first. SetMainForm stores the caller and the open
 * mode in predefinedvisible, and Load reads the challenges file (local data path first, then the
 * application subfolder) through mdlChallenges and fills the list. Tab changes go through
 * SwitchDialog, which keeps predefinedvisible and the Add button's enabled state in step with the
 * visible tab. Map changes from the Add button run inside a transaction wrapper, while Return and
 * double-click add topics directly. Closing and Escape only hide the form, so one instance and its
 * list are reused between openings.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using System.IO;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmBrainstormAddIn
{
    
    public partial class frmChallenges : System.Windows.Forms.Form
    {
        /// <summary>
        /// Event handlers are attached before InitializeComponent, and InitializeResources must run
        /// after it because it writes to controls that only exist once InitializeComponent has
        /// created them; its resource texts replace the designer texts.
        /// </summary>
        public frmChallenges() : base()
        {
            FormClosing += frmChallenges_FormClosing;
            KeyDown += frmChallenges_KeyDown;
            Load += frmChallenges_Load;
            InitializeComponent();
            InitializeResources();
        }

        private void InitializeResources()
        {
            OK_Button.Text = My.Resources.MmBrainstormAddIn.OK_Button;
            Cancel_Button.Text = My.Resources.MmBrainstormAddIn.Cancel_Button;
            tabCustomChallenge.Text = My.Resources.MmBrainstormAddIn.btnCustomChallenges;
            lblNotes.Text = My.Resources.MmBrainstormAddIn.lblNotes;
            // The challenge box starts out holding a resource text rather than being empty, so the
            // Add button can be enabled before anything is typed; Load selects that text so typing
            // replaces it.
            txtChallenge.Text = My.Resources.MmBrainstormAddIn.txtChallenge;
            lblChallenge.Text = My.Resources.MmBrainstormAddIn.lblChallenge;
            tabPredefinedChallenges.Text = My.Resources.MmBrainstormAddIn.tabPredefinedChallenge;
            Label1.Text = My.Resources.MmBrainstormAddIn.lblSelectChallenge;
            btnEdit.Text = My.Resources.MmBrainstormAddIn.btnEdit;
            btnCancel.Text = My.Resources.MmBrainstormAddIn.ecCancel_Button;
            btnSave.Text = My.Resources.MmBrainstormAddIn.ecOK_Button;
            btnReset.Text = My.Resources.MmBrainstormAddIn.btnReset;
            btnExport.Text = My.Resources.MmBrainstormAddIn.btnExport;
            btnImport.Text = My.Resources.MmBrainstormAddIn.btnImport;
            Label2.Text = My.Resources.MmBrainstormAddIn.btnEditChallenges;
            Button1.Text = My.Resources.MmBrainstormAddIn.OK_Button;
            Button2.Text = My.Resources.MmBrainstormAddIn.Cancel_Button;
            fdlgImport.Title = My.Resources.MmBrainstormAddIn.fdlgImportTitle;
            fdlgExport.Title = My.Resources.MmBrainstormAddIn.fdlgExporttitle;
            Text = My.Resources.MmBrainstormAddIn.frmChallengesTitle;
            ttipChallenges.SetToolTip(OK_Button, My.Resources.MmBrainstormAddIn.ttchOK_Button);
            ttipChallenges.SetToolTip(Cancel_Button, My.Resources.MmBrainstormAddIn.ttchCancel_Button);
            ttipChallenges.SetToolTip(btnEdit, My.Resources.MmBrainstormAddIn.ttchbtnEdit);
            ttipChallenges.SetToolTip(btnCancel, My.Resources.MmBrainstormAddIn.ttchbtnCancel);
            ttipChallenges.SetToolTip(btnSave, My.Resources.MmBrainstormAddIn.ttchbtnSave);
            ttipChallenges.SetToolTip(btnReset, My.Resources.MmBrainstormAddIn.ttchbtnReset);
            ttipChallenges.SetToolTip(btnImport, My.Resources.MmBrainstormAddIn.ttchbtnImport);
            ttipChallenges.SetToolTip(btnExport, My.Resources.MmBrainstormAddIn.ttchbtnExport);
        }

        /// <summary>
        /// Caller reference from SetMainForm; every hide path (FormClosing, Escape in the form or
        /// either text box or the list) sets it back to null.
        /// </summary>
        private MainForm mform;
        /// <summary>
        /// True while the predefined tab is active; Load uses it to pick the starting tab and
        /// p_OKButton_Handler uses it to choose between adding the typed challenge and adding the
        /// selected list items.
        /// </summary>
        private bool predefinedvisible;
        
        public void SetMainForm(MainForm mf, string openmode)
        {
            mform = mf;
            // CompareString with false compares binary, so the mode must match "custom" or
            // "predefined" exactly, case included; any other value only shows a message and leaves
            // predefinedvisible as it was.
            if (Operators.CompareString(openmode, "custom", false) == 0)
            {
                tabCustomChallenge.Show();
                tabChallenges.SelectedIndex = 0;
                btnEdit.Hide();
                SetpredefinedVisible(false);
            }
            else if (Operators.CompareString(openmode, "predefined", false) == 0)
            {
                tabPredefinedChallenges.Show();
                tabChallenges.SelectedIndex = 1;
                btnEdit.Show();
                SetpredefinedVisible(true);
            }
            else
                Interaction.MsgBox(My.Resources.MmBrainstormAddIn.errorChallengemode, MsgBoxStyle.OkOnly);
            // MAGetCurrentMap is called before every MAIsEditable or MAHasSelection check in this
            // form; its return value is not used.
            mdlMapAPI.MAGetCurrentMap();
            // CompareString gives 0 for empty text and 1 for non-empty text; AndObject turns the
            // Boolean into -1 or 0 and ANDs bitwise. For "x" on an editable map, 1 And -1 = 1,
            // which is True; on a read-only map, 1 And 0 = 0, which is False.
            OK_Button.Enabled = Conversions.ToBoolean(Operators.AndObject(Operators.CompareString(txtChallenge.Text, "", false), mdlMapAPI.MAIsEditable()));
        }
        private void frmChallenges_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Cancelling the close keeps the instance and its loaded list alive; the form is
            // hidden instead, ready to be shown again.
            e.Cancel = true;
            mform = null;
            this.Hide();
        }

        /// <summary>
        /// KeyPreview is set in the designer, so this handler sees keys before the focused control;
        /// Escape hides the form without raising FormClosing.
        /// </summary>
        private void frmChallenges_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        mform = null;
                        this.Hide();
                        break;
                    }
                default:
                    {
                        e.Handled = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Load fires when the form is first shown. Because closing only hides the form, the list
        /// is normally built here once per instance, and later changes reach it through
        /// btnSave_Click.
        /// </summary>
        private void frmChallenges_Load(object sender, System.EventArgs e)
        {
            string filename = "";
            pnlChallenges.Show();
            pnlChallengesEdit.Hide();
            mdlUtil.p_CentreForm(this);
            // check local data directory for challenges file and use it if exists
            filename = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileChallenges);
            // A file in the local data path is the user's saved list (btnSave_Click writes it
            // there) and takes priority over the default file under the application path.
            if (mdlMapAPI.MAFileExists(filename))
            {
                mdlChallenges.ChallengesImport(filename);
            }
            else
            {
                filename = Path.Combine(My.Resources.MmBrainstormAddIn.fileLocal, My.Resources.MmBrainstormAddIn.fileChallenges);
                filename = mdlMapAPI.MAGetAppPath(filename);
                if (mdlMapAPI.MAFileExists(filename))
                    mdlChallenges.ChallengesImport(filename);
            }

            // The edit box is used as a scratch buffer for the text from ChallengesGet. Lines are
            // split on LF, CR is stripped, then each line is trimmed and blanks are skipped, so
            // "a\r\n\r\n b\r\n" gives the items "a" and "b".
            txtChallengesEdit.Text = mdlChallenges.ChallengesGet();
            var challenges = Strings.Split(txtChallengesEdit.Text, "\n", -1, CompareMethod.Binary);
            lstChallenges.Items.Clear();
            int loopTo = challenges.Length - 1;
            for (int i = 0; i <= loopTo; i += 1)
            {
                challenges[i] = Strings.Replace(challenges[i], "\r", "", 1, -1, CompareMethod.Binary);
                // keep blanks out of list
                if (Operators.CompareString(Strings.Trim(challenges[i]), "", false) != 0)
                    lstChallenges.Items.Add(Strings.Trim(challenges[i]));
            }
            // The tab is chosen from the mode SetMainForm stored before Show; the custom branch
            // selects the preset challenge text.
            if (predefinedvisible)
            {
                tabPredefinedChallenges.Show();
                tabChallenges.SelectedIndex = 1;
                btnEdit.Show();
            }
            else
            {
                tabChallenges.SelectedIndex = 0;
                btnEdit.Hide();
                txtChallenge.SelectAll();
                tabCustomChallenge.Show();
            }
            
            // The buffer is cleared so the edit panel starts empty; btnEdit_Click refills it from
            // the list.
            txtChallengesEdit.Text = "";
        }

        private void OK_Button_Click(object sender, System.EventArgs e)
        {
            // The handler receives a null document here; the wrapper is destroyed after Execute
            // returns, and focus goes back to the challenge box so the next entry can be typed at
            // once.
            var tw = new clsTransactionWrapper("OK_Button_Click");
            tw.Execute(null, p_OKButton_Handler, true, My.Resources.MmBrainstormAddIn.OK_Button);
            tw.Destroy();
            txtChallenge.Focus();
        }

        private void p_OKButton_Handler(Document m_Document)
        {            
            // In custom mode one topic is added from the text boxes; otherwise each selected
            // non-empty list item becomes its own subtopic with no notes.
            if (!predefinedvisible)
                AddTopicToMap();
            else
            {
                mdlMapAPI.MAGetCurrentMap();
                {
                    mdlMapAPI.MATopic m_Topic;
                    int loopTo = lstChallenges.SelectedItems.Count - 1;
                    for (int i = 0; i <= loopTo; i += 1)
                    {
                        if (Operators.CompareString(lstChallenges.SelectedItems[i].ToString(), "", false) != 0)
                        {
                            // AndObject evaluates both operands, so MAGetSelectedTopic is called
                            // even when there is no selection. The items go under the selected
                            // topic only when that selection is a topic, and under the central
                            // topic otherwise.
                            if (Conversions.ToBoolean(Operators.AndObject(mdlMapAPI.MAHasSelection(), mdlMapAPI.MAIsTopic(mdlMapAPI.MAGetSelectedTopic()))))
                                m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetSelectedTopic(), lstChallenges.SelectedItems[i].ToString(), "");
                            else
                                m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetCentralTopic(), lstChallenges.SelectedItems[i].ToString(), "");
                            mdlMapAPI.MASetAttr(m_Topic, "Icon", "PreDefined", "Question");
                        }
                    }
                }

                // Clearing the selection raises SelectedIndexChanged, where SelectedIndex is -1,
                // which disables the Add button until the user picks again.
                lstChallenges.ClearSelected();
            }
        }

        private void Cancel_Button_Click(object sender, System.EventArgs e)
        {
            // The title is restored because btnEdit_Click may have switched it to the edit title.
            Text = My.Resources.MmBrainstormAddIn.frmChallengesTitle;
            DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        /// <summary>
        /// Rebuilds the editable text from the list items, one per line, each ending in CRLF; the
        /// items "a" and "b" become "a\r\nb\r\n".
        /// </summary>
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            string record;
            string dialogtext = "";

            Text = My.Resources.MmBrainstormAddIn.frmChallengesTitleEdit;
            IEnumerator loopTo = default;
            try
            {
                loopTo = lstChallenges.Items.GetEnumerator();
                while (loopTo.MoveNext())
                {
                    record = Conversions.ToString(loopTo.Current);
                    dialogtext = Conversions.ToString(Operators.ConcatenateObject(dialogtext, Operators.ConcatenateObject(record, "\r\n")));
                }
            }
            finally
            {
                // The enumerator is disposed only if it implements IDisposable, and the finally
                // runs even when the loop throws.
                if (loopTo is IDisposable)
                    ((IDisposable)loopTo).Dispose();
            }
            txtChallengesEdit.Text = dialogtext;
            pnlChallenges.Hide();
            pnlChallengesEdit.Show();
            // Setting the text above raises TextChanged, which enables Save, so Save is disabled
            // after that assignment and stays off until the user actually edits.
            btnSave.Enabled = false;
        }

        private void tabChallenges_Selected(object sender, System.Windows.Forms.TabControlEventArgs e)
        {
            // Tab 0 is the custom page and tab 1 is the predefined page; other indices are
            // ignored.
            switch (e.TabPageIndex)
            {
                case 0:
                    {
                        SwitchDialog(false);
                        break;
                    }
                case 1:
                    {
                        SwitchDialog(true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Moves to the requested tab and recomputes the Add button. In custom mode it needs
        /// non-empty text, with the same arithmetic as SetMainForm. In predefined mode it needs at
        /// least one selected list item. Both modes also need an editable map.
        /// </summary>
        public void SwitchDialog(bool predefined)
        {
            if (!predefined)
            {
                tabCustomChallenge.Show();
                tabChallenges.SelectedIndex = 0;
                btnEdit.Hide();
                txtChallenge.Focus();
                txtChallenge.SelectAll();
                predefinedvisible = false;
                mdlMapAPI.MAGetCurrentMap();
                OK_Button.Enabled = Conversions.ToBoolean(Operators.AndObject(Operators.CompareString(txtChallenge.Text, "", false), mdlMapAPI.MAIsEditable()));
            }
            else
            {
                tabPredefinedChallenges.Show();
                tabChallenges.SelectedIndex = 1;
                btnEdit.Show();
                predefinedvisible = true;
                mdlMapAPI.MAGetCurrentMap();
                OK_Button.Enabled = Conversions.ToBoolean(Operators.AndObject(lstChallenges.SelectedIndex > -1, mdlMapAPI.MAIsEditable()));
            }
        }

        private void txtChallenge_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Return adds the typed challenge at once. The key is suppressed in both branches,
                // so the multiline box never receives a line break.
                case Keys.Return:
                    {
                        if (mdlMapAPI.MAIsEditable())
                        {
                            AddTopicToMap();
                            e.SuppressKeyPress = true;
                        }
                        else
                            e.SuppressKeyPress = true;
                        break;
                    }

                case Keys.Escape:
                    {
                        mform = null;
                        this.Hide();
                        break;
                    }

                default:
                    {
                        // Tab and Shift+Tab both move focus to the notes box, so with
                        // txtNotes_KeyDown the two boxes form a two-stop cycle.
                        if (e.Shift && e.KeyCode == Keys.Tab)
                        {
                            e.SuppressKeyPress = true;
                            txtNotes.Focus();
                        }
                        else if (e.KeyCode == Keys.Tab)
                        {
                            e.SuppressKeyPress = true;
                            txtNotes.Focus();
                        }

                        break;
                    }
            }
        }

        private void txtNotes_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Return)
                txtNotes.Text.Insert(txtNotes.SelectionStart, "\r\n");
            else
            {
                switch (e.KeyCode)
                {
                    // Plain Return in the notes box also adds the topic, taking the notes with it,
                    // and the key is suppressed either way.
                    case Keys.Return:
                        {
                            if (mdlMapAPI.MAIsEditable())
                            {
                                AddTopicToMap();
                                e.SuppressKeyPress = true;
                            }
                            else
                                e.SuppressKeyPress = true;
                            break;
                        }

                    case Keys.Escape:
                        {
                            mform = null;
                            this.Hide();
                            break;
                        }

                    default:
                        {
                            // Both Tab directions return to the challenge box, closing the cycle
                            // started in txtChallenge_KeyDown.
                            if (e.Shift && e.KeyCode == Keys.Tab)
                            {
                                e.SuppressKeyPress = true;
                                txtChallenge.Focus();
                            }
                            else if (e.KeyCode == Keys.Tab)
                            {
                                e.SuppressKeyPress = true;
                                txtChallenge.Focus();
                            }

                            break;
                        }
                }
            }
        }

        private void lstChallenges_DoubleClick(object sender, System.EventArgs e)
        {
            mdlMapAPI.MATopic m_Topic;
            m_Topic = default;
            mdlMapAPI.MAGetCurrentMap();
            // The && operator short-circuits, so SelectedItem is read only when something is
            // selected. With MultiExtended selection, SelectedItem is the first selected item, so
            // a double-click adds one topic, not all selected ones.
            if (mdlMapAPI.MAIsEditable() && lstChallenges.SelectedItems.Count > 0 && Operators.CompareString(lstChallenges.SelectedItem.ToString(), "", false) != 0)
            {
                // Unlike p_OKButton_Handler, this branch checks only for a selection, not whether
                // the selection is a topic, and it runs outside the transaction wrapper.
                if (mdlMapAPI.MAHasSelection())
                    m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetSelectedTopic(), lstChallenges.SelectedItem.ToString(), "");
                else
                    m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetCentralTopic(), lstChallenges.SelectedItem.ToString(), "");
                mdlMapAPI.MASetAttr(m_Topic, "Icon", "PreDefined", "Question");
            }
        }

        private void txtChallenge_TextChanged(object sender, System.EventArgs e)
        {
            mdlMapAPI.MAGetCurrentMap();
            // Recomputed on every keystroke; clearing the box makes CompareString return 0, which
            // disables the button.
            OK_Button.Enabled = Conversions.ToBoolean(Operators.AndObject(Operators.CompareString(txtChallenge.Text, "", false), mdlMapAPI.MAIsEditable()));
        }

        private void lstChallenges_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        mform = null;
                        this.Hide();
                        break;
                    }

                default:
                    {
                        e.Handled = false;
                        break;
                    }
            }
        }

        private void lstChallenges_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            mdlMapAPI.MAGetCurrentMap();
            // SelectedIndex is -1 when nothing is selected, so the button is enabled only with a
            // selection on an editable map.
            OK_Button.Enabled = Conversions.ToBoolean(Operators.AndObject(lstChallenges.SelectedIndex > -1, mdlMapAPI.MAIsEditable()));
        }

        private void txtChallengesEdit_TextChanged(object sender, System.EventArgs e)
        {
            // Any change to the edit box, including one made in code, enables Save; btnEdit_Click
            // turns it off again after filling the box.
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Only sets the flag. The tab itself changes in Load or SwitchDialog, so this has to be
        /// called before the form loads for Load to show the right tab.
        /// </summary>
        public void SetpredefinedVisible(bool status)
        {
            predefinedvisible = status;
        }

        /// <summary>
        /// Adds the typed challenge and notes as a subtopic, using the same parent rule as
        /// p_OKButton_Handler, and marks it with the Question icon. Both boxes are then cleared, so
        /// the recomputed Add state is False (CompareString("", "") is 0) until new text is typed.
        /// </summary>
        private void AddTopicToMap()
        {
            mdlMapAPI.MAGetCurrentMap();
            mdlMapAPI.MATopic m_Topic;
            if (Conversions.ToBoolean(Operators.AndObject(mdlMapAPI.MAHasSelection(), mdlMapAPI.MAIsTopic(mdlMapAPI.MAGetSelectedTopic()))))
                m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetSelectedTopic(), txtChallenge.Text, txtNotes.Text);
            else
                m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetCentralTopic(), txtChallenge.Text, txtNotes.Text);
            mdlMapAPI.MASetAttr(m_Topic, "Icon", "PreDefined", "Question");
            txtChallenge.Text = "";
            txtNotes.Text = "";
            OK_Button.Enabled = Conversions.ToBoolean(Operators.AndObject(Operators.CompareString(txtChallenge.Text, "", false), mdlMapAPI.MAIsEditable()));
            txtChallenge.Focus();
        }

        private void btnImport_Click(object sender, System.EventArgs e)
        {
            System.IO.Stream myStream = null;
            fdlgImport.Filter = My.Resources.MmBrainstormAddIn.dlgChallengeFilter;
            fdlgImport.FilterIndex = 1;
            if (fdlgImport.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The stream is opened only to confirm the file can be read and is closed
                    // straight away; ChallengesImport then reads the file by name. Any exception
                    // is shown with its message after the resource prefix.
                    myStream = fdlgImport.OpenFile();
                    if (myStream != null)
                    {
                        myStream.Close();
                        // Only the edit box is refreshed, which enables Save through TextChanged;
                        // the list on the other panel changes only when Save is pressed.
                        mdlChallenges.ChallengesImport(fdlgImport.FileName);
                        // refresh list
                        txtChallengesEdit.Text = mdlChallenges.ChallengesGet();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(My.Resources.MmBrainstormAddIn.ErrorFileRead + ex.Message);
                }
            }
        }

        private void btnExport_Click(object sender, System.EventArgs e)
        {
            fdlgExport.Filter = My.Resources.MmBrainstormAddIn.dlgChallengeFilter;
            fdlgExport.FilterIndex = 1;
            if (fdlgExport.ShowDialog() == DialogResult.OK)
            {
                // The edit box text is stored through ChallengesSet before export, so the file
                // holds the unsaved edits currently on screen, not the last saved list.
                mdlChallenges.ChallengesSet(txtChallengesEdit.Text);
                var fs = fdlgExport;
                string argFileName = fs.FileName;
                // The file name is passed by reference and written back into the dialog
                // afterwards, so any change ChallengesExport makes to it is kept.
                mdlChallenges.ChallengesExport(ref argFileName);
                fs.FileName = argFileName;
            }
        }

        private void btnReset_Click(object sender, System.EventArgs e)
        {
            // After confirmation, the default file under the application subfolder is reimported.
            // If that file is missing, the box reloads whatever ChallengesGet already holds.
            // Nothing is written until Save.
            if (Interaction.MsgBox(My.Resources.MmBrainstormAddIn.dlgConfirm4, MsgBoxStyle.OkCancel, My.Resources.MmBrainstormAddIn.dlgConfirm4Title) == MsgBoxResult.Ok)
            {
                // look for challenges file in subfolder 
                string filename = Path.Combine(My.Resources.MmBrainstormAddIn.fileLocal, My.Resources.MmBrainstormAddIn.fileChallenges);
                filename = mdlMapAPI.MAGetAppPath(filename);
                if (mdlMapAPI.MAFileExists(filename))
                    mdlChallenges.ChallengesImport(filename);
                // refresh list
                txtChallengesEdit.Text = mdlChallenges.ChallengesGet();
            }
        }

        /// <summary>
        /// Leaves the edit panel and discards the text in the box without rebuilding the list or
        /// writing the file.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Text = My.Resources.MmBrainstormAddIn.frmChallengesTitle;
            txtChallengesEdit.Text = "";
            pnlChallenges.Show();
            pnlChallengesEdit.Hide();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Text built by btnEdit_Click ends in CRLF, so the split yields a trailing empty
            // string, which is not added. For example, "a\r\nb\r\n" gives "a\r", "b\r" and "".
            var challenges = Strings.Split(txtChallengesEdit.Text, "\n", -1, CompareMethod.Binary);
            lstChallenges.Items.Clear();
            int n, loopTo = challenges.Length - 1;
            // When the text ends in LF, the last split element is the empty remainder and is
            // skipped. Blank lines in the middle are still added as empty items, which
            // p_OKButton_Handler skips when adding topics.
            if (Operators.CompareString(Strings.Right(txtChallengesEdit.Text, 1), "\n", false) == 0)
                loopTo -= 1;
            for (n = 0; n <= loopTo; n += 1)
            {
                // remove carrage return
                challenges[n] = Strings.Replace(challenges[n], "\r", "", 1, -1, CompareMethod.Binary);
                lstChallenges.Items.Add(Strings.Trim(challenges[n]));
            }

            // The new text is stored and written to the local data path, the file Load checks
            // first, so the edited list is used the next time the form loads.
            mdlChallenges.ChallengesSet(txtChallengesEdit.Text);
            var fName = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileChallenges);
            mdlChallenges.ChallengesExport(ref fName);
            // The buffer is cleared, the normal title restored and the list panel shown again, the
            // same way btnCancel_Click leaves the edit panel.
            txtChallengesEdit.Text = "";
            Text = My.Resources.MmBrainstormAddIn.frmChallengesTitle;
            pnlChallenges.Show();
            pnlChallengesEdit.Hide();
        }
    }
}
