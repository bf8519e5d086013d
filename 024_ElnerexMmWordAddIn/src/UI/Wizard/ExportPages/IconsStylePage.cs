/*
 * A wizard page lets the user pick how icons are laid out in an export (table, list, or inline at
 * one of three positions) and how each icon is shown (image, text, or both). UpdateData moves
 * values between the shared Settings object and the radio buttons and combo boxes in either
 * direction. Loading fills the controls while m_updatingData is raised, so UpdateControls stays
 * idle until one final call enables the inline position combo. Saving marks the wizard mode as
 * custom and writes the chosen layout and representation back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    public class IconsStylePage : Elnerex.UI.Controls.Wizard.Page
    {
        public IconsStylePage()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it changes the header font and fills combo
            // boxes that the designer code creates.
            InitializeResources();
        }

        public override String Title
        {
            get { return Resources.PageIconsStyle_Title; }
        }

        /// <summary>
        /// UpdateData reads ExportSettings from this without a null check, so it must be assigned
        /// before the page loads or saves data.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings { get; set; }

        public override void UpdateData(Boolean save)
        {
            base.UpdateData(save);

            // Cache settings used often
            var settings = Settings.ExportSettings;

            if (save)
            {
                // Any save from this page switches the wizard to Custom mode, even if the user
                // left the values unchanged.
                Settings.Mode = ExportWizardMode.Custom;

                if (m_tableIconsBox.Checked)
                {
                    settings.IconsStyleInfo.IconsPosition = IconsLayout.Table;
                }
                else if (m_listIconsBox.Checked)
                {
                    settings.IconsStyleInfo.IconsPosition = IconsLayout.List;
                }
                else
                {
                    // If neither table nor list is checked, the inline button is the choice, and
                    // the exact position comes from the combo's SelectedValue (Item1 of the bound
                    // tuple); choosing the before-topic entry stores IconsLayout.BeforeTopicText.
                    settings.IconsStyleInfo.IconsPosition = (IconsLayout)m_inlinePosCombo.SelectedValue;
                }

                settings.IconsStyleInfo.RepresentationType = (IconsRepresentation)m_displayIconsCombo.SelectedValue;
            }
            else
            {
                // The guard's lambdas set the flag while the controls are filled, so
                // CheckedChanged events raised by these assignments return early from
                // UpdateControls.
                using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);

                    switch (settings.IconsStyleInfo.IconsPosition)
                    {
                        case IconsLayout.Table:
                            m_tableIconsBox.Checked = true;
                            m_listIconsBox.Checked = false;
                            m_inlineIconsBox.Checked = false;
                            break;

                        case IconsLayout.List:
                            m_tableIconsBox.Checked = false;
                            m_listIconsBox.Checked = true;
                            m_inlineIconsBox.Checked = false;
                            break;

                        // All three inline positions share one radio button; the specific position
                        // is restored through the combo.
                        case IconsLayout.BeforeTopicText:
                        case IconsLayout.AfterTopicText:
                        case IconsLayout.UnderTopicText:
                            m_tableIconsBox.Checked = false;
                            m_listIconsBox.Checked = false;
                            m_inlineIconsBox.Checked = true;
                            m_inlinePosCombo.SelectedValue = settings.IconsStyleInfo.IconsPosition;
                            break;

                        // Other layout values leave the radio buttons as they were.
                        default:
                            break;
                    }

                    m_displayIconsCombo.SelectedValue = settings.IconsStyleInfo.RepresentationType;
                }

                // Runs after the guard block, when the flag is false again, so the inline combo's
                // Enabled state matches the loaded radio buttons.
                UpdateControls();
            }
        }

        /// <summary>
        /// Wired to CheckedChanged of all three layout radio buttons.
        /// </summary>
        private void OnIconsLayoutChanged(Object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void InitializeResources()
        {
            // Set appropriate header font
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);

            InitComboboxes();
        }

        /// <summary>
        /// Initializes the inline position and display style combo-boxes.
        /// </summary>
        private void InitComboboxes()
        {
            var resourceManager = new ComponentResourceManager(typeof(IconsStylePage));

            // Set inline icons position and display style comboboxes
            PopulateInlineOptionsComboBox(resourceManager);
            PopulateDisplayStyleComboBox(resourceManager);
        }

        private void PopulateInlineOptionsComboBox(ComponentResourceManager resourceManager)
        {
            var options = new[] 
            {
                new Tuple<IconsLayout, String>(IconsLayout.AfterTopicText, Resources.IconStyle_AfterTopicText),
                new Tuple<IconsLayout, String>(IconsLayout.BeforeTopicText, Resources.IconStyle_BeforeTopicText),
                new Tuple<IconsLayout, String>(IconsLayout.UnderTopicText, Resources.IconStyle_UnderTopicText),
            };

            // Binding a tuple array with DisplayMember Item2 and ValueMember Item1 shows the
            // localized text, while SelectedValue reads and writes the IconsLayout enum.
            m_inlinePosCombo.DataSource = options;
            m_inlinePosCombo.DisplayMember = "Item2";
            m_inlinePosCombo.ValueMember = "Item1";
            // AfterTopicText stays selected until UpdateData loads a saved inline position.
            m_inlinePosCombo.SelectedValue = IconsLayout.AfterTopicText;
            ControlsUtils.FitComboBoxContentWidth(m_inlinePosCombo, ClientSize.Width);
        }

        private void PopulateDisplayStyleComboBox(ComponentResourceManager resourceManager)
        {
            var options = new[] 
            {
                new Tuple<IconsRepresentation, String>(IconsRepresentation.TextAndImage, Resources.IconRepresentation_ImageAndText),
                new Tuple<IconsRepresentation, String>(IconsRepresentation.Image, Resources.IconRepresentation_Image),
                new Tuple<IconsRepresentation, String>(IconsRepresentation.Text, Resources.IconRepresentation_Text),
            };

            m_displayIconsCombo.DataSource = options;
            m_displayIconsCombo.DisplayMember = "Item2";
            m_displayIconsCombo.ValueMember = "Item1";
            // Image and text is the preselected representation until UpdateData loads the saved
            // value.
            m_displayIconsCombo.SelectedValue = IconsRepresentation.TextAndImage;
            ControlsUtils.FitComboBoxContentWidth(m_displayIconsCombo, ClientSize.Width);
        }
        
        /// <summary>
        /// Updates the control states based on the current user decision.
        /// </summary>
        private void UpdateControls()
        {
            // Skipped while UpdateData is filling the controls; it is called once afterwards.
            if (m_updatingData)
                return;

            // The inline position only applies when the inline radio button is checked, so the
            // combo is disabled otherwise.
            m_inlinePosCombo.Enabled = m_inlineIconsBox.Checked;
        }

        protected override void Dispose(Boolean disposing)
        {
            // Designer components are released only on an explicit dispose; the base class is
            // disposed in both cases.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private IContainer components;
        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private RadioButton m_tableIconsBox;
        private Label m_descriptionLabel;
        private RadioButton m_listIconsBox;
        private RadioButton m_inlineIconsBox;
        private System.Windows.Forms.Label label1;
        private Elnerex.UI.Controls.ComboBox m_inlinePosCombo;
        private System.Windows.Forms.Label label3;
        private Elnerex.UI.Controls.ComboBox m_displayIconsCombo;
        /// <summary>
        /// True only while UpdateData loads settings into the controls.
        /// </summary>
        private Boolean m_updatingData;

        /// <summary>
        /// Texts, sizes and positions come from the page's resources; the grid puts the layout
        /// radio buttons in rows 1 to 3 of column 0, the inline combo beside the inline button in
        /// column 1, and the display combo in row 6 spanning both columns.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Elnerex.MmWordAddIn.UI.Wizard.ExportPages.IconsStylePage));
            this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_descriptionLabel = new System.Windows.Forms.Label();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_listIconsBox = new System.Windows.Forms.RadioButton();
            this.m_tableIconsBox = new System.Windows.Forms.RadioButton();
            this.m_inlineIconsBox = new System.Windows.Forms.RadioButton();
            this.m_inlinePosCombo = new Elnerex.UI.Controls.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_displayIconsCombo = new Elnerex.UI.Controls.ComboBox();
            this.m_headerPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            this.m_headerPanel.Controls.Add(this.m_headerLabel);
            this.m_headerPanel.Controls.Add(this.m_descriptionLabel);
            this.m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            this.m_headerLabel.Name = "m_headerLabel";
            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(this.m_descriptionLabel, "m_descriptionLabel");
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_displayIconsCombo, 0, 6);
            this.m_contentPanel.Controls.Add(this.label1, 0, 0);
            this.m_contentPanel.Controls.Add(this.label3, 0, 5);
            this.m_contentPanel.Controls.Add(this.m_listIconsBox, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_tableIconsBox, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_inlineIconsBox, 0, 3);
            this.m_contentPanel.Controls.Add(this.m_inlinePosCombo, 1, 3);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.m_contentPanel.SetColumnSpan(this.label1, 2);
            this.label1.Name = "label1";
            // 
            // m_listIconsBox
            // 
            resources.ApplyResources(this.m_listIconsBox, "m_listIconsBox");
            this.m_listIconsBox.Name = "m_listIconsBox";
            this.m_listIconsBox.TabStop = true;
            this.m_listIconsBox.UseVisualStyleBackColor = true;
            this.m_listIconsBox.CheckedChanged += new System.EventHandler(this.OnIconsLayoutChanged);
            // 
            // m_tableIconsBox
            // 
            resources.ApplyResources(this.m_tableIconsBox, "m_tableIconsBox");
            this.m_tableIconsBox.Name = "m_tableIconsBox";
            this.m_tableIconsBox.TabStop = true;
            this.m_tableIconsBox.UseVisualStyleBackColor = true;
            this.m_tableIconsBox.CheckedChanged += new System.EventHandler(this.OnIconsLayoutChanged);
            // 
            // m_inlineIconsBox
            // 
            resources.ApplyResources(this.m_inlineIconsBox, "m_inlineIconsBox");
            this.m_inlineIconsBox.Name = "m_inlineIconsBox";
            this.m_inlineIconsBox.TabStop = true;
            this.m_inlineIconsBox.UseVisualStyleBackColor = true;
            this.m_inlineIconsBox.CheckedChanged += new System.EventHandler(this.OnIconsLayoutChanged);
            // 
            // m_inlinePosCombo
            // 
            this.m_inlinePosCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_inlinePosCombo, "m_inlinePosCombo");
            this.m_inlinePosCombo.FormattingEnabled = true;
            this.m_inlinePosCombo.Name = "m_inlinePosCombo";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.m_contentPanel.SetColumnSpan(this.label3, 2);
            this.label3.Name = "label3";
            // 
            // m_displayIconsCombo
            // 
            this.m_contentPanel.SetColumnSpan(this.m_displayIconsCombo, 2);
            this.m_displayIconsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_displayIconsCombo.FormattingEnabled = true;
            resources.ApplyResources(this.m_displayIconsCombo, "m_displayIconsCombo");
            this.m_displayIconsCombo.Name = "m_displayIconsCombo";
            // 
            // IconsStylePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "IconsStylePage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
