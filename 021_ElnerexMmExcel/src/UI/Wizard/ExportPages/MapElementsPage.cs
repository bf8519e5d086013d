/*
 * Binds the export settings to this wizard page's radio buttons and checkboxes in both directions.
 * UpdateData(false) copies the settings into the controls while m_updatingData is set, so the
 * CheckedChanged handlers fired by those assignments leave UpdateControls idle until one final
 * pass at the end. UpdateData(true) writes the control states back. UpdateControls enables each
 * element checkbox only in the selected-only mode and only when Settings.MapInfo reports that kind
 * of element. Settings must be assigned before UpdateData, the handlers or UpdateControls run,
 * because they dereference it directly.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
   /// <summary>
   /// "Map elements" page of the export wizard.
   /// </summary>
   public partial class MapElementsPage : Elnerex.UI.Controls.Wizard.Page, ISupportInitialize
   {
      #region Constructors

      /// <summary>
      /// Constructs MapElementsPage object.
      /// </summary>
      public MapElementsPage()
      {
         // Order matters: InitializeResources reads m_headerLabel.Font, and that label only exists
         // after InitializeComponent has created it.
         this.InitializeComponent();
         this.InitializeResources();
      }

      #endregion

      #region Page Overrides

      /// <summary>
      /// Page title.
      /// </summary>
      public override string Title
      {
         get
         {
            return Resources.PageMapElements_Title;
         }
      }

      #endregion

      #region Internal Properties

      /// <summary>
      /// Export settings.
      /// </summary>
      internal ExportWizard.SettingsInfo Settings { get; set; }

      #endregion

      #region Private Properties

      /// <summary>
      /// Export format.
      /// </summary>
      internal ExportFormat Format
      {
         get
         {
            // Falls back to Excel while Settings is still null, so this property can be read
            // before the wizard assigns the settings.
            return this.Settings?.Format ?? ExportFormat.Excel;
         }
      }

      #endregion

      #region ISupportInitialize Implementation

      public void BeginInit()
      {
      }

      public void EndInit()
      {
         // Checkbox images are attached when the ISupportInitialize sequence ends, not in the
         // constructor.
         this.UpdateControlImages();
      }

      #endregion

      #region Page Overriden Methods

      /// <summary>
      /// Load/Save Page data.
      /// </summary>
      /// <param name="save">if true the page values read and saved in Settings, otherwise page data read from Settings.</param>
      public override void UpdateData(Boolean save)
      {
         base.UpdateData(save);
         // Both branches below use this object, and Settings is dereferenced without a null check.
         ExportSettings exportSettings = this.Settings.ExportSettings;


         if (save)
         {
            // Default custom mode
            this.Settings.Mode = ExportWizardMode.Custom;
            // Map elements
            if (this.m_allMapElementsButton.Checked)
            {
               // All elements
               exportSettings.MapElements = IncludeType.All;
            }
            else if (this.m_selectedMapElementsButton.Checked)
            {
               // Selected elements
               exportSettings.MapElements = IncludeType.SelectedOnly;
               // The per-element flags are written only in selected-only mode. With All or None
               // chosen, the previously stored flags stay as they were.
               exportSettings.Topics.FloatingTopics = this.m_floatingTopicsBox.Checked;
               exportSettings.Callouts.Include = this.m_calloutsBox.Checked;
               exportSettings.Relationships.Include = this.m_relationshipsBox.Checked;
               exportSettings.Notes.Include = this.m_notesBox.Checked;
               exportSettings.Hyperlinks.Include = this.m_hyperlinksBox.Checked;
               exportSettings.Comments.Include = this.m_commentsBox.Checked;
               exportSettings.Topics.Numbering = this.m_numberingBox.Checked;
            }
            else
            {
               // None
               exportSettings.MapElements = IncludeType.None;
            }
            // Comments style
            exportSettings.Comments.Style = this.m_detailedCommentsBox.Checked ? CommentsStyle.Expanded : CommentsStyle.Compact;
            // Callouts order
            exportSettings.Callouts.Order = this.m_calloutBeforeSubtopicsBox.Checked ? CalloutsOrder.BeforeSubtopics : CalloutsOrder.AfterSubtopics;
         }
         else
         {
            // While the guard is active, m_updatingData is true, so every CheckedChanged event
            // raised by the assignments below reaches UpdateControls and returns at once.
            using (new Elnerex.UI.RAIIGuard(() => this.m_updatingData = true, () => this.m_updatingData = false))
            {
               // Map elements
               this.ParentWizard.SetNavigationButtonsVisible(true);
               // An IncludeType value not listed here leaves all three radio buttons unchanged.
               switch (exportSettings.MapElements)
               {
                  case IncludeType.All:
                     this.m_allMapElementsButton.Checked = true;
                     this.m_noneMapElementsButton.Checked = false;
                     this.m_selectedMapElementsButton.Checked = false;
                     break;
                  case IncludeType.None:
                     this.m_allMapElementsButton.Checked = false;
                     this.m_noneMapElementsButton.Checked = true;
                     this.m_selectedMapElementsButton.Checked = false;
                     break;
                  case IncludeType.SelectedOnly:
                     this.m_allMapElementsButton.Checked = false;
                     this.m_noneMapElementsButton.Checked = false;
                     this.m_selectedMapElementsButton.Checked = true;
                     break;
                  default:
                     break;
               }
               // The checkbox values are loaded whatever the mode is, so switching to
               // selected-only later shows the stored flags.
               this.m_floatingTopicsBox.Checked = exportSettings.Topics.FloatingTopics;
               this.m_calloutsBox.Checked = exportSettings.Callouts.Include;
               this.m_relationshipsBox.Checked = exportSettings.Relationships.Include;
               this.m_notesBox.Checked = exportSettings.Notes.Include;
               this.m_hyperlinksBox.Checked = exportSettings.Hyperlinks.Include;
               this.m_numberingBox.Checked = exportSettings.Topics.Numbering;
               this.m_commentsBox.Checked = exportSettings.Comments.Include;
               this.m_detailedCommentsBox.Checked = (exportSettings.Comments.Style == CommentsStyle.Expanded);
               this.m_calloutBeforeSubtopicsBox.Checked = (exportSettings.Callouts.Order == CalloutsOrder.BeforeSubtopics);
            }
         }

         // Runs after the guard has cleared the flag, so the enabled states are computed once from
         // the final control values; on the save path it recomputes them as well.
         this.UpdateControls();
      }

      #endregion

      #region Event Handlers

      /// <summary>
      /// Called when selection of the included map elements type was changed.
      /// </summary>
      private void OnMapElementsIncludedTypeChanged(Object sender, EventArgs e)
      {
         // Wired to all three radio buttons. A switch raises the event on the button losing its
         // check and on the one gaining it, so this may run twice; the result depends only on the
         // current states.
         this.UpdateControls();
      }

      /// <summary>
      /// Called when state of the comments checkbox was changed.
      /// </summary>
      private void OnCommentsChanged(Object sender, EventArgs e)
      {
         // The comments checkbox decides whether the detailed-comments box is enabled in
         // selected-only mode.
         this.UpdateControls();
      }

      /// <summary>
      /// Called when state of the callouts checkbox was changed.
      /// </summary>
      private void OnCalloutsChanged(Object sender, EventArgs e)
      {
         // The callouts checkbox decides whether the callout-order box is enabled in selected-only
         // mode.
         this.UpdateControls();
      }

      /// <summary>
      /// Called when map elements panel clicked.
      /// </summary>
      private void OnMapElementsPanelMouseClick(Object sender, MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Left)
         {
            // Looks for the child control whose bounds contain the click point, given in panel
            // coordinates; a point between cells matches nothing.
            Control control = this.m_mapElementsPanel.Controls.OfType<Control>().FirstOrDefault(c => c.Bounds.Contains(e.Location));
            // Only a click over a disabled element checkbox switches the mode, letting the user
            // unlock the checkboxes by clicking one of them.
            if ((control != null) && (control.Enabled == false))
            {
               // Setting Checked raises CheckedChanged only when the value changes. The explicit
               // UpdateControls call below also covers the case where the button was already
               // checked.
               this.m_selectedMapElementsButton.Checked = true;
               this.UpdateControls();
            }
         }
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Initializes resources.
      /// </summary>
      private void InitializeResources()
      {
         // Keeps the size set in the designer but replaces the font family with the system caption
         // font.
         this.m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, this.m_headerLabel.Font.Size);
      }

      /// <summary>
      /// Updates control images.
      /// </summary>
      private void UpdateControlImages()
      {
         // Layout is suspended on the page and the panel while images are assigned; they are
         // resumed in reverse order when the block ends.
         using (new Elnerex.UI.RAIIGuard(() => { this.SuspendLayout(); this.m_mapElementsPanel.SuspendLayout(); }, () => { this.m_mapElementsPanel.ResumeLayout();  this.ResumeLayout(); }))
         {
            // Get images
            ImageList images = AssetsManager.GetMapElementsSmallImages();
            // Setup controls
            ExportWizardUtils.SetupImage(this.m_floatingTopicsBox, images.Images[0]);
            // Image indices 0 to 6 map in order to the seven element checkboxes, so the list must
            // hold at least seven images or the indexer throws ArgumentOutOfRangeException.
            ExportWizardUtils.SetupImage(this.m_calloutsBox, images.Images[1]);
            ExportWizardUtils.SetupImage(this.m_relationshipsBox, images.Images[2]);
            ExportWizardUtils.SetupImage(this.m_notesBox, images.Images[3]);
            ExportWizardUtils.SetupImage(this.m_hyperlinksBox, images.Images[4]);
            ExportWizardUtils.SetupImage(this.m_commentsBox, images.Images[5]);
            ExportWizardUtils.SetupImage(this.m_numberingBox, images.Images[6]);
         }
    }

      /// <summary>
      /// Updates controls states.
      /// </summary>
      private void UpdateControls()
      {
         // Does nothing while UpdateData is loading the controls; UpdateData calls this again once
         // loading is done.
         if (!this.m_updatingData)
         {
            Boolean isSelectedButtonChecked = this.m_selectedMapElementsButton.Checked, isAllButtonChecked = this.m_allMapElementsButton.Checked;
            // Each element box needs both the selected-only mode and that element being present in
            // the map. For example, in selected-only mode with a map whose MapInfo.Notes is false,
            // the notes box stays disabled.
            this.m_floatingTopicsBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.FloatingTopics;
            this.m_calloutsBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.Callouts;
            this.m_relationshipsBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.Relationships;
            this.m_notesBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.Notes;
            this.m_hyperlinksBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.Hyperlinks;
            this.m_commentsBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.Comments;
            this.m_numberingBox.Enabled = isSelectedButtonChecked && this.Settings.MapInfo.Numbering;
            // The callout-order box needs callouts in the map, plus either All mode, or
            // selected-only with callouts checked. In None mode, or in selected-only with callouts
            // unchecked, it is disabled.
            this.m_calloutBeforeSubtopicsBox.Enabled = this.Settings.MapInfo.Callouts && (isAllButtonChecked || (isSelectedButtonChecked && this.m_calloutsBox.Checked));
            // Follows the same rule as the callout-order box, using comments in place of callouts.
            this.m_detailedCommentsBox.Enabled = this.Settings.MapInfo.Comments && (isAllButtonChecked || (isSelectedButtonChecked && this.m_commentsBox.Checked));
         }
      }

      #endregion

      #region Private Data

      /// <summary>
      /// Updating data flag.
      /// </summary>
      private Boolean m_updatingData = false;

      #endregion
   }
}
