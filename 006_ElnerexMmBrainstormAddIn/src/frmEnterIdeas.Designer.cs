// Written from its callers (MainForm: SetMainForm, txtIdea, OK_Button) and the resource entries of the
// idea dialog (frmEnterIdeasTitle, lblIdea, txtIdea, lblNotes, OK_Button, Cancel_Button, ttOK_Button,
// ttCancel_Button); laid out as the custom page of frmChallenges.
namespace Elnerex.MmBrainstormAddIn
{
    public partial class frmEnterIdeas : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label lblIdea;
        internal System.Windows.Forms.TextBox txtIdea;
        internal System.Windows.Forms.Label lblNotes;
        internal System.Windows.Forms.TextBox txtNotes;
        internal System.Windows.Forms.Button OK_Button;
        internal System.Windows.Forms.Button Cancel_Button;
        internal System.Windows.Forms.ToolTip ttipEnterIdeas;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblIdea = new System.Windows.Forms.Label();
            txtIdea = new System.Windows.Forms.TextBox();
            lblNotes = new System.Windows.Forms.Label();
            txtNotes = new System.Windows.Forms.TextBox();
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            ttipEnterIdeas = new System.Windows.Forms.ToolTip(components);
            SuspendLayout();
            lblIdea.AutoSize = true;
            lblIdea.Location = new System.Drawing.Point(9, 12);
            lblIdea.Name = "lblIdea";
            txtIdea.Location = new System.Drawing.Point(9, 32);
            txtIdea.Name = "txtIdea";
            txtIdea.Size = new System.Drawing.Size(456, 20);
            txtIdea.TabIndex = 0;
            txtIdea.KeyDown += txtIdea_KeyDown;
            txtIdea.TextChanged += txtIdea_TextChanged;
            lblNotes.AutoSize = true;
            lblNotes.Location = new System.Drawing.Point(9, 66);
            lblNotes.Name = "lblNotes";
            txtNotes.Location = new System.Drawing.Point(9, 86);
            txtNotes.Multiline = true;
            txtNotes.Name = "txtNotes";
            txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtNotes.Size = new System.Drawing.Size(456, 86);
            txtNotes.TabIndex = 1;
            OK_Button.Location = new System.Drawing.Point(220, 186);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(119, 23);
            OK_Button.TabIndex = 2;
            OK_Button.Click += OK_Button_Click;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(346, 186);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(119, 23);
            Cancel_Button.TabIndex = 3;
            Cancel_Button.Click += Cancel_Button_Click;
            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(476, 220);
            Controls.Add(lblIdea);
            Controls.Add(txtIdea);
            Controls.Add(lblNotes);
            Controls.Add(txtNotes);
            Controls.Add(OK_Button);
            Controls.Add(Cancel_Button);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmEnterIdeas";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
