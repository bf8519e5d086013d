namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    partial class DataColumnControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_deleteButton = new System.Windows.Forms.Button();
            this.m_layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_typeButton = new Elnerex.UI.Controls.MenuButton();
            this.m_typeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.AutoSize = true;
            this.m_deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_deleteButton.ImageIndex = 0;
            this.m_deleteButton.Location = new System.Drawing.Point(175, 32);
            this.m_deleteButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_deleteButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Size = new System.Drawing.Size(22, 22);
            this.m_deleteButton.TabIndex = 2;
            this.m_deleteButton.TabStop = false;
            this.m_deleteButton.UseVisualStyleBackColor = false;
            this.m_deleteButton.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // m_layoutPanel
            // 
            this.m_layoutPanel.AutoSize = true;
            this.m_layoutPanel.ColumnCount = 2;
            this.m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_layoutPanel.Controls.Add(this.m_deleteButton, 1, 1);
            this.m_layoutPanel.Controls.Add(this.m_typeButton, 0, 0);
            this.m_layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_layoutPanel.Name = "m_layoutPanel";
            this.m_layoutPanel.RowCount = 2;
            this.m_layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.m_layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_layoutPanel.Size = new System.Drawing.Size(200, 57);
            this.m_layoutPanel.TabIndex = 0;
            // 
            // m_typeButton
            // 
            this.m_typeButton.AutoSize = true;
            this.m_typeButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_layoutPanel.SetColumnSpan(this.m_typeButton, 2);
            this.m_typeButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.m_typeButton.FlatAppearance.BorderSize = 0;
            this.m_typeButton.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ControlDark;
            this.m_typeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_typeButton.Location = new System.Drawing.Point(3, 3);
            this.m_typeButton.Menu = this.m_typeMenu;
            this.m_typeButton.Name = "m_typeButton";
            this.m_typeButton.ShowMenuArrow = true;
            this.m_typeButton.Size = new System.Drawing.Size(81, 23);
            this.m_typeButton.TabIndex = 3;
            this.m_typeButton.Text = "Data Type";
            this.m_typeButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_typeButton.UseVisualStyleBackColor = true;
            // 
            // m_typeMenu
            // 
            this.m_typeMenu.Name = "m_typeMenu";
            this.m_typeMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_typeMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // DataColumnControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.m_layoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(200, 0);
            this.Name = "DataColumnControl";
            this.Size = new System.Drawing.Size(200, 57);
            this.m_layoutPanel.ResumeLayout(false);
            this.m_layoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button m_deleteButton;
        private System.Windows.Forms.TableLayoutPanel m_layoutPanel;
        private System.Windows.Forms.ContextMenuStrip m_typeMenu;
        private Elnerex.UI.Controls.MenuButton m_typeButton;
    }
}
