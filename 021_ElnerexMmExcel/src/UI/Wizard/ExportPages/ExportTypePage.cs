/*
 * Wizard page where the user picks quick or custom export and that choice is stored in the shared
 * export settings. UpdateData(false) copies Settings.Mode into the two radio buttons under a guard
 * flag. UpdateData(true) writes the checked button back as the mode and resets the canceled and
 * succeeded flags. After either direction, and whenever the quick button changes, the parent
 * wizard's navigation buttons are hidden for quick export and shown for custom. Settings must be
 * assigned before UpdateData runs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Elnerex.UI.Controls.Wizard;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    public class ExportTypePage : Page
    {
        /// <summary>
        /// True while UpdateData loads the radio buttons, so the CheckedChanged handler skips the
        /// wizard relayout until loading is done.
        /// </summary>
        private bool m_updatingData;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private System.Windows.Forms.Label m_descriptionLabel;
        private System.Windows.Forms.RadioButton m_quickExportButton;
        private System.Windows.Forms.RadioButton m_customExportButton;
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;

        public ExportTypePage()
        {
            InitializeComponent();
            InitializeResources();
        }

        #region Properties
        public override string Title => Resources.PageExportType_Title;
        #endregion

        #region Private Properties

        /// <summary>
        /// Settings object supplied by the wizard; it must be set before UpdateData is called,
        /// because both branches read or write it directly.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only the quick button's CheckedChanged is wired here. The two radio buttons share one
        /// panel, so checking either one toggles the quick button and reaches this handler.
        /// </summary>
        private void OnExportTypeChanged(object sender, EventArgs e)
        {
            UpdateWizardControls();
        }

        #endregion

        #region Private Methods

        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            if (save)
            {
                bool quickExport = m_quickExportButton.Checked;
                Settings.Mode = quickExport ? ExportWizardMode.Quick : ExportWizardMode.Custom;
                Settings.IsCanceled = false;
                Settings.IsSucceeded = false;
            }
            else
            {
                // The guard's two actions raise m_updatingData for the duration of this block and
                // lower it afterwards.
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    bool quickExport = (Settings.Mode == ExportWizardMode.Quick);
                    m_quickExportButton.Checked = quickExport;
                    m_customExportButton.Checked = !quickExport;
                }
            }

            // Runs after the guard is released, so the navigation buttons match the final
            // selection in both directions.
            UpdateWizardControls();
        }
        #endregion

        #region Utilities

        private void InitializeResources()
        {
            // Keeps the designer's font size but switches the family to the system caption font.
            m_headerLabel.Font = new System.Drawing.Font(System.Drawing.SystemFonts.CaptionFont.FontFamily,
                m_headerLabel.Font.Size);
        }

        private void UpdateWizardControls()
        {
            if (!m_updatingData)
            {
                bool quickExport = m_quickExportButton.Checked;

                // Layout of the wizard and its navigator is suspended around the visibility change
                // and resumed innermost first, so both relayout once.
                ParentWizard.SuspendLayout();
                ParentWizard.Navigator.SuspendLayout();
                // Quick export passes false and hides the navigation buttons; custom passes true
                // and shows them.
                ParentWizard.SetNavigationButtonsVisible(!quickExport);
                ParentWizard.Navigator.ResumeLayout();
                ParentWizard.ResumeLayout();

            }
        }

        #endregion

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportTypePage));
            m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_headerLabel = new System.Windows.Forms.Label();
            m_descriptionLabel = new System.Windows.Forms.Label();
            m_quickExportButton = new System.Windows.Forms.RadioButton();
            m_customExportButton = new System.Windows.Forms.RadioButton();
            m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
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
            // m_quickExportButton
            //
            resources.ApplyResources(m_quickExportButton, "m_quickExportButton");
            m_quickExportButton.Name = "m_quickExportButton";
            m_quickExportButton.TabStop = true;
            m_quickExportButton.UseVisualStyleBackColor = true;
            m_quickExportButton.CheckedChanged += new System.EventHandler(OnExportTypeChanged);
            //
            // m_customExportButton
            //
            resources.ApplyResources(m_customExportButton, "m_customExportButton");
            m_customExportButton.Name = "m_customExportButton";
            m_customExportButton.TabStop = true;
            m_customExportButton.UseVisualStyleBackColor = true;
            //
            // m_contentPanel
            //
            resources.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_customExportButton, 0, 1);
            m_contentPanel.Controls.Add(m_quickExportButton, 0, 0);
            m_contentPanel.Name = "m_contentPanel";
            //
            // ExportTypePage
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_headerPanel);
            Name = "ExportTypePage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
