namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    partial class NoteControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_settingsButton = new System.Windows.Forms.Button();
            this.m_columnComboBox = new Elnerex.UI.Controls.ComboBox();
            this.m_layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_layoutPanel
            // 
            this.m_layoutPanel.AutoSize = true;
            this.m_layoutPanel.ColumnCount = 2;
            this.m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_layoutPanel.Controls.Add(this.m_settingsButton, 1, 0);
            this.m_layoutPanel.Controls.Add(this.m_columnComboBox, 0, 0);
            this.m_layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_layoutPanel.Name = "m_layoutPanel";
            this.m_layoutPanel.RowCount = 1;
            this.m_layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_layoutPanel.Size = new System.Drawing.Size(155, 28);
            this.m_layoutPanel.TabIndex = 0;
            // 
            // m_settingsButton
            // 
            this.m_settingsButton.AutoSize = true;
            this.m_settingsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_settingsButton.Enabled = false;
            this.m_settingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_settingsButton.ImageIndex = 0;
            this.m_settingsButton.Location = new System.Drawing.Point(130, 3);
            this.m_settingsButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_settingsButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_settingsButton.Name = "m_settingsButton";
            this.m_settingsButton.Size = new System.Drawing.Size(22, 22);
            this.m_settingsButton.TabIndex = 1;
            this.m_settingsButton.UseVisualStyleBackColor = false;
            this.m_settingsButton.Visible = false;
            // 
            // m_columnComboBox
            // 
            this.m_columnComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_columnComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_columnComboBox.CueBanner = null;
            this.m_columnComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_columnComboBox.IntegralHeight = false;
            this.m_columnComboBox.Location = new System.Drawing.Point(3, 3);
            this.m_columnComboBox.MaxDropDownItems = 10;
            this.m_columnComboBox.Name = "m_columnComboBox";
            this.m_columnComboBox.Size = new System.Drawing.Size(121, 21);
            this.m_columnComboBox.TabIndex = 0;
            // 
            // NoteControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.m_layoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "NoteControl";
            this.Size = new System.Drawing.Size(155, 28);
            this.m_layoutPanel.ResumeLayout(false);
            this.m_layoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_layoutPanel;
        private Elnerex.UI.Controls.ComboBox m_columnComboBox;
        private System.Windows.Forms.Button m_settingsButton;
    }
}
