namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    partial class HeaderPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderPage));
            this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_editHeaderLable = new System.Windows.Forms.Label();
            this.m_includeHeaderButton = new System.Windows.Forms.RadioButton();
            this.m_skipHeaderButton = new System.Windows.Forms.RadioButton();
            this.m_exampleLabel = new System.Windows.Forms.Label();
            this.m_examplePicture = new Elnerex.UI.Controls.PictureBox();
            this.m_fontEditorPanel = new System.Windows.Forms.Panel();
            this.m_fontPreviewPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_fontPreviewLabel = new System.Windows.Forms.Label();
            this.m_fontPreview = new Elnerex.UI.Controls.FontPreview();
            this.m_fontEditorControlsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_fontStyleLabel = new System.Windows.Forms.Label();
            this.m_fontStyleComboBox = new Elnerex.UI.Controls.FontStyleComboBox();
            this.m_fontSizeLabel = new System.Windows.Forms.Label();
            this.m_fontSizeComboBox = new Elnerex.UI.Controls.FontSizeComboBox();
            this.m_backgroundColorLabel = new System.Windows.Forms.Label();
            this.m_backgroundColorComboBox = new Elnerex.UI.Controls.ColorListComboBox();
            this.m_headerPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_examplePicture)).BeginInit();
            this.m_fontEditorPanel.SuspendLayout();
            this.m_fontPreviewPanel.SuspendLayout();
            this.m_fontEditorControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            this.m_headerPanel.Controls.Add(this.m_headerLabel);
            this.m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            this.m_headerLabel.Name = "m_headerLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_editHeaderLable, 0, 4);
            this.m_contentPanel.Controls.Add(this.m_includeHeaderButton, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_skipHeaderButton, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_exampleLabel, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_examplePicture, 0, 3);
            this.m_contentPanel.Controls.Add(this.m_fontEditorPanel, 0, 5);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_editHeaderLable
            // 
            resources.ApplyResources(this.m_editHeaderLable, "m_editHeaderLable");
            this.m_editHeaderLable.Name = "m_editHeaderLable";
            // 
            // m_includeHeaderButton
            // 
            resources.ApplyResources(this.m_includeHeaderButton, "m_includeHeaderButton");
            this.m_includeHeaderButton.Name = "m_includeHeaderButton";
            this.m_includeHeaderButton.TabStop = true;
            this.m_includeHeaderButton.UseVisualStyleBackColor = true;
            this.m_includeHeaderButton.CheckedChanged += new System.EventHandler(this.OnIncludeHeaderChanged);
            // 
            // m_skipHeaderButton
            // 
            resources.ApplyResources(this.m_skipHeaderButton, "m_skipHeaderButton");
            this.m_skipHeaderButton.Name = "m_skipHeaderButton";
            this.m_skipHeaderButton.TabStop = true;
            this.m_skipHeaderButton.UseVisualStyleBackColor = true;
            this.m_skipHeaderButton.CheckedChanged += new System.EventHandler(this.OnIncludeHeaderChanged);
            // 
            // m_exampleLabel
            // 
            resources.ApplyResources(this.m_exampleLabel, "m_exampleLabel");
            this.m_exampleLabel.Name = "m_exampleLabel";
            // 
            // m_examplePicture
            // 
            this.m_examplePicture.Image = global::Elnerex.MmExcel.Properties.Resources.HeaderSample;
            this.m_examplePicture.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            resources.ApplyResources(this.m_examplePicture, "m_examplePicture");
            this.m_examplePicture.Name = "m_examplePicture";
            this.m_examplePicture.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            this.m_examplePicture.TabStop = false;
            // 
            // m_fontEditorPanel
            // 
            this.m_fontEditorPanel.Controls.Add(this.m_fontPreviewPanel);
            this.m_fontEditorPanel.Controls.Add(this.m_fontEditorControlsPanel);
            resources.ApplyResources(this.m_fontEditorPanel, "m_fontEditorPanel");
            this.m_fontEditorPanel.Name = "m_fontEditorPanel";
            // 
            // m_fontPreviewPanel
            // 
            this.m_fontPreviewPanel.Controls.Add(this.m_fontPreviewLabel);
            this.m_fontPreviewPanel.Controls.Add(this.m_fontPreview);
            resources.ApplyResources(this.m_fontPreviewPanel, "m_fontPreviewPanel");
            this.m_fontPreviewPanel.Name = "m_fontPreviewPanel";
            // 
            // m_fontPreviewLabel
            // 
            resources.ApplyResources(this.m_fontPreviewLabel, "m_fontPreviewLabel");
            this.m_fontPreviewLabel.Name = "m_fontPreviewLabel";
            // 
            // m_fontPreview
            // 
            resources.ApplyResources(this.m_fontPreview, "m_fontPreview");
            this.m_fontPreview.FontFamilyName = "Microsoft Sans Serif";
            this.m_fontPreview.FontSize = 8.25F;
            this.m_fontPreview.FontStyle = System.Drawing.FontStyle.Regular;
            this.m_fontPreview.Name = "m_fontPreview";
            // 
            // m_fontEditorControlsPanel
            // 
            resources.ApplyResources(this.m_fontEditorControlsPanel, "m_fontEditorControlsPanel");
            this.m_fontEditorControlsPanel.Controls.Add(this.m_fontStyleLabel);
            this.m_fontEditorControlsPanel.Controls.Add(this.m_fontStyleComboBox);
            this.m_fontEditorControlsPanel.Controls.Add(this.m_fontSizeLabel);
            this.m_fontEditorControlsPanel.Controls.Add(this.m_fontSizeComboBox);
            this.m_fontEditorControlsPanel.Controls.Add(this.m_backgroundColorLabel);
            this.m_fontEditorControlsPanel.Controls.Add(this.m_backgroundColorComboBox);
            this.m_fontEditorControlsPanel.Name = "m_fontEditorControlsPanel";
            // 
            // m_fontStyleLabel
            // 
            resources.ApplyResources(this.m_fontStyleLabel, "m_fontStyleLabel");
            this.m_fontStyleLabel.Name = "m_fontStyleLabel";
            // 
            // m_fontStyleComboBox
            // 
            this.m_fontStyleComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_fontStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_fontStyleComboBox.DropDownWidth = 196;
            this.m_fontStyleComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_fontStyleComboBox, "m_fontStyleComboBox");
            this.m_fontStyleComboBox.Name = "m_fontStyleComboBox";
            this.m_fontStyleComboBox.SelectedValue = System.Drawing.FontStyle.Regular;
            this.m_fontStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.OnFontStyleChanged);
            this.m_fontStyleComboBox.SelectedValueChanged += new System.EventHandler(this.OnFontStyleChanged);
            // 
            // m_fontSizeLabel
            // 
            resources.ApplyResources(this.m_fontSizeLabel, "m_fontSizeLabel");
            this.m_fontSizeLabel.Name = "m_fontSizeLabel";
            // 
            // m_fontSizeComboBox
            // 
            this.m_fontSizeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_fontSizeComboBox, "m_fontSizeComboBox");
            this.m_fontSizeComboBox.Name = "m_fontSizeComboBox";
            this.m_fontSizeComboBox.SelectedValue = 0F;
            this.m_fontSizeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnFontSizeChanged);
            this.m_fontSizeComboBox.SelectedValueChanged += new System.EventHandler(this.OnFontSizeChanged);
            this.m_fontSizeComboBox.TextChanged += new System.EventHandler(this.OnFontSizeChanged);
            // 
            // m_backgroundColorLabel
            // 
            resources.ApplyResources(this.m_backgroundColorLabel, "m_backgroundColorLabel");
            this.m_backgroundColorLabel.Name = "m_backgroundColorLabel";
            // 
            // m_backgroundColorComboBox
            // 
            this.m_backgroundColorComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.m_backgroundColorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_backgroundColorComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_backgroundColorComboBox, "m_backgroundColorComboBox");
            this.m_backgroundColorComboBox.Name = "m_backgroundColorComboBox";
            this.m_backgroundColorComboBox.SelectedItem = null;
            this.m_backgroundColorComboBox.SelectedValue = System.Drawing.Color.White;
            this.m_backgroundColorComboBox.SelectedIndexChanged += new System.EventHandler(this.OnBackgroundColorChanged);
            this.m_backgroundColorComboBox.SelectedValueChanged += new System.EventHandler(this.OnBackgroundColorChanged);
            // 
            // HeaderPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "HeaderPage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_examplePicture)).EndInit();
            this.m_fontEditorPanel.ResumeLayout(false);
            this.m_fontEditorPanel.PerformLayout();
            this.m_fontPreviewPanel.ResumeLayout(false);
            this.m_fontPreviewPanel.PerformLayout();
            this.m_fontEditorControlsPanel.ResumeLayout(false);
            this.m_fontEditorControlsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;
        private System.Windows.Forms.RadioButton m_includeHeaderButton;
        private System.Windows.Forms.RadioButton m_skipHeaderButton;
        private System.Windows.Forms.Label m_exampleLabel;
        private Elnerex.UI.Controls.PictureBox m_examplePicture;
        private System.Windows.Forms.Label m_editHeaderLable;
        private System.Windows.Forms.FlowLayoutPanel m_fontEditorControlsPanel;
        private System.Windows.Forms.Label m_fontStyleLabel;
        private System.Windows.Forms.Label m_fontSizeLabel;
        private System.Windows.Forms.Label m_backgroundColorLabel;
        private System.Windows.Forms.Panel m_fontEditorPanel;
        private Elnerex.UI.Controls.ColorListComboBox m_backgroundColorComboBox;
        private Elnerex.UI.Controls.FontStyleComboBox m_fontStyleComboBox;
        private Elnerex.UI.Controls.FontSizeComboBox m_fontSizeComboBox;
        private System.Windows.Forms.FlowLayoutPanel m_fontPreviewPanel;
        private System.Windows.Forms.Label m_fontPreviewLabel;
        private Elnerex.UI.Controls.FontPreview m_fontPreview;
    }
}
