/*
 * A wizard page with two check boxes for optional export content, a map preview image and a table
 * of contents, whose state it copies to and from the shared export settings. The wizard calls
 * UpdateData with save false to load the boxes from Settings.ExportSettings.AdditionalContent, and
 * with save true to write them back and switch the wizard mode to Custom. Settings must be
 * assigned before either call. The box images are applied in EndInit, once designer initialization
 * has finished.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elnerex.MmWordAddIn.Commands;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    /// <summary>
    /// Provides the logic to specify additional content for the exported document (part of the "Choose what you want to
    /// export" Word Export Wizard page).
    /// </summary>
    public class AdditionalContentPage : Elnerex.UI.Controls.Wizard.Page, ISupportInitialize
    {
        /// <summary>
        /// True only during the load branch of UpdateData, where the guard sets it and then clears
        /// it.
        /// </summary>
        private bool m_updatingData;
        private IContainer components;
        private FlowLayoutPanel m_headerPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private TableLayoutPanel m_mapElementsPanel;
        private CheckBox m_mapImageBox;
        private CheckBox m_tocBox;
        private System.Windows.Forms.Label m_descriptionLabel;

        #region Construction

        /// <summary>
        /// Constructs a new instance of <see cref="AdditionalContentPage"/>.
        /// </summary>
        public AdditionalContentPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it reads the font size the designer gave
            // m_headerLabel.
            InitializeResources();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title of the page.
        /// </summary>
        public override string Title
        {
            get { return Resources.PageAdditionalContent_Title; }
        }

        /// <summary>
        /// Both branches of UpdateData read this, so it must be set before the page is updated.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings { get; set; }

        #endregion

        #region ISupportInitialize

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            UpdateControlImages();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the data between the model and the UI.
        /// </summary>
        /// <param name="save"><c>True</c> if data should be written to the model, <c>false</c> otherwise.</param>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            var exportSettings = Settings.ExportSettings;

            if (save)
            {
                // Saving from this page always sets the mode to Custom, whatever mode was in
                // effect before.
                Settings.Mode = ExportWizardMode.Custom;
                exportSettings.AdditionalContent.MapPreviewImage = m_mapImageBox.Checked;
                exportSettings.AdditionalContent.TableOfContent = m_tocBox.Checked;
                // Returning here keeps the save path from reloading the boxes.
                return;
            }

            // The guard clears m_updatingData when disposed, even if setting a box throws.
            using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
            {
                ParentWizard.SetNavigationButtonsVisible(true);
                m_mapImageBox.Checked = exportSettings.AdditionalContent.MapPreviewImage;
                m_tocBox.Checked = exportSettings.AdditionalContent.TableOfContent;
            }
        }

        private void InitializeResources()
        {
            // Keeps the designer's size but replaces the font family with the system caption font.
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }

        private void UpdateControlImages()
        {
            // Layout is suspended on the page and the inner panel while both images are set, then
            // resumed in reverse order.
            using (new RAIIGuard(() =>
            {
                SuspendLayout();
                m_mapElementsPanel.SuspendLayout();
            }, () =>
            {
                m_mapElementsPanel.ResumeLayout();
                ResumeLayout();
            }))
            {
                ImageList imageList = ImageAssetsManager.GetSmallImages(ImageType.AdditionalContent);
                // Images are taken by position, so the list must hold at least ten entries.
                ControlsUtils.SetupImage(m_mapImageBox, imageList.Images[8]);
                ControlsUtils.SetupImage(m_tocBox, imageList.Images[9]);
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when it exists and the call comes from Dispose rather
            // than a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdditionalContentPage));
            m_headerPanel = new FlowLayoutPanel();
            m_headerLabel = new System.Windows.Forms.Label();
            m_descriptionLabel = new System.Windows.Forms.Label();
            m_contentPanel = new TableLayoutPanel();
            m_mapElementsPanel = new TableLayoutPanel();
            m_mapImageBox = new CheckBox();
            m_tocBox = new CheckBox();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_mapElementsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(m_headerPanel, "m_headerPanel");
            m_headerPanel.Controls.Add(m_headerLabel);
            m_headerPanel.Controls.Add(m_descriptionLabel);
            m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(m_headerLabel, "m_headerLabel");
            m_headerLabel.Name = "m_headerLabel";
            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(m_descriptionLabel, "m_descriptionLabel");
            m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_mapElementsPanel, 0, 3);
            m_contentPanel.Name = "m_contentPanel";
            // 
            // m_mapElementsPanel
            // 
            resources.ApplyResources(m_mapElementsPanel, "m_mapElementsPanel");
            m_mapElementsPanel.Controls.Add(m_mapImageBox, 0, 0);
            m_mapElementsPanel.Controls.Add(m_tocBox, 0, 1);
            m_mapElementsPanel.Name = "m_mapElementsPanel";
            // 
            // m_mapImageBox
            // 
            resources.ApplyResources(m_mapImageBox, "m_mapImageBox");
            m_mapImageBox.Name = "m_mapImageBox";
            m_mapImageBox.UseVisualStyleBackColor = true;
            // 
            // m_tocBox
            // 
            resources.ApplyResources(m_tocBox, "m_tocBox");
            m_tocBox.Name = "m_tocBox";
            m_tocBox.UseVisualStyleBackColor = true;
            // 
            // AdditionalContentPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_headerPanel);
            Name = "AdditionalContentPage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_mapElementsPanel.ResumeLayout(false);
            m_mapElementsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
