namespace MindManagerViewer
{
    partial class IEWarning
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

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.lblWarningMessage = new System.Windows.Forms.Label();
            this.chbDisableWarning = new System.Windows.Forms.CheckBox();
            this.pbInformation = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbInformation)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(250, 75);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblWarningMessage
            // 
            this.lblWarningMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblWarningMessage.Location = new System.Drawing.Point(80, 9);
            this.lblWarningMessage.Name = "lblWarningMessage";
            this.lblWarningMessage.Size = new System.Drawing.Size(483, 44);
            this.lblWarningMessage.TabIndex = 1;
            // 
            // chbDisableWarning
            // 
            this.chbDisableWarning.AutoSize = true;
            this.chbDisableWarning.Location = new System.Drawing.Point(83, 56);
            this.chbDisableWarning.Name = "chbDisableWarning";
            this.chbDisableWarning.Size = new System.Drawing.Size(15, 14);
            this.chbDisableWarning.TabIndex = 0;
            this.chbDisableWarning.UseVisualStyleBackColor = true;
            // 
            // pbInformation
            // 
            this.pbInformation.Location = new System.Drawing.Point(12, 9);
            this.pbInformation.Name = "pbInformation";
            this.pbInformation.Size = new System.Drawing.Size(54, 44);
            this.pbInformation.TabIndex = 3;
            this.pbInformation.TabStop = false;
            // 
            // IEWarning
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 111);
            this.Controls.Add(this.pbInformation);
            this.Controls.Add(this.chbDisableWarning);
            this.Controls.Add(this.lblWarningMessage);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IEWarning";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.pbInformation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblWarningMessage;
        private System.Windows.Forms.CheckBox chbDisableWarning;
        private System.Windows.Forms.PictureBox pbInformation;
    }
}
