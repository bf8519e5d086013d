/*
 * A wizard page that lets the user choose export formatting: theme and custom formatting, text
 * wrapping, and horizontal and vertical text alignment. UpdateData moves these values between the
 * checkboxes and radio buttons and Settings.ExportSettings.Formatting. With save false it loads
 * the controls, and with save true it writes them back and sets the wizard mode to Custom.
 * Settings is read without a null check inside UpdateData, so it has to be assigned before that
 * method runs. EndInit loads the alignment button images once the control's initialization
 * finishes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Elnerex.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    public class FormattingPage : Page, ISupportInitialize
    {
        public FormattingPage()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it reads m_headerLabel.Font, and
            // that label only exists once the designer code has created it.
            InitializeResources();
        }

        #region Page

        public override string Title
        {
            get { return Resources.PageFormatting_Title; }
        }

        #endregion

        #region Шаг "FormattingPage"

        internal ExportWizard.SettingsInfo Settings
        {
            get; set;
        }

        internal ExportFormat Format
        {
            // Falls back to Excel when Settings is still null, so Format and IsSupported can be
            // queried before the wizard assigns settings.
            get { return Settings?.Format ?? ExportFormat.Excel; }
        }

        internal bool IsSupported
        {
            // True only when the format supports both fonts and colors; either one missing makes
            // the page unsupported.
            get { return ExportWizardUtils.IsSupportsFonts(Format) && ExportWizardUtils.IsSupportColors(Format); }
        }

        #endregion

        #region ISupportInitialize

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // BeginInit does nothing, so the only work at the end of initialization is assigning
            // the alignment images.
            UpdateControlImages();
        }

        #endregion

        #region ChildPage

        public override void UpdateData(bool save)
        {
            base.UpdateData(save);
            ExportSettings settings = Settings.ExportSettings;
            if (save)
            {
                // Any save from this page switches the wizard to Custom mode, even if the user
                // changed nothing here.
                Settings.Mode = ExportWizardMode.Custom;
                settings.Formatting.ThemeFormatting = m_includeThemeFormatting.Checked;
                settings.Formatting.CustomFormatting = m_includeCustomFormatting.Checked;
                settings.Formatting.WrapText = m_wrapTextBox.Checked;
                // Right is the fallback: if neither Left nor Center is checked, Right is stored,
                // even when no horizontal button is checked at all.
                if (m_horizontalLeftAlignmentButton.Checked)
                {
                    settings.Formatting.HorizontalAlignment = HorizontalTextAlignment.Left;
                }
                else if (m_horizontalCenterAlignmentButton.Checked)
                {
                    settings.Formatting.HorizontalAlignment = HorizontalTextAlignment.Center;
                }
                else
                {
                    settings.Formatting.HorizontalAlignment = HorizontalTextAlignment.Right;
                }

                // Bottom is the fallback in the same way as Right above.
                if (m_verticalTopAlignmentButton.Checked)
                {
                    settings.Formatting.VerticalAlignment = VerticalTextAlignment.Top;
                }
                else if (m_verticalCenterAlignmentButton.Checked)
                {
                    settings.Formatting.VerticalAlignment = VerticalTextAlignment.Center;
                }
                else
                {
                    settings.Formatting.VerticalAlignment = VerticalTextAlignment.Bottom;
                }
            }
            else
            {
                // Loading also makes the wizard's navigation buttons visible, which saving does
                // not do.
                ParentWizard.SetNavigationButtonsVisible(true);
                m_includeThemeFormatting.Checked = settings.Formatting.ThemeFormatting;
                m_includeCustomFormatting.Checked = settings.Formatting.CustomFormatting;
                m_wrapTextBox.Checked = settings.Formatting.WrapText;
                // A value not listed in the cases leaves all three horizontal buttons as they
                // were.
                switch (settings.Formatting.HorizontalAlignment)
                {
                    case HorizontalTextAlignment.Left:
                        m_horizontalLeftAlignmentButton.Checked = true;
                        m_horizontalCenterAlignmentButton.Checked = false;
                        m_horizontalRightAlignmentButton.Checked = false;
                        break;

                    case HorizontalTextAlignment.Center:
                    // Fill has no button of its own, so it shows as Center; a later save then
                    // stores Center, so Fill becomes Center after one load and save.
                    case HorizontalTextAlignment.Fill:
                        m_horizontalLeftAlignmentButton.Checked = false;
                        m_horizontalCenterAlignmentButton.Checked = true;
                        m_horizontalRightAlignmentButton.Checked = false;
                        break;

                    case HorizontalTextAlignment.Right:
                        m_horizontalLeftAlignmentButton.Checked = false;
                        m_horizontalCenterAlignmentButton.Checked = false;
                        m_horizontalRightAlignmentButton.Checked = true;
                        break;
                }

                switch (settings.Formatting.VerticalAlignment)
                {
                    case VerticalTextAlignment.Top:
                        m_verticalTopAlignmentButton.Checked = true;
                        m_verticalCenterAlignmentButton.Checked = false;
                        m_verticalBottomAlignmentButton.Checked = false;
                        break;

                    case VerticalTextAlignment.Center:
                    // Justify is shown as Center, and a later save stores it as Center.
                    case VerticalTextAlignment.Justify:
                        m_verticalTopAlignmentButton.Checked = false;
                        m_verticalCenterAlignmentButton.Checked = true;
                        m_verticalBottomAlignmentButton.Checked = false;
                        break;

                    case VerticalTextAlignment.Bottom:
                        m_verticalTopAlignmentButton.Checked = false;
                        m_verticalCenterAlignmentButton.Checked = false;
                        m_verticalBottomAlignmentButton.Checked = true;
                        break;
                }
            }
        }

        #endregion

        #region Автоматическое

        private void InitializeResources()
        {
            // Keeps the point size set by the designer but swaps the family for the system caption
            // font; the text style label then shares this same Font instance.
            m_headerLabel.Font = new System.Drawing.Font(System.Drawing.SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
            m_textStyleLable.Font = m_headerLabel.Font;
        }

        private void UpdateControlImages()
        {
            // The resume calls undo the suspend calls in reverse order around the image setup, so
            // the six buttons are laid out together rather than after each image change.
            using (new Elnerex.UI.RAIIGuard(() => {
                    SuspendLayout();
                    m_horizontalAlignmentPanel.SuspendLayout();
                    m_verticalAlignmentPanel.SuspendLayout();
                },
                () => {
                    m_verticalAlignmentPanel.ResumeLayout();
                    m_horizontalAlignmentPanel.ResumeLayout();
                    ResumeLayout();
                }))
            {
                // Images are taken by position: 0 to 2 are horizontal left, center and right, and
                // 3 to 5 are vertical top, center and bottom. The list therefore needs at least
                // six entries.
                ImageList images = AssetsManager.GetTextAlignmentsSmallImages();
                ExportWizardUtils.SetupImage(m_horizontalLeftAlignmentButton, images.Images[0]);
                ExportWizardUtils.SetupImage(m_horizontalCenterAlignmentButton, images.Images[1]);
                ExportWizardUtils.SetupImage(m_horizontalRightAlignmentButton, images.Images[2]);
                ExportWizardUtils.SetupImage(m_verticalTopAlignmentButton, images.Images[3]);
                ExportWizardUtils.SetupImage(m_verticalCenterAlignmentButton, images.Images[4]);
                ExportWizardUtils.SetupImage(m_verticalBottomAlignmentButton, images.Images[5]);
            }
        }

        #endregion Автоматическое

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when it exists and the call comes from Dispose,
            // not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormattingPage));
            m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_headerLabel = new System.Windows.Forms.Label();
            m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_includeThemeFormatting = new System.Windows.Forms.CheckBox();
            m_includeCustomFormatting = new System.Windows.Forms.CheckBox();
            m_textStyleLable = new System.Windows.Forms.Label();
            m_wrapTextBox = new System.Windows.Forms.CheckBox();
            m_alignmentsPanel = new System.Windows.Forms.TableLayoutPanel();
            m_horizontalAlignmentLabel = new System.Windows.Forms.Label();
            m_verticalAlignmentLabel = new System.Windows.Forms.Label();
            m_horizontalAlignmentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_horizontalCenterAlignmentButton = new System.Windows.Forms.RadioButton();
            m_horizontalLeftAlignmentButton = new System.Windows.Forms.RadioButton();
            m_horizontalRightAlignmentButton = new System.Windows.Forms.RadioButton();
            m_verticalAlignmentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_verticalCenterAlignmentButton = new System.Windows.Forms.RadioButton();
            m_verticalBottomAlignmentButton = new System.Windows.Forms.RadioButton();
            m_verticalTopAlignmentButton = new System.Windows.Forms.RadioButton();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_alignmentsPanel.SuspendLayout();
            m_horizontalAlignmentPanel.SuspendLayout();
            m_verticalAlignmentPanel.SuspendLayout();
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
            this.m_contentPanel.Controls.Add(this.m_includeThemeFormatting, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_includeCustomFormatting, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_textStyleLable, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_wrapTextBox, 0, 3);
            this.m_contentPanel.Controls.Add(this.m_alignmentsPanel, 0, 4);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_includeThemeFormatting
            // 
            resources.ApplyResources(this.m_includeThemeFormatting, "m_includeThemeFormatting");
            this.m_includeThemeFormatting.Name = "m_includeThemeFormatting";
            this.m_includeThemeFormatting.UseVisualStyleBackColor = true;
            // 
            // m_includeCustomFormatting
            // 
            resources.ApplyResources(this.m_includeCustomFormatting, "m_includeCustomFormatting");
            this.m_includeCustomFormatting.Name = "m_includeCustomFormatting";
            this.m_includeCustomFormatting.UseVisualStyleBackColor = true;
            // 
            // m_textStyleLable
            // 
            resources.ApplyResources(this.m_textStyleLable, "m_textStyleLable");
            this.m_textStyleLable.Name = "m_textStyleLable";
            // 
            // m_wrapTextBox
            // 
            resources.ApplyResources(this.m_wrapTextBox, "m_wrapTextBox");
            this.m_wrapTextBox.Name = "m_wrapTextBox";
            this.m_wrapTextBox.UseVisualStyleBackColor = true;
            // 
            // m_alignmentsPanel
            // 
            resources.ApplyResources(this.m_alignmentsPanel, "m_alignmentsPanel");
            this.m_alignmentsPanel.Controls.Add(this.m_horizontalAlignmentLabel, 0, 0);
            this.m_alignmentsPanel.Controls.Add(this.m_verticalAlignmentLabel, 2, 0);
            this.m_alignmentsPanel.Controls.Add(this.m_horizontalAlignmentPanel, 0, 1);
            this.m_alignmentsPanel.Controls.Add(this.m_verticalAlignmentPanel, 2, 1);
            this.m_alignmentsPanel.Name = "m_alignmentsPanel";
            // 
            // m_horizontalAlignmentLabel
            // 
            resources.ApplyResources(this.m_horizontalAlignmentLabel, "m_horizontalAlignmentLabel");
            this.m_horizontalAlignmentLabel.Name = "m_horizontalAlignmentLabel";
            // 
            // m_verticalAlignmentLabel
            // 
            resources.ApplyResources(this.m_verticalAlignmentLabel, "m_verticalAlignmentLabel");
            this.m_verticalAlignmentLabel.Name = "m_verticalAlignmentLabel";
            // 
            // m_horizontalAlignmentPanel
            // 
            resources.ApplyResources(this.m_horizontalAlignmentPanel, "m_horizontalAlignmentPanel");
            this.m_horizontalAlignmentPanel.Controls.Add(this.m_horizontalCenterAlignmentButton, 0, 1);
            this.m_horizontalAlignmentPanel.Controls.Add(this.m_horizontalLeftAlignmentButton, 0, 0);
            this.m_horizontalAlignmentPanel.Controls.Add(this.m_horizontalRightAlignmentButton, 0, 2);
            this.m_horizontalAlignmentPanel.Name = "m_horizontalAlignmentPanel";
            // 
            // m_horizontalCenterAlignmentButton
            // 
            resources.ApplyResources(this.m_horizontalCenterAlignmentButton, "m_horizontalCenterAlignmentButton");
            this.m_horizontalCenterAlignmentButton.Name = "m_horizontalCenterAlignmentButton";
            this.m_horizontalCenterAlignmentButton.TabStop = true;
            this.m_horizontalCenterAlignmentButton.UseVisualStyleBackColor = true;
            // 
            // m_horizontalLeftAlignmentButton
            // 
            resources.ApplyResources(this.m_horizontalLeftAlignmentButton, "m_horizontalLeftAlignmentButton");
            this.m_horizontalLeftAlignmentButton.Name = "m_horizontalLeftAlignmentButton";
            this.m_horizontalLeftAlignmentButton.TabStop = true;
            this.m_horizontalLeftAlignmentButton.UseVisualStyleBackColor = true;
            // 
            // m_horizontalRightAlignmentButton
            // 
            resources.ApplyResources(this.m_horizontalRightAlignmentButton, "m_horizontalRightAlignmentButton");
            this.m_horizontalRightAlignmentButton.Name = "m_horizontalRightAlignmentButton";
            this.m_horizontalRightAlignmentButton.TabStop = true;
            this.m_horizontalRightAlignmentButton.UseVisualStyleBackColor = true;
            // 
            // m_verticalAlignmentPanel
            // 
            resources.ApplyResources(this.m_verticalAlignmentPanel, "m_verticalAlignmentPanel");
            this.m_verticalAlignmentPanel.Controls.Add(this.m_verticalCenterAlignmentButton, 0, 1);
            this.m_verticalAlignmentPanel.Controls.Add(this.m_verticalBottomAlignmentButton, 0, 2);
            this.m_verticalAlignmentPanel.Controls.Add(this.m_verticalTopAlignmentButton, 0, 0);
            this.m_verticalAlignmentPanel.Name = "m_verticalAlignmentPanel";
            // 
            // m_verticalCenterAlignmentButton
            // 
            resources.ApplyResources(this.m_verticalCenterAlignmentButton, "m_verticalCenterAlignmentButton");
            this.m_verticalCenterAlignmentButton.Name = "m_verticalCenterAlignmentButton";
            this.m_verticalCenterAlignmentButton.TabStop = true;
            this.m_verticalCenterAlignmentButton.UseVisualStyleBackColor = true;
            // 
            // m_verticalBottomAlignmentButton
            // 
            resources.ApplyResources(this.m_verticalBottomAlignmentButton, "m_verticalBottomAlignmentButton");
            this.m_verticalBottomAlignmentButton.Name = "m_verticalBottomAlignmentButton";
            this.m_verticalBottomAlignmentButton.TabStop = true;
            this.m_verticalBottomAlignmentButton.UseVisualStyleBackColor = true;
            // 
            // m_verticalTopAlignmentButton
            // 
            resources.ApplyResources(this.m_verticalTopAlignmentButton, "m_verticalTopAlignmentButton");
            this.m_verticalTopAlignmentButton.Name = "m_verticalTopAlignmentButton";
            this.m_verticalTopAlignmentButton.TabStop = true;
            this.m_verticalTopAlignmentButton.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "FormattingPage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            m_alignmentsPanel.ResumeLayout(false);
            m_alignmentsPanel.PerformLayout();
            m_horizontalAlignmentPanel.ResumeLayout(false);
            m_horizontalAlignmentPanel.PerformLayout();
            m_verticalAlignmentPanel.ResumeLayout(false);
            m_verticalAlignmentPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private CheckBox m_includeThemeFormatting;
        private CheckBox m_includeCustomFormatting;
        private Label m_textStyleLable;
        private CheckBox m_wrapTextBox;
        private TableLayoutPanel m_alignmentsPanel;
        /// <summary>
        /// The horizontal and vertical radio buttons sit in separate panels. WinForms keeps at most
        /// one checked button per parent panel, so the two alignment choices do not clear each
        /// other.
        /// </summary>
        private RadioButton m_horizontalCenterAlignmentButton;
        private RadioButton m_verticalCenterAlignmentButton;
        private Label m_horizontalAlignmentLabel;
        private RadioButton m_verticalBottomAlignmentButton;
        private Label m_verticalAlignmentLabel;
        private RadioButton m_horizontalLeftAlignmentButton;
        private RadioButton m_horizontalRightAlignmentButton;
        private RadioButton m_verticalTopAlignmentButton;
        private TableLayoutPanel m_horizontalAlignmentPanel;
        private TableLayoutPanel m_verticalAlignmentPanel;
    }
}
