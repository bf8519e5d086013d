/*
 * Wizard page for choosing how topic information is laid out in the export: table, list or
 * paragraph, one radio button each. UpdateData(false) checks the button matching
 * Settings.ExportSettings.TopicLayout. UpdateData(true) writes the checked button's layout back
 * and marks the wizard mode as Custom.
 */
namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    using System.Drawing;
    using Core;
    using Data;
    using Font = System.Drawing.Font;
    using Elnerex.UI.Controls.Wizard;

    public partial class TopicLayoutPage : Page
    {
        /// <summary>
        /// Set only while UpdateData(false) copies settings into the controls.
        /// </summary>
        private bool m_updatingData;

        public TopicLayoutPage()
        {
            InitializeComponent();
            InitializeResources();
        }

        public override string Title => Properties.Resources.PageTopicLayout_Title;

        internal ExportWizard.SettingsInfo Settings { get; set; }

        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            var exportSettings = Settings.ExportSettings;
            if (save)
            {
                // Saving from this page counts as customizing the export.
                Settings.Mode = ExportWizardMode.Custom;

                if (m_tableLayoutBox.Checked)
                {
                    exportSettings.TopicLayout = TopicInfoLayout.Table;
                }
                else if (m_listLayoutBox.Checked)
                {
                    exportSettings.TopicLayout = TopicInfoLayout.List;
                }
                else
                {
                    // Fallback when neither Table nor List is checked, which includes the
                    // Paragraph button.
                    exportSettings.TopicLayout = TopicInfoLayout.Paragraph;
                }
            }
            else
            {
                // The guard sets m_updatingData for the block and resets it when disposed.
                using (var guard = new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);

                    switch (exportSettings.TopicLayout)
                    {
                        // An unknown layout value leaves all three buttons unchanged.
                        case TopicInfoLayout.Table:
                            m_tableLayoutBox.Checked = true;
                            m_listLayoutBox.Checked = false;
                            m_paragraphLayoutBox.Checked = false;
                            break;
                        case TopicInfoLayout.List:
                            m_tableLayoutBox.Checked = false;
                            m_listLayoutBox.Checked = true;
                            m_paragraphLayoutBox.Checked = false;
                            break;
                        case TopicInfoLayout.Paragraph:
                            m_tableLayoutBox.Checked = false;
                            m_listLayoutBox.Checked = false;
                            m_paragraphLayoutBox.Checked = true;
                            break;
                    }
                }
            }
        }

        private void InitializeResources()
        {
            // Keeps the designer font size but uses the system caption font family for the header.
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }
    }
}
