/*
 * Shows a small dialog after an export that names the exported file and lets the user open it,
 * show it in Explorer, or close. The constructor runs InitializeComponent before it touches any
 * control, then replaces the designer placeholder texts with localized strings and sets the window
 * size limits. Each action button starts an external process with the stored path and then closes
 * the dialog, while the close button only carries a Cancel dialog result.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// Dialog that displays once a file is successfully exported using the export web link feature
    /// Offers the user the option to open the exported file, open the file's directory, or close
    /// </summary>
    public class ExportCompleteForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Full path of the exported file, set once in the constructor and read by both action
        /// handlers.
        /// </summary>
        private string _exportPath;

        public ExportCompleteForm(string exportPath, bool isOpenEnabled)
        {
            _exportPath = exportPath;

            InitializeComponent();

            //
            // Localize Strings
            //

            _openButton.Text = MmHtmlViewer.OpenButton;
            _openFolderButton.Text = MmHtmlViewer.OpenFolderButton;
            _closeButton.Text = MmHtmlViewer.CloseButton;
            // The open button is shown only when isOpenEnabled is true.
            _openButton.Visible = isOpenEnabled;
            _statusLabel.Text = MmHtmlViewer.ExportCompleted;
            Text = MmHtmlViewer.MessageBoxTitle;

            //
            // Configure main form elements, set filename label
            //

            _filenameLabel.Text = System.IO.Path.GetFileName(_exportPath);

            // Minimum and maximum heights are equal, so the user can only widen the dialog, up to
            // three times its designed width (e.g. 350 pixels may stretch to 1050).
            MinimumSize = this.Size;
            MaximumSize = new System.Drawing.Size(this.Size.Width * 3, this.Size.Height);
        }

        private void _openFolderButton_Click(object sender, System.EventArgs e)
        {
            // The /select switch opens the containing folder with the file highlighted, and the
            // quotes keep a path with spaces as one argument.
            Process.Start("explorer.exe", "/select,\"" + _exportPath + "\"");
            Close();
        }

        private void _openButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                Process.Start(_exportPath);
            }
            catch (Win32Exception)
            {
                // Starting a file that has no associated program raises Win32Exception, so the
                // Windows Open With dialog is shown for the file instead.
                Process.Start("rundll32.exe", "shell32.dll,OpenAs_RunDLL " + _exportPath);
            }
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this._statusLabel = new System.Windows.Forms.Label();
            this._filenameLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._closeButton = new System.Windows.Forms.Button();
            this._openButton = new System.Windows.Forms.Button();
            this._openFolderButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoSize = true;
            this._statusLabel.Location = new System.Drawing.Point(12, 14);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(35, 13);
            this._statusLabel.TabIndex = 0;
            this._statusLabel.Text = "label1";
            // 
            // _filenameLabel
            // 
            this._filenameLabel.AutoSize = true;
            this._filenameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._filenameLabel.Location = new System.Drawing.Point(12, 34);
            this._filenameLabel.Name = "_filenameLabel";
            this._filenameLabel.Size = new System.Drawing.Size(41, 13);
            this._filenameLabel.TabIndex = 1;
            this._filenameLabel.Text = "label2";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this._closeButton);
            this.flowLayoutPanel1.Controls.Add(this._openButton);
            this.flowLayoutPanel1.Controls.Add(this._openFolderButton);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(15, 57);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(319, 25);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // _closeButton
            // 
            this._closeButton.AutoSize = true;
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Location = new System.Drawing.Point(241, 0);
            this._closeButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Size = new System.Drawing.Size(75, 23);
            this._closeButton.TabIndex = 0;
            this._closeButton.Text = "Close";
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // _openButton
            // 
            this._openButton.AutoSize = true;
            this._openButton.Location = new System.Drawing.Point(160, 0);
            this._openButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._openButton.Name = "_openButton";
            this._openButton.Size = new System.Drawing.Size(75, 23);
            this._openButton.TabIndex = 1;
            this._openButton.Text = "Open";
            this._openButton.UseVisualStyleBackColor = true;
            this._openButton.Click += new System.EventHandler(this._openButton_Click);
            // 
            // _openFolderButton
            // 
            this._openFolderButton.AutoSize = true;
            this._openFolderButton.Location = new System.Drawing.Point(49, 0);
            this._openFolderButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._openFolderButton.Name = "_openFolderButton";
            this._openFolderButton.Size = new System.Drawing.Size(105, 23);
            this._openFolderButton.TabIndex = 2;
            this._openFolderButton.Text = "Open Folder";
            this._openFolderButton.UseVisualStyleBackColor = true;
            this._openFolderButton.Click += new System.EventHandler(this._openFolderButton_Click);
            // 
            // ExportCompleteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(343, 91);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._filenameLabel);
            this.Controls.Add(this._statusLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportCompleteForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ExportComplete";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _statusLabel;
        private System.Windows.Forms.Label _filenameLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Button _openButton;
        private System.Windows.Forms.Button _openFolderButton;
    }
}
