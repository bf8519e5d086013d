/*
 * Lets the user edit the branch sets of one branch type: a list of sets on the left and, on the
 * right, the branches of the selected set as multiline text. Each edit is applied to the in-memory
 * model in mdlBranches and is written at once to a temporary file. Save reloads that temporary
 * file and writes it over the main branches file. Cancel either saves after a prompt or reloads
 * the main file, falling back to the defaults under the app path. SetMainForm must bind a main
 * form before OK or Cancel runs, since both report back through its SetBranchSets.
 * OK_Button.Enabled serves as the unsaved-changes flag throughout, and the form only hides, so one
 * instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Elnerex.MmBrainstormAddIn
{
    public partial class frmEditBranches
    {
        /// <summary>
        /// Branch type whose sets are shown; every mdlBranches call in this form passes it.
        /// </summary>
        private string s__CurrentBranchType;
        /// <summary>
        /// Index of the set whose branches are in txtBranches; text edits are written back under
        /// this index, so it must still be the old index when text is flushed.
        /// </summary>
        private int i__CurrentBranchSetIndex;
        /// <summary>
        /// Text last loaded into txtBranches; TextChanged compares against it so that loading a set
        /// does not count as an edit.
        /// </summary>
        private string s__txtBranches = "";
        /// <summary>
        /// Index selected on the main form when the dialog opened; CancelEditing hands it back
        /// unchanged.
        /// </summary>
        private int i__MainFormSelectedIndex = -1;
        /// <summary>
        /// Bound by SetMainForm and set to null again by OK and CancelEditing; FormClosing uses
        /// null to mean nothing is pending.
        /// </summary>
        private MainForm o__MainForm = null;

        public frmEditBranches()
        {
            FormClosing += frmEditBranches_FormClosing;
            KeyDown += frmEditBranches_KeyDown;
            Load += frmEditBranches_Load;
            // InitializeResources must follow InitializeComponent, because the controls it
            // relabels do not exist before then.
            InitializeComponent();
            InitializeResources();
        }

        // * Resources Initialization *
        private void InitializeResources()
        {
            OK_Button.Text = My.Resources.MmBrainstormAddIn.ecOK_Button;
            Cancel_Button.Text = My.Resources.MmBrainstormAddIn.ecCancel_Button;
            lblBranchSet.Text = My.Resources.MmBrainstormAddIn.lblBranchSet;
            lblBranches.Text = My.Resources.MmBrainstormAddIn.lblBranches;
            btnReset.Text = My.Resources.MmBrainstormAddIn.btnReset;
            Text = My.Resources.MmBrainstormAddIn.frmEditBranches;
            ttipEditBranches.SetToolTip(Cancel_Button, My.Resources.MmBrainstormAddIn.ttecCancel_Button);
            ttipEditBranches.SetToolTip(OK_Button, My.Resources.MmBrainstormAddIn.ttecOK_Button);
            ttipEditBranches.SetToolTip(btnReset, My.Resources.MmBrainstormAddIn.ttbtnReset);
            ttipEditBranches.SetToolTip(btnCreateSet, My.Resources.MmBrainstormAddIn.ttbtnCreateSet);
            ttipEditBranches.SetToolTip(btnDeleteSet, My.Resources.MmBrainstormAddIn.ttbtnDeleteSet);
        }

        // -------------------------------- General routines --------------------------------

        public void SetMainForm(ref MainForm o_MainForm, string s_BranchType, int i_SelectedIndex)
        {
            // A bound main form is kept until OK or Cancel clears it, so a second call while one
            // is bound does not replace it.
            if (Information.IsNothing(o__MainForm))
            {
                o__MainForm = o_MainForm;
            }

            s__CurrentBranchType = s_BranchType;
            i__CurrentBranchSetIndex = i_SelectedIndex;
            // The current index moves as the user works, while the main-form index is kept for
            // Cancel.
            i__MainFormSelectedIndex = i_SelectedIndex;
            // SetEditBranches reads the branch text for i__CurrentBranchSetIndex, so the index
            // must be assigned before this call.
            SetEditBranches(s__CurrentBranchType);

            // - highlight the selected branch set
            lstBranchSet.SelectedIndices.Clear();
            if (i__CurrentBranchSetIndex >= 0)
            {
                lstBranchSet.SelectedIndices.Add(i__CurrentBranchSetIndex);
            }

            // Disabled after the list and text are loaded, so the freshly loaded state counts as
            // unchanged.
            OK_Button.Enabled = false;
            p_EnableListSetButtons();
        }

        private void frmEditBranches_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing follows the same path as Cancel and only hides the form so the same instance
            // can be shown again. Clearing the main form reference lets the next SetMainForm call
            // bind a new one.
            e.Cancel = true;
            // With no main form bound, the dialog has already been saved or cancelled, so it is
            // only hidden; otherwise closing goes through CancelEditing and its prompt.
            if (o__MainForm != null)
            {
                CancelEditing();
            }
            else
            {
                Hide();
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // SaveChanges reloads from the temporary file, so only edits already flushed there are
            // committed.
            SaveChanges();
            if (lstBranchSet.SelectedItems.Count > 0)
            {
                o__MainForm.SetBranchSets(s__CurrentBranchType, lstBranchSet.SelectedItems[0].Index);
            }
            else
            {
                // With no set selected, the main form is given index 0.
                o__MainForm.SetBranchSets(s__CurrentBranchType, 0);
            }

            OK_Button.Enabled = false;
            o__MainForm = null;
            Hide();
        }

        // * Cancel_Button Click event procedure *
        private void Cancel_Button_Click(object sender, System.EventArgs e)
        {
            CancelEditing();
        }

        private void CancelEditing()
        {
            // The Yes branch keeps the edits by saving; the No branch replaces the in-memory model
            // with the saved file, or with the defaults if no local file exists. If neither file
            // exists, the model stays as edited.
            if (OK_Button.Enabled) // - changes not saved
            {
                if (Constants.vbYes == Interaction.MsgBox(My.Resources.MmBrainstormAddIn.dlgConfirm1, MsgBoxStyle.YesNo, My.Resources.MmBrainstormAddIn.dlgConfirm1Title))
                {
                    SaveChanges();
                }
                else
                {
                    // - restore Branches definition from 'Branches.xml'
                    string s_BranchFile = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranches);
                    if (mdlMapAPI.MAFileExists(s_BranchFile))
                    {
                        mdlBranches.BranchesLoad(s_BranchFile);
                    }
                    else  // - load defaults
                    {
                        s_BranchFile = System.IO.Path.Combine(My.Resources.MmBrainstormAddIn.fileLocal, My.Resources.MmBrainstormAddIn.fileBranches);
                        s_BranchFile = mdlMapAPI.MAGetAppPath(s_BranchFile);
                        if (mdlMapAPI.MAFileExists(s_BranchFile))
                        {
                            mdlBranches.BranchesLoad(s_BranchFile);
                        }
                    }
                }
            }

            // Always the index from when the dialog opened, even if the user chose to save, so the
            // main form's selection reverts.
            o__MainForm.SetBranchSets(s__CurrentBranchType, i__MainFormSelectedIndex);
            OK_Button.Enabled = false;
            o__MainForm = null;
            Hide();
        }

        // * clicking on Save button & selecting another set is treated as save * 
        private void SaveChanges()
        {
            // The temporary file holds every edit; loading it replaces the in-memory model, and
            // saving under the main name commits it.
            string s_BranchFile = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
            mdlBranches.BranchesLoad(s_BranchFile);
            s_BranchFile = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranches);  // - save as
            mdlBranches.BranchesSave(ref s_BranchFile);
        }

        // * Reset to defaults Click event procedure *
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            if (Constants.vbOK == Interaction.MsgBox(My.Resources.MmBrainstormAddIn.dlgConfirm2, MsgBoxStyle.OkCancel, My.Resources.MmBrainstormAddIn.dlgConfirm2Title))
            {
                // The defaults are written only to the temporary file, so the main file is
                // untouched until Save; if the default file is missing, the list is simply rebuilt
                // from memory.
                string s_BranchFile = System.IO.Path.Combine(My.Resources.MmBrainstormAddIn.fileLocal, My.Resources.MmBrainstormAddIn.fileBranches);
                s_BranchFile = mdlMapAPI.MAGetAppPath(s_BranchFile);
                if (mdlMapAPI.MAFileExists(s_BranchFile))
                {
                    mdlBranches.BranchesLoad(s_BranchFile);
                    s_BranchFile = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
                    mdlBranches.BranchesSave(ref s_BranchFile);
                }

                i__CurrentBranchSetIndex = 0;
                SetEditBranches(s__CurrentBranchType);
                // Marked unsaved so that Cancel prompts before the reset is discarded.
                OK_Button.Enabled = true;
                p_EnableListSetButtons();
            }
        }

        // * Create Set Click event procedure *
        private void btnCreateSet_Click(object sender, System.EventArgs e)
        {
            // - generate the next new name
            int i = lstBranchSet.Items.Count + 1;
            // The name is numbered one past the current count; with 3 sets the new one gets the
            // resource prefix plus " 4".
            string s_NewSetName = My.Resources.MmBrainstormAddIn.newset + " " + i.ToString();

            OK_Button.Enabled = true;

            if (lstBranchSet.Items.Count > 0)
            {
                // The new set goes one past the current index; with the current index 1 of 3 sets,
                // index 2 is passed to BranchSetCreate and then selected.
                i__CurrentBranchSetIndex += 1;
            }
            else
            {
                i__CurrentBranchSetIndex = 0;
            }

            mdlBranches.BranchSetCreate(s__CurrentBranchType, i__CurrentBranchSetIndex, s_NewSetName, "");

            // - save changes to temporary file
            string path = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
            mdlBranches.BranchesSave(ref path);

            SetEditBranches(s__CurrentBranchType);
            // SetEditBranches has already loaded this index's text, so when the selection handler
            // flushes txtBranches it writes back the new set's own text.
            lstBranchSet.Items[i__CurrentBranchSetIndex].Selected = true;

            p_EnableListSetButtons();
        }

        // * Branch set name change on label edit *
        private void lstBranchSet_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            // An empty label is ignored; CompareString treats a null label as empty too.
            if (Operators.CompareString(e.Label, "", false) != 0)
            {
                // Renames the set at the current index, not the edited item's own index, so it
                // relies on the edited item being the selected one.
                mdlBranches.BranchSetUpdate(s__CurrentBranchType, i__CurrentBranchSetIndex, e.Label);
                
                // - save changes to temporary file
                string path = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
                mdlBranches.BranchesSave(ref path);

                OK_Button.Enabled = true;
            }
        }

        // * Delete Set Click event procedure *
        private void btnDeleteSet_Click(object sender, System.EventArgs e)
        {
            // Needs both a selection and at least one stored set. The selected item's index is
            // deleted, and the current index then steps back by one unless it is 0; deleting index
            // 2 leaves index 1 selected.
            if (mdlBranches.BranchSetCount(s__CurrentBranchType) > 0 && lstBranchSet.SelectedItems.Count > 0)
            {
                mdlBranches.BranchSetDelete(s__CurrentBranchType, lstBranchSet.SelectedItems[0].Index);

                // - save changes to temporary file
                string path = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
                mdlBranches.BranchesSave(ref path);

                if (i__CurrentBranchSetIndex > 0)
                {
                    i__CurrentBranchSetIndex -= 1;
                }

                SetEditBranches(s__CurrentBranchType);
                OK_Button.Enabled = true;
                // After the last set is deleted the list is empty, so nothing is selected.
                if ((lstBranchSet.Items.Count > 0) & (lstBranchSet.Items.Count > i__CurrentBranchSetIndex))
                {
                    lstBranchSet.Items[i__CurrentBranchSetIndex].Selected = true;
                }
            }

            p_EnableListSetButtons();
        }

        // * branches List change event procedure *
        private void lstBranchSet_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string txt;  // - temporary String

            if (OK_Button.Enabled)
            {
                // Runs before the index changes, so the pending text goes into the set being left
                // and not into the newly selected one.
                mdlBranches.BranchesUpdate(s__CurrentBranchType, i__CurrentBranchSetIndex, txtBranches.Text);

                // - save changes to temporary file
                string path = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
                mdlBranches.BranchesSave(ref path);
            }

            // A change can leave nothing selected; the index and text are then kept as they were.
            if (lstBranchSet.SelectedItems.Count > 0)
            {
                i__CurrentBranchSetIndex = lstBranchSet.SelectedItems[0].Index;
                txt = mdlBranches.BranchesRead(s__CurrentBranchType, i__CurrentBranchSetIndex);
                // Assigned before the text box so the TextChanged it raises sees equal strings and
                // does not enable Save.
                s__txtBranches = txt;
                txtBranches.Text = txt;
            }

            p_EnableListSetButtons();
        }


        // * Enable/Disable List Set buttons
        private void p_EnableListSetButtons()
        {
            // Delete needs a selected item and a nonzero set count; Create stays available even
            // with an empty list.
            btnDeleteSet.Enabled = lstBranchSet.SelectedItems.Count > 0 & mdlBranches.BranchSetCount(s__CurrentBranchType) > 0;
            btnCreateSet.Enabled = true;
        } // p_EnableListSetButtons

        // * txtBranches Leave event procedure *
        private void txtBranches_Leave(object sender, System.EventArgs e)
        {
            // Flushes the text to the model and the temporary file only when there are unsaved
            // changes.
            if (OK_Button.Enabled)
            {
                mdlBranches.BranchesUpdate(s__CurrentBranchType, i__CurrentBranchSetIndex, txtBranches.Text);

                // - save changes to temporary file
                string path = mdlMapAPI.MAGetLocalDataPath(My.Resources.MmBrainstormAddIn.fileBranchesTemp);
                mdlBranches.BranchesSave(ref path);
            }
        }

        // * txtBranches change event procedure *
        private void txtBranches_TextChanged(object sender, System.EventArgs e)
        {
            // This only ever turns Save on; Save, Cancel and the other handlers turn it off.
            if (!OK_Button.Enabled && Operators.CompareString(txtBranches.Text, s__txtBranches, false) != 0)
            {
                OK_Button.Enabled = true;
            }
        }

        // * SetEditBranches *
        // ----------------------
        // - Shows Maps branches in the list edit form
        public void SetEditBranches(string branchtype)
        {
            int i = 0;

            s__CurrentBranchType = branchtype;
            lstBranchSet.Items.Clear();

            // With no sets this is -1 and the loop adds nothing.
            var loopTo = mdlBranches.BranchSetCount(s__CurrentBranchType) - 1;

            for (i = 0; i <= loopTo; ++i)
            {
                // - populate Branch Set list with the available branch sets
                lstBranchSet.Items.Add(mdlBranches.BranchSetRead(s__CurrentBranchType, i));
            }

            // The index is not changed here, so callers set i__CurrentBranchSetIndex first;
            // clearing the list has already dropped any selection.
            string txt = mdlBranches.BranchesRead(s__CurrentBranchType, i__CurrentBranchSetIndex);
            s__txtBranches = txt;
            txtBranches.Text = txt;
        }        // SetEditBranches



        // * Esc Key down event procedure *
        private void frmEditBranches_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                // Escape takes the same path as Cancel, including the prompt to save.
                CancelEditing();
            }
        }

        // * Load event procedure *
        private void frmEditBranches_Load(object sender, EventArgs e)
        {
            // Centring is done by mdlUtil when the form loads.
            mdlUtil.p_CentreForm(this);
        }
    }
}
