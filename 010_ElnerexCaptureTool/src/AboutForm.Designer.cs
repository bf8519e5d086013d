namespace Elnerex.CaptureTool
{
    partial class AboutForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.m_baseTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_descriptionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_aboutLabel = new System.Windows.Forms.Label();
            this.m_descriptionLabel = new System.Windows.Forms.Label();
            this.m_versionLabel = new System.Windows.Forms.Label();
            this.m_copyrightLabel = new System.Windows.Forms.Label();
            this.m_linkLabel = new System.Windows.Forms.LinkLabel();
            this.m_closeButton = new System.Windows.Forms.Button();
            this.m_baseTableLayoutPanel.SuspendLayout();
            this.m_descriptionTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_baseTableLayoutPanel
            // 
            this.m_baseTableLayoutPanel.ColumnCount = 1;
            this.m_baseTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_baseTableLayoutPanel.Controls.Add(this.m_descriptionTableLayoutPanel, 0, 0);
            this.m_baseTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_baseTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_baseTableLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.m_baseTableLayoutPanel.Name = "m_baseTableLayoutPanel";
            this.m_baseTableLayoutPanel.RowCount = 1;
            this.m_baseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_baseTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 316F));
            this.m_baseTableLayoutPanel.Size = new System.Drawing.Size(482, 316);
            this.m_baseTableLayoutPanel.TabIndex = 15;
            // 
            // m_descriptionTableLayoutPanel
            // 
            this.m_descriptionTableLayoutPanel.ColumnCount = 1;
            this.m_descriptionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_descriptionTableLayoutPanel.Controls.Add(this.m_aboutLabel, 0, 1);
            this.m_descriptionTableLayoutPanel.Controls.Add(this.m_descriptionLabel, 0, 2);
            this.m_descriptionTableLayoutPanel.Controls.Add(this.m_versionLabel, 0, 3);
            this.m_descriptionTableLayoutPanel.Controls.Add(this.m_copyrightLabel, 0, 4);
            this.m_descriptionTableLayoutPanel.Controls.Add(this.m_linkLabel, 0, 5);
            this.m_descriptionTableLayoutPanel.Controls.Add(this.m_closeButton, 0, 6);
            this.m_descriptionTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_descriptionTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_descriptionTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_descriptionTableLayoutPanel.Name = "m_descriptionTableLayoutPanel";
            this.m_descriptionTableLayoutPanel.RowCount = 7;
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 48F));
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.m_descriptionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_descriptionTableLayoutPanel.Size = new System.Drawing.Size(482, 316);
            this.m_descriptionTableLayoutPanel.TabIndex = 4;
            // 
            // m_aboutLabel
            // 
            this.m_aboutLabel.AutoSize = true;
            this.m_aboutLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_aboutLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_aboutLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(44)))), ((int)(((byte)(44)))));
            this.m_aboutLabel.Location = new System.Drawing.Point(20, 20);
            this.m_aboutLabel.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
            this.m_aboutLabel.Name = "m_aboutLabel";
            this.m_aboutLabel.Size = new System.Drawing.Size(68, 25);
            this.m_aboutLabel.TabIndex = 1;
            this.m_aboutLabel.Text = "About";
            // 
            // m_descriptionLabel
            // 
            this.m_descriptionLabel.AutoSize = true;
            this.m_descriptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_descriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_descriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_descriptionLabel.Location = new System.Drawing.Point(20, 68);
            this.m_descriptionLabel.Margin = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            this.m_descriptionLabel.Size = new System.Drawing.Size(45, 16);
            this.m_descriptionLabel.TabIndex = 2;
            this.m_descriptionLabel.Text = "label1";
            // 
            // m_versionLabel
            // 
            this.m_versionLabel.AutoSize = true;
            this.m_versionLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_versionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_versionLabel.Location = new System.Drawing.Point(20, 176);
            this.m_versionLabel.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
            this.m_versionLabel.Name = "m_versionLabel";
            this.m_versionLabel.Size = new System.Drawing.Size(41, 15);
            this.m_versionLabel.TabIndex = 3;
            this.m_versionLabel.Text = "label2";
            // 
            // m_copyrightLabel
            // 
            this.m_copyrightLabel.AutoSize = true;
            this.m_copyrightLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_copyrightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_copyrightLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_copyrightLabel.Location = new System.Drawing.Point(20, 194);
            this.m_copyrightLabel.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
            this.m_copyrightLabel.Name = "m_copyrightLabel";
            this.m_copyrightLabel.Size = new System.Drawing.Size(41, 15);
            this.m_copyrightLabel.TabIndex = 4;
            this.m_copyrightLabel.Text = "label3";
            // 
            // m_linkLabel
            // 
            this.m_linkLabel.AutoSize = true;
            this.m_linkLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_linkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_linkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_linkLabel.Location = new System.Drawing.Point(20, 212);
            this.m_linkLabel.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
            this.m_linkLabel.Name = "m_linkLabel";
            this.m_linkLabel.Size = new System.Drawing.Size(64, 15);
            this.m_linkLabel.TabIndex = 5;
            this.m_linkLabel.TabStop = true;
            this.m_linkLabel.Text = "linkLabel1";
            this.m_linkLabel.Click += new System.EventHandler(this.OnLinkLabelClick);
            // 
            // m_closeButton
            // 
            this.m_closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_closeButton.AutoSize = true;
            this.m_closeButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_closeButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(84)))), ((int)(((byte)(147)))));
            this.m_closeButton.FlatAppearance.BorderSize = 0;
            this.m_closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_closeButton.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.m_closeButton.Location = new System.Drawing.Point(332, 266);
            this.m_closeButton.Margin = new System.Windows.Forms.Padding(6, 5, 15, 15);
            this.m_closeButton.Name = "m_closeButton";
            this.m_closeButton.Size = new System.Drawing.Size(135, 35);
            this.m_closeButton.TabIndex = 15;
            this.m_closeButton.Text = "Close";
            this.m_closeButton.UseVisualStyleBackColor = false;
            this.m_closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(251)))));
            this.ClientSize = new System.Drawing.Size(482, 316);
            this.Controls.Add(this.m_baseTableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MindManager Snap";
            this.m_baseTableLayoutPanel.ResumeLayout(false);
            this.m_descriptionTableLayoutPanel.ResumeLayout(false);
            this.m_descriptionTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_baseTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel m_descriptionTableLayoutPanel;
        private System.Windows.Forms.Label m_aboutLabel;
        private System.Windows.Forms.Label m_descriptionLabel;
        private System.Windows.Forms.Label m_versionLabel;
        private System.Windows.Forms.Label m_copyrightLabel;
        private System.Windows.Forms.LinkLabel m_linkLabel;
        private System.Windows.Forms.Button m_closeButton;
    }
}
