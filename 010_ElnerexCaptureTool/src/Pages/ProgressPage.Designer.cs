using Elnerex.UI.Controls;

namespace Elnerex.CaptureTool.Pages
{
    partial class ProgressPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_label;
        private PictureBox m_progressPicture;
        private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel;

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
            this.m_label = new System.Windows.Forms.Label();
            this.m_progressPicture = new Elnerex.UI.Controls.PictureBox();
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressPicture)).BeginInit();
            this.m_tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_label
            // 
            this.m_label.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_label.AutoSize = true;
            this.m_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_label.ForeColor = System.Drawing.Color.FromArgb(55, 55, 55);
            this.m_label.Location = new System.Drawing.Point(174, 212);
            this.m_label.Margin = new System.Windows.Forms.Padding(3, 12, 3, 0);
            this.m_label.Name = "m_label";
            this.m_label.Size = new System.Drawing.Size(197, 25);
            this.m_label.TabIndex = 1;
            this.m_label.Text = "Saving your snap...";
            // 
            // m_progressPicture
            // 
            this.m_progressPicture.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_progressPicture.Image = global::Elnerex.CaptureTool.Properties.Resources.ajax_loader_big;
            this.m_progressPicture.Location = new System.Drawing.Point(229, 107);
            this.m_progressPicture.Margin = new System.Windows.Forms.Padding(0);
            this.m_progressPicture.Name = "m_progressPicture";
            this.m_progressPicture.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            this.m_progressPicture.Size = new System.Drawing.Size(87, 93);
            this.m_progressPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_progressPicture.TabIndex = 0;
            this.m_progressPicture.TabStop = false;
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.ColumnCount = 1;
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanel.Controls.Add(this.m_label, 0, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_progressPicture, 0, 1);
            this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.RowCount = 4;
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.1676F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 69.83241F));
            this.m_tableLayoutPanel.Size = new System.Drawing.Size(545, 488);
            this.m_tableLayoutPanel.TabIndex = 0;
            // 
            // ProgressPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "ProgressPage";
            this.Size = new System.Drawing.Size(545, 488);
            ((System.ComponentModel.ISupportInitialize)(this.m_progressPicture)).EndInit();
            this.m_tableLayoutPanel.ResumeLayout(false);
            this.m_tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
