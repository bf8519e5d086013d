using Elnerex.UI.Controls;

namespace Elnerex.CaptureTool.Pages
{
    partial class CaptureResultPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;
        private PictureBox m_resultIconPictureBox;
        private System.Windows.Forms.Label m_resultDescriptionLabel;
        private System.Windows.Forms.Label m_errorCommentLabel;
        private System.Windows.Forms.Button m_queueButton;
        private System.Windows.Forms.Button m_newCaptureButton;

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
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_newCaptureButton = new System.Windows.Forms.Button();
            this.m_resultIconPictureBox = new Elnerex.UI.Controls.PictureBox();
            this.m_resultDescriptionLabel = new System.Windows.Forms.Label();
            this.m_errorCommentLabel = new System.Windows.Forms.Label();
            this.m_queueButton = new System.Windows.Forms.Button();
            this.m_tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_resultIconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.AutoScroll = true;
            this.m_tableLayoutPanel.AutoSize = true;
            this.m_tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_tableLayoutPanel.ColumnCount = 1;
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayoutPanel.Controls.Add(this.m_newCaptureButton, 0, 5);
            this.m_tableLayoutPanel.Controls.Add(this.m_resultIconPictureBox, 0, 1);
            this.m_tableLayoutPanel.Controls.Add(this.m_resultDescriptionLabel, 0, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_errorCommentLabel, 0, 3);
            this.m_tableLayoutPanel.Controls.Add(this.m_queueButton, 0, 6);
            this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tableLayoutPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_tableLayoutPanel.MinimumSize = new System.Drawing.Size(200, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.RowCount = 9;
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 46F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.Size = new System.Drawing.Size(349, 326);
            this.m_tableLayoutPanel.TabIndex = 0;
            // 
            // m_newCaptureButton
            // 
            this.m_newCaptureButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_newCaptureButton.AutoSize = true;
            this.m_newCaptureButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_newCaptureButton.FlatAppearance.BorderSize = 0;
            this.m_newCaptureButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_newCaptureButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_newCaptureButton.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.m_newCaptureButton.Location = new System.Drawing.Point(107, 222);
            this.m_newCaptureButton.Name = "m_newCaptureButton";
            this.m_newCaptureButton.Size = new System.Drawing.Size(135, 35);
            this.m_newCaptureButton.TabIndex = 14;
            this.m_newCaptureButton.Text = "Send More";
            this.m_newCaptureButton.UseVisualStyleBackColor = false;
            this.m_newCaptureButton.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // m_resultIconPictureBox
            // 
            this.m_resultIconPictureBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_resultIconPictureBox.Image = global::Elnerex.CaptureTool.Properties.Resources.Success;
            this.m_resultIconPictureBox.Location = new System.Drawing.Point(142, 40);
            this.m_resultIconPictureBox.Name = "m_resultIconPictureBox";
            this.m_resultIconPictureBox.Size = new System.Drawing.Size(64, 63);
            this.m_resultIconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_resultIconPictureBox.TabIndex = 0;
            this.m_resultIconPictureBox.TabStop = false;
            // 
            // m_resultDescriptionLabel
            // 
            this.m_resultDescriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_resultDescriptionLabel.AutoSize = true;
            this.m_resultDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_resultDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_resultDescriptionLabel.Location = new System.Drawing.Point(139, 121);
            this.m_resultDescriptionLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_resultDescriptionLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.m_resultDescriptionLabel.Name = "m_resultDescriptionLabel";
            this.m_resultDescriptionLabel.Size = new System.Drawing.Size(70, 25);
            this.m_resultDescriptionLabel.TabIndex = 1;
            this.m_resultDescriptionLabel.Text = "label1";
            this.m_resultDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_errorCommentLabel
            // 
            this.m_errorCommentLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_errorCommentLabel.AutoSize = true;
            this.m_errorCommentLabel.Font = new System.Drawing.Font("Source Sans Pro", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_errorCommentLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(44)))), ((int)(((byte)(44)))));
            this.m_errorCommentLabel.Location = new System.Drawing.Point(174, 152);
            this.m_errorCommentLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_errorCommentLabel.MaximumSize = new System.Drawing.Size(300, 0);
            this.m_errorCommentLabel.Name = "m_errorCommentLabel";
            this.m_errorCommentLabel.Size = new System.Drawing.Size(0, 18);
            this.m_errorCommentLabel.TabIndex = 2;
            this.m_errorCommentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_queueButton
            // 
            this.m_queueButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_queueButton.AutoSize = true;
            this.m_queueButton.BackColor = System.Drawing.SystemColors.HighlightText;
            this.m_queueButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_queueButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_queueButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_queueButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_queueButton.Location = new System.Drawing.Point(107, 263);
            this.m_queueButton.Name = "m_queueButton";
            this.m_queueButton.Size = new System.Drawing.Size(135, 35);
            this.m_queueButton.TabIndex = 13;
            this.m_queueButton.Text = "View Queue";
            this.m_queueButton.UseVisualStyleBackColor = false;
            this.m_queueButton.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // CaptureResultPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CaptureResultPage";
            this.Size = new System.Drawing.Size(349, 326);
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_resultIconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
