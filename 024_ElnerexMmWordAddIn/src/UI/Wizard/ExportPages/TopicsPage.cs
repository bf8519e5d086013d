/*
 * Lets the user export all topics or only filtered ones, storing the choice in
 * Settings.ExportSettings.AllTopics. UpdateData loads the two radio buttons from that flag or
 * saves it back.
 */
using System.Windows.Forms;
using Elnerex.UI;
using Page = Elnerex.UI.Controls.Wizard.Page;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  public partial class TopicsPage : Page
  {
    public override string Title
    {
      get { return Properties.Resources.PageTopics_Title; }
    }

    private bool m_updatingData;

    public TopicsPage()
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
        // Saving from this page always switches the wizard to custom mode; only the all-topics
        // button is read, and unchecked means filtered.
        Settings.Mode = ExportWizardMode.Custom;
        Settings.ExportSettings.AllTopics = m_allTopicsButton.Checked;
      }
      else
      {
        using (new RAIIGuard(() => { m_updatingData = true; }, () => { m_updatingData = false; }))
        {
          // Shows the navigation buttons that ExportTypePage hides in quick mode.
          ParentWizard.SetNavigationButtonsVisible(true);

          var allTopics = Settings.ExportSettings.AllTopics;
          m_allTopicsButton.Checked = allTopics;
          m_filteredTopicsButton.Checked = !allTopics;
        }
      }
    }

    /// <summary>
    /// Initializes control resources.
    /// </summary>
    private void InitializeResources()
    {
      // Keeps the designer's font size with the system caption font's family.
      m_headerLabel.Font = new System.Drawing.Font(
        System.Drawing.SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
    }
  }
}
