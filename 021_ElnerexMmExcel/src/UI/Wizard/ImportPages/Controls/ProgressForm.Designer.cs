using System.ComponentModel;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    partial class ProgressForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_progressBar = new ProgressBar();
            this.m_cancelButton = new Button();
            this.m_layoutPanel = new TableLayoutPanel();
            this.m_layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_progressBar
            // 
            this.m_progressBar.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
                | AnchorStyles.Right);
            this.m_layoutPanel.SetColumnSpan(this.m_progressBar, 2);
            this.m_progressBar.Location = new System.Drawing.Point(8, 8);
            this.m_progressBar.Margin = new Padding(8);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(438, 25);
            this.m_progressBar.TabIndex = 0;
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AutoSize = true;
            this.m_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Location = new System.Drawing.Point(364, 44);
            this.m_cancelButton.Margin = new Padding(8, 3, 8, 3);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Padding = new Padding(13, 3, 13, 3);
            this.m_cancelButton.Size = new System.Drawing.Size(82, 29);
            this.m_cancelButton.TabIndex = 0;
            this.m_cancelButton.Text = "[Cancel]";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButton);
            // 
            // m_layoutPanel
            // 
            this.m_layoutPanel.AutoSize = true;
            this.m_layoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_layoutPanel.ColumnCount = 2;
            this.m_layoutPanel.ColumnStyles.Add(
                new ColumnStyle(SizeType.Percent, 100F));
            this.m_layoutPanel.ColumnStyles.Add(
                new ColumnStyle());
            this.m_layoutPanel.Controls.Add(this.m_progressBar, 0, 0);
            this.m_layoutPanel.Controls.Add(this.m_cancelButton, 1, 1);
            this.m_layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_layoutPanel.Name = "m_layoutPanel";
            this.m_layoutPanel.RowCount = 2;
            this.m_layoutPanel.RowStyles.Add(new RowStyle());
            this.m_layoutPanel.RowStyles.Add(new RowStyle());
            this.m_layoutPanel.Size = new System.Drawing.Size(454, 76);
            this.m_layoutPanel.TabIndex = 0;
            // 
            // ProgressForm
            // 
            this.AcceptButton = this.m_cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new System.Drawing.Size(454, 81);
            this.ControlBox = false;
            this.Controls.Add(this.m_layoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "[]";
            this.m_layoutPanel.ResumeLayout(false);
            this.m_layoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        
        private ProgressBar m_progressBar;
        private Button m_cancelButton;
        private TableLayoutPanel m_layoutPanel;
    }
}
