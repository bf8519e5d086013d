// Written from its caller (mdlUtil.f_InputBox: Populate, ShowDialog, DialogResult, txtResponse): the add-in's
// own input box, answered with OK (Enter) or Cancel (Esc).
using System;
using System.Windows.Forms;

namespace Elnerex.MmAnalyticViewsAddIn
{
    public partial class frmInputBox : Form
    {
        public frmInputBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the prompt, the title and the answer offered; an empty s_btnOK keeps the OK button's own text.
        /// </summary>
        public void Populate(string s_Prompt, string s_Title, string s_DefaultResponse, string s_btnOK)
        {
            this.lblPrompt.Text = s_Prompt;
            this.Text = s_Title;
            this.txtResponse.Text = s_DefaultResponse;
            if (s_btnOK.Length > 0)
            {
                this.btnOK.Text = s_btnOK;
            }
        }
    }
}
