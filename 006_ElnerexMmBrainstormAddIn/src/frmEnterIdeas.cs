// Written from its callers: MainForm creates it, passes itself with SetMainForm and shows it modeless
// (btnEnterIdeas, the Idea command); SetDisable turns OK_Button off on a read-only map. Each idea is added
// as frmChallenges adds a typed challenge: under the selected topic, else the central topic, with its
// notes, and marked with the idea (bulb) icon.
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Elnerex.MmBrainstormAddIn
{
    public partial class frmEnterIdeas : System.Windows.Forms.Form
    {
        private MainForm mform;

        public frmEnterIdeas()
        {
            FormClosing += frmEnterIdeas_FormClosing;
            InitializeComponent();
            InitializeResources();
        }

        private void InitializeResources()
        {
            Text = My.Resources.MmBrainstormAddIn.frmEnterIdeasTitle;
            lblIdea.Text = My.Resources.MmBrainstormAddIn.lblIdea;
            txtIdea.Text = My.Resources.MmBrainstormAddIn.txtIdea;
            lblNotes.Text = My.Resources.MmBrainstormAddIn.lblNotes;
            OK_Button.Text = My.Resources.MmBrainstormAddIn.OK_Button;
            Cancel_Button.Text = My.Resources.MmBrainstormAddIn.Cancel_Button;
            ttipEnterIdeas.SetToolTip(OK_Button, My.Resources.MmBrainstormAddIn.ttOK_Button);
            ttipEnterIdeas.SetToolTip(Cancel_Button, My.Resources.MmBrainstormAddIn.ttCancel_Button);
        }

        public void SetMainForm(MainForm mf)
        {
            mform = mf;
            mdlMapAPI.MAGetCurrentMap();
            OK_Button.Enabled = Operators.CompareString(txtIdea.Text, "", false) != 0 && mdlMapAPI.MAIsEditable();
        }

        private void frmEnterIdeas_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing only hides the form, so MainForm shows the same instance again.
            e.Cancel = true;
            mform = null;
            Hide();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            var tw = new clsTransactionWrapper("OK_Button_Click");
            tw.Execute(null, p_OKButton_Handler, true, My.Resources.MmBrainstormAddIn.OK_Button);
            tw.Destroy();
            txtIdea.Focus();
        }

        private void p_OKButton_Handler(Elnerex.MindManager.Interop.Document m_Document)
        {
            AddTopicToMap();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            mform = null;
            Hide();
        }

        private void txtIdea_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                mform = null;
                Hide();
            }
        }

        private void txtIdea_TextChanged(object sender, EventArgs e)
        {
            mdlMapAPI.MAGetCurrentMap();
            OK_Button.Enabled = Operators.CompareString(txtIdea.Text, "", false) != 0 && mdlMapAPI.MAIsEditable();
        }

        private void AddTopicToMap()
        {
            mdlMapAPI.MAGetCurrentMap();
            mdlMapAPI.MATopic m_Topic;
            if (mdlMapAPI.MAHasSelection() && mdlMapAPI.MAIsTopic(mdlMapAPI.MAGetSelectedTopic()))
                m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetSelectedTopic(), txtIdea.Text, txtNotes.Text);
            else
                m_Topic = mdlMapAPI.MAAddSubTopic(mdlMapAPI.MAGetCentralTopic(), txtIdea.Text, txtNotes.Text);
            mdlMapAPI.MASetAttr(m_Topic, "Icon", "PreDefined", "Bulb");
            txtIdea.Text = "";
            txtNotes.Text = "";
        }
    }
}
