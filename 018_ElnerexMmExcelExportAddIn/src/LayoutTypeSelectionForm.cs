/*
 * A dialog that lets the user choose an export layout (outline, table or pivot) and toggle the
 * header, task info, floating topics and custom properties options. Each change goes straight into
 * the settings object passed to Initialize, which must run before the form is shown. Initialize
 * loads the controls from the settings and reads a per-user registry flag that says whether the
 * extra options start expanded or collapsed. ExpandDialog shows or hides those options and resizes
 * the form to match. The expanded flag is written back only when Export is clicked.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Elnerex.MmExcelExportAddIn
{
    internal class LayoutTypeSelectionForm : Form
    {
        /// <summary>
        /// Name of the registry value, under the add-in's Settings key, that holds the expanded
        /// flag.
        /// </summary>
        private const string _prefName = "LayoutFormState";

        private ExcelExportAddInExportSettings _settings;
        /// <summary>
        /// Flags for options the caller locks; while the dialog is expanded, a set flag keeps the
        /// matching checkbox disabled.
        /// </summary>
        private LockableOptions _lockedOptions;
        private bool _expanded;
        /// <summary>
        /// Form height captured in Initialize and treated as the fully expanded height;
        /// ExpandDialog compares against it so it does not grow a form that is already full size.
        /// </summary>
        private int _maxHeight;

        public LayoutTypeSelectionForm()
        {
            // InitializeResources runs second because it sets Text on controls that
            // InitializeComponent creates, replacing the designer texts.
            this.InitializeComponent();
            this.InitializeResources();
        }

        public ExcelExportAddInExportSettings ExportSettings
        {
            // Returns _settings, which the control handlers keep updated as the user changes
            // controls.
            get { return _settings; }
        }

        /// <summary>
        /// Height must still be the designed full height when this runs, since _maxHeight is taken
        /// from it; calling this after a collapse would record the collapsed height as the maximum.
        /// </summary>
        public void Initialize(ExcelExportAddInExportSettings settings, LockableOptions lockedOptions)
        {
            // _settings is assigned before any Checked value is set, because each CheckedChanged
            // handler writes through it.
            _settings = settings;
            _lockedOptions = lockedOptions;
            _maxHeight = this.Height;
            _expanded = LayoutTypeSelectionForm.ReadExpandedStateStatusFromRegistry();

            // When a value differs, setting Checked raises CheckedChanged, whose handler writes
            // the same value back into _settings.
            headerCheckBox.Checked = settings.AddHeader;
            floatingTopicsCheckBox.Checked = settings.IncludeFloatingTopics;
            customPropertiesCheckBox.Checked = settings.AddCustomProperties;

            if (_settings.EnableTaskInfoExport)
            {
                taskInfoCheckBox.Visible = true;
                taskInfoCheckBox.Checked = settings.AddTaskInfo;
            }
            else
            {
                taskInfoCheckBox.Visible = false;
                // AddTaskInfo is cleared directly, since setting Checked to false raises no
                // event when the box is already unchecked.
                taskInfoCheckBox.Enabled = false;
                taskInfoCheckBox.Checked = false;
                settings.AddTaskInfo = false;
            }

            // ExpandDialog resizes the form for the stored state; UpdateLayoutControls then checks
            // the radio button that matches LayoutType and loads its help text and preview image.
            this.ExpandDialog();
            this.UpdateLayoutControls();
            this.UpdateLockableControls();
        }

        /// <summary>
        /// A LayoutType that matches none of the three branches leaves the controls as they are.
        /// Setting Checked on an already checked radio button raises no event, so the calls from
        /// the handlers below do not loop.
        /// </summary>
        private void UpdateLayoutControls()
        {
            if (_settings.LayoutType == LayoutType.OutlinedLayout)
            {
                outlineFormattingRadioButton.Checked = true;
                layoutInfoTextBox.Text = MmExcelExportAddIn.OutlineLayoutHelpString;
                previewPictureBox.Image = MmExcelExportAddIn.ExportCSVOutline;
            }
            else if (_settings.LayoutType == LayoutType.TableLayout)
            {
                tableFormattingRadioButton.Checked = true;
                layoutInfoTextBox.Text = MmExcelExportAddIn.TableLayoutHelpString;
                previewPictureBox.Image = MmExcelExportAddIn.ExportCSVTable;
            }
            else if (_settings.LayoutType == LayoutType.PivotLayout)
            {
                pivotFormattingRadioButton.Checked = true;
                layoutInfoTextBox.Text = MmExcelExportAddIn.PivotLayoutHelpString;
                previewPictureBox.Image = MmExcelExportAddIn.ExportCSVPivot;
            }
        }

        /// <summary>
        /// CheckedChanged fires both for the button losing the check and for the one gaining it;
        /// only the gaining one writes LayoutType, so one switch causes one update.
        /// </summary>
        private void outlineFormattingRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (outlineFormattingRadioButton.Checked)
            {
                _settings.LayoutType = LayoutType.OutlinedLayout;
                this.UpdateLayoutControls();
            }
        }

        private void tableFormattingRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (tableFormattingRadioButton.Checked)
            {
                _settings.LayoutType = LayoutType.TableLayout;
                this.UpdateLayoutControls();
            }
        }

        private void pivotFormattingRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (pivotFormattingRadioButton.Checked)
            {
                _settings.LayoutType = LayoutType.PivotLayout;
                this.UpdateLayoutControls();
            }
        }

        private void headerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox handlers copy each box straight into _settings with no further checks.
            _settings.AddHeader = headerCheckBox.Checked;
        }

        private void taskInfoCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _settings.AddTaskInfo = taskInfoCheckBox.Checked;
        }

        private void floatingTopicsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _settings.IncludeFloatingTopics = floatingTopicsCheckBox.Checked;
        }

        private void customPropertiesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _settings.AddCustomProperties = customPropertiesCheckBox.Checked;
        }

        private void ExpandDialog()
        {
            // diff is the change in height: positive when the options are revealed, negative when
            // they are hidden.
            int diff = 0;

            if (_expanded)
            {
                // When the stored state is expanded and Initialize runs at full height, diff is 0
                // and nothing moves. Otherwise the form grows by the gap between the two group
                // boxes.
                diff = (_maxHeight == this.Height) ? 0 : bottomGroupBox.Top - moreOptionsGroupBox.Top;
            }
            else
            {
                // For example, with moreOptionsGroupBox.Top at 200 and bottomGroupBox.Top at 320,
                // diff is -120, so the form and the four buttons move up 120 pixels. This branch
                // is reached from Initialize at full height, or from lessButton, which is visible
                // only when the dialog is expanded.
                diff = moreOptionsGroupBox.Top - bottomGroupBox.Top;
            }
            moreOptionLabel.Visible = _expanded;
            lessButton.Enabled = lessButton.Visible = _expanded;
            headerCheckBox.Visible = _expanded;
            // Task info stays hidden when EnableTaskInfoExport is false, even in expanded mode.
            taskInfoCheckBox.Visible = _settings.EnableTaskInfoExport && _expanded;
            floatingTopicsCheckBox.Visible = _expanded;
            customPropertiesCheckBox.Visible = _expanded;
            bottomGroupBox.Visible = _expanded;
            // Enablement is applied after visibility, so collapsing also disables the lockable
            // boxes.
            this.UpdateLockableControls();

            moreButton.Enabled = moreButton.Visible = !_expanded;

            // MinimumSize rather than Height is shifted by diff, so the user cannot shrink the
            // form below the current layout. The buttons move by the same amount so they stay
            // below the visible content.
            if (diff != 0)
            {
                System.Drawing.Size size = this.MinimumSize;
                size.Height = size.Height + diff;
                this.MinimumSize = size;

                this.Height = size.Height;//Height gets changed to minimum size when assigning minimumsize; reset the height in this case
                moreButton.Top = moreButton.Top + diff;
                lessButton.Top = lessButton.Top + diff;
                exportButton.Top = exportButton.Top + diff;
                cancelButton.Top = cancelButton.Top + diff;
            }

            if (_expanded)
            {
                // Keeps the expanded form's bottom inside the primary screen's working area. For
                // example, with a working area 1040 high and Bottom at 1100, delta is -61 and Top
                // moves up 61.
                int delta = Screen.PrimaryScreen.WorkingArea.Height - 1 - this.Bottom;

                if (delta < 0)
                {
                    this.Top = this.Top + delta;
                }
            }
        }

        private void lessButton_Click(object sender, EventArgs e)
        {
            _expanded = false;
            this.ExpandDialog();
        }

        private void moreButton_Click(object sender, EventArgs e)
        {
            _expanded = true;
            this.ExpandDialog();
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            // The expanded state is saved only here. exportButton has DialogResult OK, so this
            // handler runs and then the dialog closes; Cancel leaves the stored state unchanged.
            WriteExpandedStateStatusToRegistry(_expanded);
        }

        private static string GetRegistryKeyString()
        {
            // Both the read and the write use this path under HKEY_CURRENT_USER, so they always
            // refer to the same key.
            return ExceExportAddInUtilities.GetAddInRegistryKey() + @"\Settings";
        }

        private static bool ReadExpandedStateStatusFromRegistry()
        {
            // Returns false when the key or the value is missing. Otherwise the value is read as
            // an int, and only its lowest bit decides the result.
            bool expanded = false;
            string keyPath = GetRegistryKeyString();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                if (key != null)
                {
                    object prefState = key.GetValue(_prefName);
                    if (prefState != null)
                    {
                        expanded = (((int)prefState & 1) != 0);
                    }
                }
            }
            return expanded;
        }

        private static void WriteExpandedStateStatusToRegistry(bool expanded)
        {
            string keyPath = GetRegistryKeyString();
            // CreateSubKey opens the key, or creates it if it is missing. The stored 1 or 0 maps
            // back through the reader's bit test.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                if (key != null)
                {
                    key.SetValue(_prefName, expanded ? 1 : 0);
                }
            }
        }

        private void UpdateLockableControls()
        {
            // When expanded, a set flag in _lockedOptions disables the matching box; when
            // collapsed, all three boxes are disabled. customPropertiesCheckBox has no lock flag
            // and is not touched here.
            if (_expanded)
            {
                headerCheckBox.Enabled = (_lockedOptions & LockableOptions.Header) == 0;
                taskInfoCheckBox.Enabled = _settings.EnableTaskInfoExport && ((_lockedOptions & LockableOptions.TaskInfo) == 0);
                floatingTopicsCheckBox.Enabled = ((_lockedOptions & LockableOptions.FloatingTopics) == 0);
            }
            else
            {
                taskInfoCheckBox.Enabled = floatingTopicsCheckBox.Enabled = headerCheckBox.Enabled = false;
            }
        }

        //WinForms automated code
        #region Form Creation Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose; base.Dispose then
            // releases the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutTypeSelectionForm));
            this.layoutLabel = new System.Windows.Forms.Label();
            this.moreOptionLabel = new System.Windows.Forms.Label();
            this.exportButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.outlineFormattingRadioButton = new System.Windows.Forms.RadioButton();
            this.tableFormattingRadioButton = new System.Windows.Forms.RadioButton();
            this.pivotFormattingRadioButton = new System.Windows.Forms.RadioButton();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.layoutInfoTextBox = new System.Windows.Forms.TextBox();
            this.headerCheckBox = new System.Windows.Forms.CheckBox();
            this.taskInfoCheckBox = new System.Windows.Forms.CheckBox();
            this.floatingTopicsCheckBox = new System.Windows.Forms.CheckBox();
            this.lessButton = new System.Windows.Forms.Button();
            this.moreButton = new System.Windows.Forms.Button();
            this.moreOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.bottomGroupBox = new System.Windows.Forms.GroupBox();
            this.layoutGroupBox = new System.Windows.Forms.GroupBox();
            this.customPropertiesCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutLabel
            // 
            resources.ApplyResources(this.layoutLabel, "layoutLabel");
            this.layoutLabel.Name = "layoutLabel";
            // 
            // moreOptionLabel
            // 
            resources.ApplyResources(this.moreOptionLabel, "moreOptionLabel");
            this.moreOptionLabel.Name = "moreOptionLabel";
            // 
            // exportButton
            // 
            this.exportButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.exportButton, "exportButton");
            this.exportButton.Name = "exportButton";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // outlineFormattingRadioButton
            // 
            resources.ApplyResources(this.outlineFormattingRadioButton, "outlineFormattingRadioButton");
            this.outlineFormattingRadioButton.Name = "outlineFormattingRadioButton";
            this.outlineFormattingRadioButton.TabStop = true;
            this.outlineFormattingRadioButton.UseVisualStyleBackColor = true;
            this.outlineFormattingRadioButton.CheckedChanged += new System.EventHandler(this.outlineFormattingRadioButton_CheckedChanged);
            // 
            // tableFormattingRadioButton
            // 
            resources.ApplyResources(this.tableFormattingRadioButton, "tableFormattingRadioButton");
            this.tableFormattingRadioButton.Name = "tableFormattingRadioButton";
            this.tableFormattingRadioButton.TabStop = true;
            this.tableFormattingRadioButton.UseVisualStyleBackColor = true;
            this.tableFormattingRadioButton.CheckedChanged += new System.EventHandler(this.tableFormattingRadioButton_CheckedChanged);
            // 
            // pivotFormattingRadioButton
            // 
            resources.ApplyResources(this.pivotFormattingRadioButton, "pivotFormattingRadioButton");
            this.pivotFormattingRadioButton.Name = "pivotFormattingRadioButton";
            this.pivotFormattingRadioButton.TabStop = true;
            this.pivotFormattingRadioButton.UseVisualStyleBackColor = true;
            this.pivotFormattingRadioButton.CheckedChanged += new System.EventHandler(this.pivotFormattingRadioButton_CheckedChanged);
            // 
            // previewPictureBox
            // 
            this.previewPictureBox.Image = MmExcelExportAddIn.ExportCSVOutline;
            resources.ApplyResources(this.previewPictureBox, "previewPictureBox");
            this.previewPictureBox.Name = "previewPictureBox";
            this.previewPictureBox.TabStop = false;
            // 
            // layoutInfoTextBox
            // 
            this.layoutInfoTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.layoutInfoTextBox, "layoutInfoTextBox");
            this.layoutInfoTextBox.Name = "layoutInfoTextBox";
            this.layoutInfoTextBox.ReadOnly = true;
            this.layoutInfoTextBox.TabStop = false;
            // 
            // headerCheckBox
            // 
            resources.ApplyResources(this.headerCheckBox, "headerCheckBox");
            this.headerCheckBox.Name = "headerCheckBox";
            this.headerCheckBox.UseVisualStyleBackColor = true;
            this.headerCheckBox.CheckedChanged += new System.EventHandler(this.headerCheckBox_CheckedChanged);
            // 
            // taskInfoCheckBox
            // 
            resources.ApplyResources(this.taskInfoCheckBox, "taskInfoCheckBox");
            this.taskInfoCheckBox.Name = "taskInfoCheckBox";
            this.taskInfoCheckBox.UseVisualStyleBackColor = true;
            this.taskInfoCheckBox.CheckedChanged += new System.EventHandler(this.taskInfoCheckBox_CheckedChanged);
            // 
            // floatingTopicsCheckBox
            // 
            resources.ApplyResources(this.floatingTopicsCheckBox, "floatingTopicsCheckBox");
            this.floatingTopicsCheckBox.Name = "floatingTopicsCheckBox";
            this.floatingTopicsCheckBox.UseVisualStyleBackColor = true;
            this.floatingTopicsCheckBox.CheckedChanged += new System.EventHandler(this.floatingTopicsCheckBox_CheckedChanged);
            // 
            // lessButton
            // 
            resources.ApplyResources(this.lessButton, "lessButton");
            this.lessButton.Name = "lessButton";
            this.lessButton.UseVisualStyleBackColor = true;
            this.lessButton.Click += new System.EventHandler(this.lessButton_Click);
            // 
            // moreButton
            // 
            resources.ApplyResources(this.moreButton, "moreButton");
            this.moreButton.Name = "moreButton";
            this.moreButton.UseVisualStyleBackColor = true;
            this.moreButton.Click += new System.EventHandler(this.moreButton_Click);
            // 
            // moreOptionsGroupBox
            // 
            resources.ApplyResources(this.moreOptionsGroupBox, "moreOptionsGroupBox");
            this.moreOptionsGroupBox.BackColor = System.Drawing.SystemColors.ControlDark;
            this.moreOptionsGroupBox.Name = "moreOptionsGroupBox";
            this.moreOptionsGroupBox.TabStop = false;
            // 
            // bottomGroupBox
            // 
            resources.ApplyResources(this.bottomGroupBox, "bottomGroupBox");
            this.bottomGroupBox.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomGroupBox.Name = "bottomGroupBox";
            this.bottomGroupBox.TabStop = false;
            // 
            // layoutGroupBox
            // 
            this.layoutGroupBox.BackColor = System.Drawing.SystemColors.ControlDark;
            this.layoutGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.layoutGroupBox, "layoutGroupBox");
            this.layoutGroupBox.Name = "layoutGroupBox";
            this.layoutGroupBox.TabStop = false;
            // 
            // customPropertiesCheckBox
            // 
            resources.ApplyResources(this.customPropertiesCheckBox, "customPropertiesCheckBox");
            this.customPropertiesCheckBox.Name = "customPropertiesCheckBox";
            this.customPropertiesCheckBox.UseVisualStyleBackColor = true;
            this.customPropertiesCheckBox.CheckedChanged += new System.EventHandler(this.customPropertiesCheckBox_CheckedChanged);
            // 
            // LayoutTypeSelectionForm
            // 
            this.AcceptButton = this.exportButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.customPropertiesCheckBox);
            this.Controls.Add(this.layoutLabel);
            this.Controls.Add(this.layoutGroupBox);
            this.Controls.Add(this.moreOptionLabel);
            this.Controls.Add(this.bottomGroupBox);
            this.Controls.Add(this.moreOptionsGroupBox);
            this.Controls.Add(this.lessButton);
            this.Controls.Add(this.floatingTopicsCheckBox);
            this.Controls.Add(this.taskInfoCheckBox);
            this.Controls.Add(this.headerCheckBox);
            this.Controls.Add(this.layoutInfoTextBox);
            this.Controls.Add(this.previewPictureBox);
            this.Controls.Add(this.pivotFormattingRadioButton);
            this.Controls.Add(this.tableFormattingRadioButton);
            this.Controls.Add(this.outlineFormattingRadioButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.moreButton);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayoutTypeSelectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;

            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void InitializeResources()
        {
            // Layout is suspended while the texts are replaced by strings looked up by key in the
            // add-in's resource manager, then resumed without forcing a layout pass.
            this.SuspendLayout();
            this.Text = MmExcelExportAddIn.ResourceManager.GetString("ExportDialogTtile");
            this.cancelButton.Text = MmExcelExportAddIn.ResourceManager.GetString("CancelButtonText");
            this.exportButton.Text = MmExcelExportAddIn.ResourceManager.GetString("ExportButtonText");
            this.moreOptionLabel.Text = MmExcelExportAddIn.ResourceManager.GetString("MoreOptionsLabelText");
            this.layoutLabel.Text = MmExcelExportAddIn.ResourceManager.GetString("LayoutLabelText");
            this.moreButton.Text = MmExcelExportAddIn.ResourceManager.GetString("MoreButtonText");
            this.lessButton.Text = MmExcelExportAddIn.ResourceManager.GetString("LessButtonText");
            this.outlineFormattingRadioButton.Text = MmExcelExportAddIn.ResourceManager.GetString("OutlineFormattingRadioButtonText");
            this.tableFormattingRadioButton.Text = MmExcelExportAddIn.ResourceManager.GetString("TableFormattingRadioButtonText");
            this.pivotFormattingRadioButton.Text = MmExcelExportAddIn.ResourceManager.GetString("PivotFormattingRadioButtonText");
            this.headerCheckBox.Text = MmExcelExportAddIn.ResourceManager.GetString("HeaderCheckBoxText");
            this.taskInfoCheckBox.Text = MmExcelExportAddIn.ResourceManager.GetString("TaskInfoCheckBoxText");
            this.customPropertiesCheckBox.Text = MmExcelExportAddIn.ResourceManager.GetString("CustomPropertiesCheckBoxText");
            this.floatingTopicsCheckBox.Text = MmExcelExportAddIn.ResourceManager.GetString("FloatingTopicsCheckBoxText");

            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label moreOptionLabel;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.RadioButton outlineFormattingRadioButton;
        private System.Windows.Forms.RadioButton tableFormattingRadioButton;
        private System.Windows.Forms.RadioButton pivotFormattingRadioButton;
        private System.Windows.Forms.PictureBox previewPictureBox;
        private System.Windows.Forms.TextBox layoutInfoTextBox;
        private System.Windows.Forms.CheckBox headerCheckBox;
        private System.Windows.Forms.CheckBox taskInfoCheckBox;
        private System.Windows.Forms.CheckBox floatingTopicsCheckBox;
        private System.Windows.Forms.Button lessButton;
        private System.Windows.Forms.Button moreButton;
        private System.Windows.Forms.GroupBox moreOptionsGroupBox;
        private System.Windows.Forms.GroupBox bottomGroupBox;
        private System.Windows.Forms.Label layoutLabel;
        private System.Windows.Forms.GroupBox layoutGroupBox;
        private System.Windows.Forms.CheckBox customPropertiesCheckBox;

        private System.ComponentModel.IContainer components;

        #endregion

    }
}
