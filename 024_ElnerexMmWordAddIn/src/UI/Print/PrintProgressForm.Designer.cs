using System;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.UI.Print
    {
    partial class PrintProgressForm
        {
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private ProgressBar m_progressBar;
        private Button m_cancelBtn;
        private TableLayoutPanel tableLayoutPanel1;
        private Label m_progressLabel;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_cancelBtn = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_progressLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_progressBar
            // 
            this.m_progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_progressBar.Location = new System.Drawing.Point(3, 38);
            this.m_progressBar.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(413, 20);
            this.m_progressBar.TabIndex = 0;
            // 
            // m_cancelBtn
            // 
            this.m_cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_cancelBtn.Location = new System.Drawing.Point(422, 35);
            this.m_cancelBtn.Name = "m_cancelBtn";
            this.m_cancelBtn.Size = new System.Drawing.Size(98, 26);
            this.m_cancelBtn.TabIndex = 1;
            this.m_cancelBtn.Text = "Cancel";
            this.m_cancelBtn.UseVisualStyleBackColor = true;
            this.m_cancelBtn.Click += new System.EventHandler(this.OnCancel);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.m_progressBar, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_cancelBtn, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_progressLabel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(524, 84);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // m_progressLabel
            // 
            this.m_progressLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_progressLabel.AutoSize = true;
            this.m_progressLabel.Location = new System.Drawing.Point(3, 6);
            this.m_progressLabel.Name = "m_progressLabel";
            this.m_progressLabel.Size = new System.Drawing.Size(96, 17);
            this.m_progressLabel.TabIndex = 2;
            this.m_progressLabel.Text = "Progress step";
            // 
            // PrintProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 84);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintProgressForm";
            this.Text = "Print";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

            }

        #endregion
        }
    }
