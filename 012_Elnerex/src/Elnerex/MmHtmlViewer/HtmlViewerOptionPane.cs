/*
 * Supplies the HTML viewer's export-options page, which the host application embeds in its Options
 * dialog. The constructor loads the saved settings into an HtmlViewerOptions instance, registers
 * this borderless form's window handle as a pane, and subscribes to two host events. When the host
 * shows the page it raises InitializeData, which copies the settings into the controls. When the
 * user accepts it raises Submit, which copies the controls back and commits them. The five feature
 * check boxes can be edited only while the custom radio button is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Application = Elnerex.MindManager.Interop.Application;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// Html Viewer options pane.
    /// </summary>
    [CLSCompliant(false)]
    public class HtmlViewerOptionPane : System.Windows.Forms.Form
    {
        private Application _application;
        /// <summary>
        /// Host-side pane object returned by OptionPanes.Add, whose events drive loading and
        /// saving.
        /// </summary>
        private OptionPane _mmOptionPane;
        /// <summary>
        /// Working copy of the settings that both event handlers read and write.
        /// </summary>
        private HtmlViewerOptions _options;

        /// <summary>
        /// Builds the page and adds it to the host's options; the host fills it (InitializeData) and hands it
        /// back (Submit).
        /// </summary>
        public HtmlViewerOptionPane(Application application)
        {
            _application = application;
            InitializeComponent();
            LocalizeControls();

            // Options are read before the pane is registered, so the values already exist when the
            // host first raises InitializeData.
            _options = new HtmlViewerOptions();
            _options.ReadOptions(_application);

            // Reading Handle forces the form's window to be created, and that handle is what the
            // host embeds. The icon path resolves to the sys folder beside the add-in assembly.
            _mmOptionPane = _application.OptionPanes.Add(Handle.ToInt32(), MmHtmlViewer.OptionCaption,
                AddInUtilities.ImagePath("HtmlViewerExport_16x16.png"));
            _mmOptionPane.InitializeData += _mmOptionPane_InitializeData;
            _mmOptionPane.Submit += _mmOptionPane_Submit;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Ties the check boxes' enabled state to the custom radio button. For example, selecting
        /// the default option greys out all five but keeps their checked values, which Submit still
        /// saves.
        /// </summary>
        private void UpdateControls()
        {
            contentInspectorCheckBox.Enabled = customRadioButton.Checked;
            filterFadeCheckBox.Enabled = customRadioButton.Checked;
            subtopicCountCheckBox.Enabled = customRadioButton.Checked;
            topicLinkCheckBox.Enabled = customRadioButton.Checked;
            autoFitContentCheckBox.Enabled = customRadioButton.Checked;
        }

        private void _mmOptionPane_InitializeData(OptionPane pOptionPane)
        {
            defaultRadioButton.Checked = _options.IsUsingDefaultOptions;
            // When both stored flags are true, the default choice wins. When both are false,
            // neither radio button is checked and UpdateControls disables the check boxes.
            customRadioButton.Checked = _options.IsUsingCustomOptions && !_options.IsUsingDefaultOptions;
            contentInspectorCheckBox.Checked = _options.IsShowingContentInspector;
            filterFadeCheckBox.Checked = _options.IsFilterFade;
            subtopicCountCheckBox.Checked = _options.IsShowingSubtopicCount;
            topicLinkCheckBox.Checked = _options.IsTopicLink;
            autoFitContentCheckBox.Checked = _options.IsAutoFitContent;

            // Setting Checked may already have fired the CheckedChanged handlers, but this call
            // also covers the case where no radio state changed.
            UpdateControls();
        }

        private void _mmOptionPane_Submit(OptionPane pOptionPane)
        {
            _options.IsUsingDefaultOptions = defaultRadioButton.Checked;
            _options.IsUsingCustomOptions = customRadioButton.Checked;
            _options.IsShowingContentInspector = contentInspectorCheckBox.Checked;
            _options.IsFilterFade = filterFadeCheckBox.Checked;
            _options.IsShowingSubtopicCount = subtopicCountCheckBox.Checked;
            _options.IsTopicLink = topicLinkCheckBox.Checked;
            _options.IsAutoFitContent = autoFitContentCheckBox.Checked;

            // Values are pushed into _options first so that CommitOptions saves the user's current
            // choices.
            _options.CommitOptions();
        }

        /// <summary>
        /// Switching between the radio buttons raises CheckedChanged on both of them. Recomputing
        /// twice does no harm, because UpdateControls reads only customRadioButton.
        /// </summary>
        private void defaultRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void customRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void LocalizeControls()
        {
            defaultRadioButton.Text = MmHtmlViewer.DefaultRadioButtonText;
            label1.Text = MmHtmlViewer.OptionsLabel;
            customRadioButton.Text = MmHtmlViewer.CustomRadioButtonText;
            contentInspectorCheckBox.Text = MmHtmlViewer.ContentInspectorCheckBoxText;
            filterFadeCheckBox.Text = MmHtmlViewer.FilterFadeCheckBoxText;
            subtopicCountCheckBox.Text = MmHtmlViewer.SubtopicCountCheckBoxText;
            topicLinkCheckBox.Text = MmHtmlViewer.TopicLinkCheckBoxText;
            autoFitContentCheckBox.Text = MmHtmlViewer.AutoFitContentCheckBoxText;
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.defaultRadioButton = new System.Windows.Forms.RadioButton();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.customRadioButton = new System.Windows.Forms.RadioButton();
            this.contentInspectorCheckBox = new System.Windows.Forms.CheckBox();
            this.filterFadeCheckBox = new System.Windows.Forms.CheckBox();
            this.subtopicCountCheckBox = new System.Windows.Forms.CheckBox();
            this.topicLinkCheckBox = new System.Windows.Forms.CheckBox();
            this.autoFitContentCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // defaultRadioButton
            // 
            this.defaultRadioButton.AutoSize = true;
            this.defaultRadioButton.Location = new System.Drawing.Point(26, 32);
            this.defaultRadioButton.Margin = new System.Windows.Forms.Padding(2);
            this.defaultRadioButton.Name = "defaultRadioButton";
            this.defaultRadioButton.Size = new System.Drawing.Size(122, 17);
            this.defaultRadioButton.TabIndex = 1;
            this.defaultRadioButton.TabStop = true;
            this.defaultRadioButton.Text = "Use &default options[]";
            this.defaultRadioButton.UseVisualStyleBackColor = true;
            this.defaultRadioButton.CheckedChanged += new System.EventHandler(this.defaultRadioButton_CheckedChanged);
            // 
            // label_Dividor1
            // 
            this.label_Dividor1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_Dividor1.Location = new System.Drawing.Point(4, 9);
            this.label_Dividor1.Name = "label_Dividor1";
            this.label_Dividor1.Size = new System.Drawing.Size(349, 1);
            this.label_Dividor1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(3, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Export Options[]";
            // 
            // customRadioButton
            // 
            this.customRadioButton.AutoSize = true;
            this.customRadioButton.Location = new System.Drawing.Point(26, 68);
            this.customRadioButton.Margin = new System.Windows.Forms.Padding(2);
            this.customRadioButton.Name = "customRadioButton";
            this.customRadioButton.Size = new System.Drawing.Size(124, 17);
            this.customRadioButton.TabIndex = 2;
            this.customRadioButton.TabStop = true;
            this.customRadioButton.Text = "Use &custom options[]";
            this.customRadioButton.UseVisualStyleBackColor = true;
            this.customRadioButton.CheckedChanged += new System.EventHandler(this.customRadioButton_CheckedChanged);
            // 
            // contentInspectorCheckBox
            // 
            this.contentInspectorCheckBox.Location = new System.Drawing.Point(44, 88);
            this.contentInspectorCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.contentInspectorCheckBox.Name = "contentInspectorCheckBox";
            this.contentInspectorCheckBox.Size = new System.Drawing.Size(309, 40);
            this.contentInspectorCheckBox.TabIndex = 3;
            this.contentInspectorCheckBox.Text = "Dis&play content inspector when topics are selected[]";
            this.contentInspectorCheckBox.UseVisualStyleBackColor = true;
            // 
            // filterFadeCheckBox
            // 
            this.filterFadeCheckBox.Location = new System.Drawing.Point(44, 131);
            this.filterFadeCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.filterFadeCheckBox.Name = "filterFadeCheckBox";
            this.filterFadeCheckBox.Size = new System.Drawing.Size(309, 40);
            this.filterFadeCheckBox.TabIndex = 4;
            this.filterFadeCheckBox.Text = "&Fade non-matching topics when filtering[]";
            this.filterFadeCheckBox.UseVisualStyleBackColor = true;
            // 
            // subtopicCountCheckBox
            // 
            this.subtopicCountCheckBox.Location = new System.Drawing.Point(44, 174);
            this.subtopicCountCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.subtopicCountCheckBox.Name = "subtopicCountCheckBox";
            this.subtopicCountCheckBox.Size = new System.Drawing.Size(309, 40);
            this.subtopicCountCheckBox.TabIndex = 5;
            this.subtopicCountCheckBox.Text = "&Show subtopic count[]";
            this.subtopicCountCheckBox.UseVisualStyleBackColor = true;
            // 
            // topicLinkCheckBox
            // 
            this.topicLinkCheckBox.Location = new System.Drawing.Point(44, 218);
            this.topicLinkCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.topicLinkCheckBox.Name = "topicLinkCheckBox";
            this.topicLinkCheckBox.Size = new System.Drawing.Size(309, 40);
            this.topicLinkCheckBox.TabIndex = 5;
            this.topicLinkCheckBox.Text = "Clic&king topic opens link[]";
            this.topicLinkCheckBox.UseVisualStyleBackColor = true;
            // 
            // autoFitContentCheckBox
            // 
            this.autoFitContentCheckBox.Location = new System.Drawing.Point(44, 262);
            this.autoFitContentCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.autoFitContentCheckBox.Name = "autoFitContentCheckBox";
            this.autoFitContentCheckBox.Size = new System.Drawing.Size(309, 40);
            this.autoFitContentCheckBox.TabIndex = 5;
            this.autoFitContentCheckBox.Text = "A&utomatically fit content[]";
            this.autoFitContentCheckBox.UseVisualStyleBackColor = true;
            // 
            // HtmlViewerOptionPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(357, 410);
            this.Controls.Add(this.defaultRadioButton);
            this.Controls.Add(this.customRadioButton);
            this.Controls.Add(this.autoFitContentCheckBox);
            this.Controls.Add(this.topicLinkCheckBox);
            this.Controls.Add(this.subtopicCountCheckBox);
            this.Controls.Add(this.filterFadeCheckBox);
            this.Controls.Add(this.contentInspectorCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label_Dividor1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "HtmlViewerOptionPane";
            this.ShowInTaskbar = false;
            this.Text = "HtmlViewerOptionPane";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton defaultRadioButton;
        private System.Windows.Forms.Label label_Dividor1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton customRadioButton;
        private System.Windows.Forms.CheckBox contentInspectorCheckBox;
        private System.Windows.Forms.CheckBox filterFadeCheckBox;
        private System.Windows.Forms.CheckBox subtopicCountCheckBox;
        private System.Windows.Forms.CheckBox topicLinkCheckBox;
        private System.Windows.Forms.CheckBox autoFitContentCheckBox;
    }
}
