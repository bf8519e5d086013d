/*
 * Lets the user pick quick or custom export and writes that choice into the shared wizard
 * settings. UpdateData loads the two radio buttons from Settings.Mode or saves them back. The
 * quick button's CheckedChanged handler and UpdateData both call UpdateWizardControls, which hides
 * the wizard's navigation buttons while quick export is checked.
 */
using System;
using System.Windows.Forms;
using Elnerex.UI;
using Page = Elnerex.UI.Controls.Wizard.Page;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  public partial class ExportTypePage : Page
  {
    public override string Title
    {
      get { return Properties.Resources.PageExportType_Title; }
    }

    /// <summary>
    /// Wired only to the quick button, but checking the custom button unchecks the quick one in the
    /// same panel, so this still fires on either choice.
    /// </summary>
    private void OnExportTypeChanged(object sender, EventArgs e)
    {
      UpdateWizardControls();
    }

    private bool m_updatingData;

    public ExportTypePage()
    {
      InitializeComponent();
      InitializeResources();
    }

    /// <summary>
    /// Gets or sets reference to exporter settings.
    /// </summary>
    internal ExportWizard.SettingsInfo Settings { get; set; }

    /// <summary>
    /// Loads the page controls from the settings or saves them back.
    /// </summary>
    public override void UpdateData(bool save)
    {
      base.UpdateData(save);

      if (save)
      {
        bool quickExport = m_quickExportButton.Checked;
        Settings.Mode = quickExport ? ExportWizardMode.Quick : ExportWizardMode.Custom;
        // Saving also resets the cancel and success flags, so an export started from this page
        // begins with both false.
        Settings.IsCanceled = false;
        Settings.IsSucceeded = false;
      }
      else
      {
        using (new RAIIGuard(() => { m_updatingData = true; }, () => { m_updatingData = false; }))
        {
          bool quickMode = Settings.Mode == ExportWizardMode.Quick;
          m_quickExportButton.Checked = quickMode;
          m_customExportButton.Checked = !quickMode;
        }
      }

      UpdateWizardControls();
    }

    /// <summary>
    /// Initializes control resources.
    /// </summary>
    private void InitializeResources()
    {
      m_headerLabel.Font = new System.Drawing.Font(
        System.Drawing.SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
    }

    /// <summary>
    /// Updates wizard controls.
    /// </summary>
    private void UpdateWizardControls()
    {
      // Skipped while UpdateData loads the buttons, so visibility changes once after loading
      // rather than on each Checked assignment.
      if (!m_updatingData)
      {
        bool quickExport = m_quickExportButton.Checked;
        ((Control)ParentWizard).SuspendLayout();
        ParentWizard.Navigator.SuspendLayout();
        ParentWizard.SetNavigationButtonsVisible(!quickExport);
        ParentWizard.Navigator.ResumeLayout();
        ((Control)ParentWizard).ResumeLayout();
      }
    }
  }
}
