using System.ComponentModel;
namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    partial class ImportOptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportOptionsForm));
            this.m_okButton = new System.Windows.Forms.Button();
            this.m_advancedOptionsBox = new System.Windows.Forms.CheckBox();
            this.m_autoSumOnPropertiesBox = new System.Windows.Forms.CheckBox();
            this.m_autoAddNumericalPropertiesBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_okButton
            // 
            resources.ApplyResources(this.m_okButton, "m_okButton");
            this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.UseVisualStyleBackColor = true;
            // 
            // m_advancedOptionsBox
            // 
            resources.ApplyResources(this.m_advancedOptionsBox, "m_advancedOptionsBox");
            this.m_advancedOptionsBox.Name = "m_advancedOptionsBox";
            this.m_advancedOptionsBox.UseVisualStyleBackColor = true;
            // 
            // m_autoSumOnPropertiesBox
            // 
            resources.ApplyResources(this.m_autoSumOnPropertiesBox, "m_autoSumOnPropertiesBox");
            this.m_autoSumOnPropertiesBox.Name = "m_autoSumOnPropertiesBox";
            this.m_autoSumOnPropertiesBox.UseVisualStyleBackColor = true;
            // 
            // m_autoAddNumericalPropertiesBox
            // 
            resources.ApplyResources(this.m_autoAddNumericalPropertiesBox, "m_autoAddNumericalPropertiesBox");
            this.m_autoAddNumericalPropertiesBox.Name = "m_autoAddNumericalPropertiesBox";
            this.m_autoAddNumericalPropertiesBox.UseVisualStyleBackColor = true;
            // 
            // ImportOptionsForm
            // 
            this.AcceptButton = this.m_okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_autoAddNumericalPropertiesBox);
            this.Controls.Add(this.m_autoSumOnPropertiesBox);
            this.Controls.Add(this.m_advancedOptionsBox);
            this.Controls.Add(this.m_okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_okButton;
        private System.Windows.Forms.CheckBox m_advancedOptionsBox;
        private System.Windows.Forms.CheckBox m_autoSumOnPropertiesBox;
        private System.Windows.Forms.CheckBox m_autoAddNumericalPropertiesBox;
    }
}
