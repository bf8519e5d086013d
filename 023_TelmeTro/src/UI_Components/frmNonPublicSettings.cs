/*
 * A diagnostic settings dialog that copies stored logging and display flags into check boxes when
 * it loads. When OK is clicked it writes them back and saves them. Cancel closes without saving,
 * because only the OK handler writes. Two buttons ask for confirmation and then delete grouping
 * files or cached file type images at once, whether or not the dialog is later confirmed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelmeTro;


namespace TelmeTro.UI_Components
{
    public class frmNonPublicSettings : Form
    {
        private IContainer components = null;
        private CheckBox chkShowSyncActivityPane;
        private CheckBox chkCreateXMLFile;
        private TextBox txtLogFile;
        private Label label1;
        private Button cmdOK;
        private Button cmdCancel;
        private CheckBox chkSaveAtEveryWrite;
        private OpenFileDialog openFileDialog1;
        private Button btnDeleteUserGroupingFiles;
        private CheckBox chkShowUpdateOnBrowserClose;
        private CheckBox chkCreateNestedLog;
        private Button btnDelExtensionImages;
 
        public frmNonPublicSettings()
        {
            InitializeComponent();            
        }

        private void frmNonPublicSettings_Load(object sender, EventArgs e)
        {
            loadSettings();
        }

        /// <summary>
        /// cmdOK has DialogResult OK, so the form closes after this handler returns.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            saveSettings();
        }
        /// <summary>
        /// The directory box shows the path MMUtils.GetPath returns for logging rather than the
        /// stored LogFileDirectory setting.
        /// </summary>
        private void loadSettings()
        {
            chkCreateNestedLog.Checked = global::TelmeTro.Properties.Settings.Default.LogActivityToStandardLog;
            chkShowSyncActivityPane.Checked = global::TelmeTro.Properties.Settings.Default.ShowSyncActivityWindow;
            chkCreateXMLFile.Checked = global::TelmeTro.Properties.Settings.Default.LogActivityToXmlFile;
            chkSaveAtEveryWrite.Checked = global::TelmeTro.Properties.Settings.Default.SaveXmlFileOnEveryUpdate;
            chkShowUpdateOnBrowserClose.Checked = global::TelmeTro.Properties.Settings.Default.ShowUpdateOnBrowserClose;
            txtLogFile.Text = MMUtils.GetPath(MMUtils.SPAIDirectory.Logging, false); 
        }

        /// <summary>
        /// The directory setting is written only when the trimmed text differs from the current
        /// path ignoring case, so a path re-entered in a different case leaves LogFileDirectory as
        /// it was. Save persists all values together.
        /// </summary>
        private void saveSettings()
        {
            string oldDir = MMUtils.GetPath(MMUtils.SPAIDirectory.Logging, false).Trim();
            string newDir = txtLogFile.Text.Trim();
            if (oldDir.ToUpper() != newDir.ToUpper())
            {
                global::TelmeTro.Properties.Settings.Default.LogFileDirectory = newDir;
            }            
            global::TelmeTro.Properties.Settings.Default.ShowSyncActivityWindow = chkShowSyncActivityPane.Checked;
            global::TelmeTro.Properties.Settings.Default.LogActivityToXmlFile = chkCreateXMLFile.Checked;
            global::TelmeTro.Properties.Settings.Default.SaveXmlFileOnEveryUpdate = chkSaveAtEveryWrite.Checked;
            global::TelmeTro.Properties.Settings.Default.ShowUpdateOnBrowserClose = chkShowUpdateOnBrowserClose.Checked;
            global::TelmeTro.Properties.Settings.Default.LogActivityToStandardLog = chkCreateNestedLog.Checked;
            global::TelmeTro.Properties.Settings.Default.Save();

        }

        /// <summary>
        /// Deletion happens immediately on Yes and is not undone by pressing Cancel.
        /// </summary>
        private void btnDeleteUserGroupingFiles_Click(object sender, EventArgs e)
        {
            if (UIMessaging.AskYesNo("Delete all the user Grouping files?") == DialogResult.Yes)
            {
                MMUtils.DeleteGroupingFiles();
            }
        }

        private void btnDelExtensionImages_Click(object sender, EventArgs e)
        {
            if (UIMessaging.AskYesNo("Delete all cached file type images?") == DialogResult.Yes)
            {
                MMUtils.DeleteFileTypeImagesDir();
            }
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmNonPublicSettings));
            this.chkShowSyncActivityPane = new CheckBox();
            this.chkCreateXMLFile = new CheckBox();
            this.txtLogFile = new TextBox();
            this.label1 = new Label();
            this.cmdOK = new Button();
            this.cmdCancel = new Button();
            this.chkSaveAtEveryWrite = new CheckBox();
            this.openFileDialog1 = new OpenFileDialog();
            this.btnDeleteUserGroupingFiles = new Button();
            this.chkShowUpdateOnBrowserClose = new CheckBox();
            this.chkCreateNestedLog = new CheckBox();
            this.btnDelExtensionImages = new Button();
            this.SuspendLayout();
            // 
            // chkShowSyncActivityPane
            // 
            this.chkShowSyncActivityPane.AutoSize = true;
            this.chkShowSyncActivityPane.Location = new Point(12, 12);
            this.chkShowSyncActivityPane.Name = "chkShowSyncActivityPane";
            this.chkShowSyncActivityPane.Size = new Size(147, 17);
            this.chkShowSyncActivityPane.TabIndex = 1;
            this.chkShowSyncActivityPane.Text = "Show Sync Activity Panel";
            this.chkShowSyncActivityPane.UseVisualStyleBackColor = true;
            // 
            // chkCreateXMLFile
            // 
            this.chkCreateXMLFile.AutoSize = true;
            this.chkCreateXMLFile.Location = new Point(199, 12);
            this.chkCreateXMLFile.Name = "chkCreateXMLFile";
            this.chkCreateXMLFile.Size = new Size(177, 17);
            this.chkCreateXMLFile.TabIndex = 2;
            this.chkCreateXMLFile.Text = "Create Nested XML Activity Log";
            this.chkCreateXMLFile.UseVisualStyleBackColor = true;
            // 
            // txtLogFile
            // 
            this.txtLogFile.Location = new Point(84, 64);
            this.txtLogFile.Name = "txtLogFile";
            this.txtLogFile.Size = new Size(237, 20);
            this.txtLogFile.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 68);
            this.label1.Name = "label1";
            this.label1.Size = new Size(73, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Log Directory:";
            // 
            // cmdOK
            // 
            this.cmdOK.DialogResult = DialogResult.OK;
            this.cmdOK.Location = new Point(95, 203);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new Size(75, 23);
            this.cmdOK.TabIndex = 5;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Location = new Point(211, 203);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new Size(75, 23);
            this.cmdCancel.TabIndex = 6;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // chkSaveAtEveryWrite
            // 
            this.chkSaveAtEveryWrite.AutoSize = true;
            this.chkSaveAtEveryWrite.Location = new Point(199, 35);
            this.chkSaveAtEveryWrite.Name = "chkSaveAtEveryWrite";
            this.chkSaveAtEveryWrite.Size = new Size(309, 17);
            this.chkSaveAtEveryWrite.TabIndex = 7;
            this.chkSaveAtEveryWrite.Text = "Save XML file on every write (Avoid using unless necessary)";
            this.chkSaveAtEveryWrite.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // btnDeleteUserGroupingFiles
            // 
            this.btnDeleteUserGroupingFiles.Location = new Point(12, 99);
            this.btnDeleteUserGroupingFiles.Name = "btnDeleteUserGroupingFiles";
            this.btnDeleteUserGroupingFiles.Size = new Size(158, 23);
            this.btnDeleteUserGroupingFiles.TabIndex = 9;
            this.btnDeleteUserGroupingFiles.Text = "Delete User Grouping Files";
            this.btnDeleteUserGroupingFiles.UseVisualStyleBackColor = true;
            this.btnDeleteUserGroupingFiles.Click += new EventHandler(this.btnDeleteUserGroupingFiles_Click);
            // 
            // chkShowUpdateOnBrowserClose
            // 
            this.chkShowUpdateOnBrowserClose.AutoSize = true;
            this.chkShowUpdateOnBrowserClose.Location = new Point(12, 171);
            this.chkShowUpdateOnBrowserClose.Name = "chkShowUpdateOnBrowserClose";
            this.chkShowUpdateOnBrowserClose.Size = new Size(233, 17);
            this.chkShowUpdateOnBrowserClose.TabIndex = 10;
            this.chkShowUpdateOnBrowserClose.Text = "Show 'Update on Browser Close' checkbox.";
            this.chkShowUpdateOnBrowserClose.UseVisualStyleBackColor = true;
            // 
            // chkCreateNestedLog
            // 
            this.chkCreateNestedLog.AutoSize = true;
            this.chkCreateNestedLog.Location = new Point(12, 35);
            this.chkCreateNestedLog.Name = "chkCreateNestedLog";
            this.chkCreateNestedLog.Size = new Size(161, 17);
            this.chkCreateNestedLog.TabIndex = 11;
            this.chkCreateNestedLog.Text = "Create Standard Nested Log";
            this.chkCreateNestedLog.UseVisualStyleBackColor = true;
            // 
            // btnDelExtensionImages
            // 
            this.btnDelExtensionImages.Location = new Point(12, 128);
            this.btnDelExtensionImages.Name = "btnDelExtensionImages";
            this.btnDelExtensionImages.Size = new Size(158, 23);
            this.btnDelExtensionImages.TabIndex = 12;
            this.btnDelExtensionImages.Text = "Delete Extension Images";
            this.btnDelExtensionImages.UseVisualStyleBackColor = true;
            this.btnDelExtensionImages.Click += new EventHandler(this.btnDelExtensionImages_Click);
            // 
            // frmNonPublicSettings
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new Size(531, 235);
            this.Controls.Add(this.btnDelExtensionImages);
            this.Controls.Add(this.chkCreateNestedLog);
            this.Controls.Add(this.chkShowUpdateOnBrowserClose);
            this.Controls.Add(this.btnDeleteUserGroupingFiles);
            this.Controls.Add(this.chkSaveAtEveryWrite);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLogFile);
            this.Controls.Add(this.chkCreateXMLFile);
            this.Controls.Add(this.chkShowSyncActivityPane);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmNonPublicSettings";
            this.Text = "Diagnostic Settings";
            this.Load += new EventHandler(this.frmNonPublicSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
