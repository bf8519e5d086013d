namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    partial class LevelOptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LevelOptionsForm));
            this.m_okButton = new System.Windows.Forms.Button();
            this.m_duplicatesCheckBox = new System.Windows.Forms.CheckBox();
            this.m_skipEmptyCellsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_okButton
            // 
            resources.ApplyResources(this.m_okButton, "m_okButton");
            this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.UseVisualStyleBackColor = true;
            // 
            // m_duplicatesCheckBox
            // 
            resources.ApplyResources(this.m_duplicatesCheckBox, "m_duplicatesCheckBox");
            this.m_duplicatesCheckBox.Name = "m_duplicatesCheckBox";
            this.m_duplicatesCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_skipEmptyCellsCheckBox
            // 
            resources.ApplyResources(this.m_skipEmptyCellsCheckBox, "m_skipEmptyCellsCheckBox");
            this.m_skipEmptyCellsCheckBox.Name = "m_skipEmptyCellsCheckBox";
            this.m_skipEmptyCellsCheckBox.UseVisualStyleBackColor = true;
            // 
            // LevelOptionsForm
            // 
            this.AcceptButton = this.m_okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_skipEmptyCellsCheckBox);
            this.Controls.Add(this.m_duplicatesCheckBox);
            this.Controls.Add(this.m_okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LevelOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_okButton;
        private System.Windows.Forms.CheckBox m_duplicatesCheckBox;
        private System.Windows.Forms.CheckBox m_skipEmptyCellsCheckBox;
    }
}
