/*
 * A wizard page in which the user chooses whether an export includes all map elements, none of
 * them, or only the element types ticked in a grid of checkboxes. UpdateData(false) copies
 * Settings.ExportSettings.MapElements into the radio buttons and checkboxes, and UpdateData(true)
 * writes the user's choice back. UpdateControls enables each checkbox only in "selected" mode and
 * only when Settings.MapInfo reports that element type, and m_updatingData suppresses it while
 * values are being loaded. EndInit assigns the checkbox icons, and a click on a disabled checkbox
 * inside the panel switches the page to "selected" mode.
 */
#region

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;

#endregion

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  /// <summary>
  ///   Represents a page containing map elements export options.
  /// </summary>
  public partial class MapElementsPage : Elnerex.UI.Controls.Wizard.Page, System.ComponentModel.ISupportInitialize
  {
    #region Public Methods

    /// <summary>
    ///   Initializes a new instance of the <see cref="T:Elnerex.MmWordAddIn.UI.Wizard.ExportPages.MapElementsPage" /> class.
    /// </summary>
    public MapElementsPage()
    {
      // InitializeComponent must run first because InitializeResources reads the font of the label
      // it creates.
      InitializeComponent();
      InitializeResources();
    }

    #endregion

    #region Public Properties and Indexers

    /// <summary>
    ///   Gets the title of the page.
    /// </summary>
    public override string Title
    {
      get { return Properties.Resources.PageMapElements_Title; }
    }

    #endregion

    #region Internal Properties and Indexers

    /// <summary>
    ///   Gets or sets export settings information.
    /// </summary>
    internal ExportWizard.SettingsInfo Settings { get; set; }

    #endregion

    #region ISupportInitialize Members

    /// <summary>
    ///   Signals the object that initialization is starting.
    /// </summary>
    public void BeginInit()
    {
    }

    /// <summary>
    ///   Signals the object that initialization is complete.
    /// </summary>
    public void EndInit()
    {
      // Icons are applied only once initialization is signalled complete, with layout suspended
      // around the changes.
      UpdateControlImages();
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///   Updates the data in the page.
    /// </summary>
    /// <param name="save">
    ///   True if data should be saved, false if it should be read.
    /// </param>
    public override void UpdateData(bool save)
    {
      base.UpdateData(save);

      // Settings must be assigned before this runs; a null Settings throws here.
      ExportSettings exportSettings = Settings.ExportSettings;

      if (save)
      {
        // Every save marks the wizard as custom, whichever option is chosen.
        Settings.Mode = ExportWizardMode.Custom;

        // Map elements options
        if (m_allMapElementsButton.Checked)
        {
          // In "all" and "none" modes the per-element flags are not written, so the values from an
          // earlier "selected" save remain in the settings.
          exportSettings.MapElements.IncludedInfo = IncludeType.All;
        }
        else if (m_selectedMapElementsButton.Checked)
        {
          exportSettings.MapElements.IncludedInfo = IncludeType.SelectedOnly;

          exportSettings.MapElements.FloatingTopics = m_floatingTopicsBox.Checked;
          exportSettings.MapElements.CalloutTopics = m_calloutsBox.Checked;
          exportSettings.MapElements.Relationships = m_relationshipsBox.Checked;
          exportSettings.MapElements.Notes = m_notesBox.Checked;
          exportSettings.MapElements.Links = m_linksBox.Checked;
          exportSettings.MapElements.Comments = m_commentsBox.Checked;
          exportSettings.MapElements.Images = m_imagesBox.Checked;
        }
        else
        {
          exportSettings.MapElements.IncludedInfo = IncludeType.None;
        }
      }
      else
      {
        // Setting each Checked value raises CheckedChanged, which calls UpdateControls; the
        // guard's actions raise m_updatingData for the duration so those calls return early and do
        // not act on half-loaded state.
        using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
        {
          // Restore navigation to the original values.
          ParentWizard.SetNavigationButtonsVisible(true);

          // An IncludedInfo value outside these three cases leaves the radio buttons as they were.
          switch (exportSettings.MapElements.IncludedInfo)
          {
            case IncludeType.All:
              m_allMapElementsButton.Checked = true;
              m_noneMapElementsButton.Checked = false;
              m_selectedMapElementsButton.Checked = false;
              break;

            case IncludeType.None:
              m_allMapElementsButton.Checked = false;
              m_noneMapElementsButton.Checked = true;
              m_selectedMapElementsButton.Checked = false;
              break;

            case IncludeType.SelectedOnly:
              m_allMapElementsButton.Checked = false;
              m_noneMapElementsButton.Checked = false;
              m_selectedMapElementsButton.Checked = true;
              break;
          }

          m_floatingTopicsBox.Checked = exportSettings.MapElements.FloatingTopics;
          m_calloutsBox.Checked = exportSettings.MapElements.CalloutTopics;
          m_relationshipsBox.Checked = exportSettings.MapElements.Relationships;
          m_notesBox.Checked = exportSettings.MapElements.Notes;
          m_linksBox.Checked = exportSettings.MapElements.Links;
          m_commentsBox.Checked = exportSettings.MapElements.Comments;
          m_imagesBox.Checked = exportSettings.MapElements.Images;
        }
      }

      // Runs after the guard has cleared m_updatingData, so the enabled state is computed once
      // from the fully loaded values.
      UpdateControls();
    }

    #endregion

    #region Private Methods

    private void OnMapElementsIncludedTypeChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void OnMapElementsPanelMouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        // Disabled controls do not receive mouse clicks, so the click reaches the panel and the
        // child is found by hit-testing its bounds.
        var control = m_mapElementsPanel.Controls.OfType<Control>().FirstOrDefault(c => c.Bounds.Contains(e.Location));
        // A click on empty space gives null, and null == false is false, so nothing happens; only
        // a click on a disabled child switches to "selected" mode.
        if (control?.Enabled == false)
        {
          m_selectedMapElementsButton.Checked = true;
          UpdateControls();
        }
      }
    }

    private void InitializeResources()
    {
      // Keeps the size from the designer and replaces only the font family with the caption font's
      // family.
      m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
    }

    private void UpdateControlImages()
    {
      using (new RAIIGuard(() =>
      {
        SuspendLayout();
        m_mapElementsPanel.SuspendLayout();
      },
        () =>
        {
          m_mapElementsPanel.ResumeLayout();
          ResumeLayout();
        }))
      {
        // Images are taken by position in the list that ImageAssetsManager returns, and each
        // checkbox gets a fixed index.
        ImageList images = ImageAssetsManager.GetSmallImages(ImageType.MapElements);
        ControlsUtils.SetupImage(m_floatingTopicsBox, images.Images[0]);
        ControlsUtils.SetupImage(m_calloutsBox, images.Images[1]);
        ControlsUtils.SetupImage(m_relationshipsBox, images.Images[2]);
        ControlsUtils.SetupImage(m_notesBox, images.Images[3]);
        ControlsUtils.SetupImage(m_linksBox, images.Images[4]);
        ControlsUtils.SetupImage(m_commentsBox, images.Images[5]);
        ControlsUtils.SetupImage(m_imagesBox, images.Images[7]);
      }
    }

    private void UpdateControls()
    {
      // Skipped while UpdateData is loading values; UpdateData calls this once more at its end.
      if (m_updatingData)
      {
        return;
      }

      bool selectedMapElementsType = m_selectedMapElementsButton.Checked;

      // For example, in "selected" mode with MapInfo.Notes false, the notes box is disabled but
      // keeps its checked value.
      m_floatingTopicsBox.Enabled = selectedMapElementsType && Settings.MapInfo.FloatingTopics;
      m_calloutsBox.Enabled = selectedMapElementsType && Settings.MapInfo.Callouts;
      m_relationshipsBox.Enabled = selectedMapElementsType && Settings.MapInfo.Relationships;
      m_notesBox.Enabled = selectedMapElementsType && Settings.MapInfo.Notes;
      m_linksBox.Enabled = selectedMapElementsType && Settings.MapInfo.Links;
      m_commentsBox.Enabled = selectedMapElementsType && Settings.MapInfo.Comments;
      m_imagesBox.Enabled = selectedMapElementsType && Settings.MapInfo.Images;
    }

    #endregion

    #region Fields / Variables

    /// <summary>
    ///   Represents whether we are (true) or are not (false) updating the data in the page (used internally).
    /// </summary>
    private bool m_updatingData;

    #endregion
  }
}
