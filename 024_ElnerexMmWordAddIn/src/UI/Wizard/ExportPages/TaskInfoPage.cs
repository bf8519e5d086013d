/*
 * Lets the user choose which task details go into the export: all, none, or a subset picked from
 * ten check boxes, plus the unit used for durations. UpdateData copies
 * Settings.ExportSettings.Task into the controls or back. The wired control events call
 * UpdateControls, which derives enabled states from the chosen mode and the per-field flags in
 * Settings.MapInfo. The m_updatingData flag holds UpdateControls off while loading, so it runs
 * once at the end. Settings must be assigned before UpdateData runs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;
using Elnerex.UI.Controls.Wizard;
using WinFormsUtils = Elnerex.MmWordAddIn.UI.Util.ControlsUtils;

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  public partial class TaskInfoPage : Page, ISupportInitialize
  {
    public override string Title
    {
      get { return Properties.Resources.PageTaskInfo_Title; }
    }

    #region Formatting options
    private void OnTaskIncludedTypeChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void OnTaskPriorityChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void OnTaskProgressChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void OnTaskDurationChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void OnTaskEffortChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    /// <summary>
    /// Finds the panel child whose Bounds contain the click point, both in panel coordinates. Only
    /// a disabled child counts: clicking a greyed-out option checks the selected-only button, which
    /// enables boxes whose Settings.MapInfo flag is true, while a box whose flag is false stays
    /// disabled.
    /// </summary>
    private void OnTaskInfoPanelMouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        Control control = m_taskInfoPanel.Controls.OfType<Control>().FirstOrDefault(
          c => c.Bounds.Contains(e.Location));
        if (control != null && !control.Enabled)
        {
          m_selectedTaskInfoButton.Checked = true;
          UpdateControls();
        }
      }
    }
    #endregion

    /// <summary>
    /// Set while UpdateData pushes settings into the controls; UpdateControls returns at once while
    /// it is set.
    /// </summary>
    private bool m_updatingData;

    public TaskInfoPage()
    {
      InitializeComponent();
      InitializeResources();
    }

    /// <summary>
    /// Gets or sets reference to exporter settings.
    /// </summary>
    internal ExportWizard.SettingsInfo Settings { get; set; }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
      UpdateControlImages();
    }

    /// <summary>
    /// Loads the page controls from the settings or saves them back.
    /// </summary>
    public override void UpdateData(bool save)
    {
      base.UpdateData(save);

      ExportSettings settings = Settings.ExportSettings;
      if (save)
      {
        // Saving from this page always switches the wizard to custom mode.
        Settings.Mode = ExportWizardMode.Custom;

        // The ten detail flags are written only in the selected-only branch; choosing all or none
        // leaves the earlier flag values in the settings, and loading shows them again.
        if (m_allTaskInfoButton.Checked)
        {
          settings.Task.IncludedInfo = IncludeType.All;
        }
        else if (m_selectedTaskInfoButton.Checked)
        {
          settings.Task.IncludedInfo = IncludeType.SelectedOnly;
          settings.Task.Priority = m_taskPriorityBox.Checked;
          settings.Task.Progress = m_taskProgressBox.Checked;
          settings.Task.Milestone = m_taskMilestoneBox.Checked;
          settings.Task.Resources = m_taskResourcesBox.Checked;
          settings.Task.StartDate = m_taskStartDateBox.Checked;
          settings.Task.DueDate = m_taskDueDateBox.Checked;
          settings.Task.Duration = m_taskDurationBox.Checked;
          settings.Task.Effort = m_taskEffortBox.Checked;
          settings.Task.Dependencies = m_taskDependencyBox.Checked;
          settings.Task.Costs = m_taskCostsBox.Checked;
        }
        else
        {
          settings.Task.IncludedInfo = IncludeType.None;
        }

        // Saved in every mode; SelectedValue holds the Item1 enum of the tuple bound in
        // PopulateDurationUnitComboBox.
        settings.Task.DurationUnit = (TaskDurationUnit)m_DurationUnitComboBox.SelectedValue;
      }
      else
      {
        using (new RAIIGuard(() => { m_updatingData = true; }, () => { m_updatingData = false; }))
        {
          // Shows the navigation buttons again, since ExportTypePage hides them while quick export
          // is checked.
          ParentWizard.SetNavigationButtonsVisible(true);

          // Any other IncludedInfo value leaves the three radio buttons as they were.
          switch (settings.Task.IncludedInfo)
          {
            case IncludeType.All:
              m_allTaskInfoButton.Checked = true;
              m_noneTaskInfoButton.Checked = false;
              m_selectedTaskInfoButton.Checked = false;
              break;
            case IncludeType.None:
              m_allTaskInfoButton.Checked = false;
              m_noneTaskInfoButton.Checked = true;
              m_selectedTaskInfoButton.Checked = false;
              break;
            case IncludeType.SelectedOnly:
              m_allTaskInfoButton.Checked = false;
              m_noneTaskInfoButton.Checked = false;
              m_selectedTaskInfoButton.Checked = true;
              break;
          }

          m_taskPriorityBox.Checked = settings.Task.Priority;
          m_taskProgressBox.Checked = settings.Task.Progress;
          m_taskMilestoneBox.Checked = settings.Task.Milestone;
          m_taskResourcesBox.Checked = settings.Task.Resources;
          m_taskStartDateBox.Checked = settings.Task.StartDate;
          m_taskDueDateBox.Checked = settings.Task.DueDate;
          m_taskDurationBox.Checked = settings.Task.Duration;
          m_taskEffortBox.Checked = settings.Task.Effort;
          m_taskDependencyBox.Checked = settings.Task.Dependencies;
          m_taskCostsBox.Checked = settings.Task.Costs;
          m_DurationUnitComboBox.SelectedValue = settings.Task.DurationUnit;
        }
      }

      // Runs after the guard's block, once the flag is cleared, so enabled states are computed
      // once from the loaded values.
      UpdateControls();
    }

    /// <summary>
    /// Initializes control resources.
    /// </summary>
    private void InitializeResources()
    {
      // Keeps the designer's font size but takes the family of the system caption font.
      m_headerLabel.Font = new System.Drawing.Font(
        System.Drawing.SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);

      PopulateDurationUnitComboBox();
    }

    /// <summary>
    /// Updates controls images.
    /// </summary>
    private void UpdateControlImages()
    {
      using (new RAIIGuard(() =>
        {
          SuspendLayout();
          m_taskInfoPanel.SuspendLayout();
        },
        () =>
        {
          m_taskInfoPanel.ResumeLayout();
          ResumeLayout();
        }))
      {
        // Indices follow the image list's order, not the panel's: 2 is resources, 3 milestone, 4
        // costs, 9 dependency. The list must hold at least ten images.
        ImageList images = ImageAssetsManager.GetSmallImages(ImageType.TaskInfo);
        WinFormsUtils.SetupImage(m_taskPriorityBox, images.Images[0]);
        WinFormsUtils.SetupImage(m_taskProgressBox, images.Images[1]);
        WinFormsUtils.SetupImage(m_taskResourcesBox, images.Images[2]);
        WinFormsUtils.SetupImage(m_taskMilestoneBox, images.Images[3]);
        WinFormsUtils.SetupImage(m_taskCostsBox, images.Images[4]);
        WinFormsUtils.SetupImage(m_taskStartDateBox, images.Images[5]);
        WinFormsUtils.SetupImage(m_taskDueDateBox, images.Images[6]);
        WinFormsUtils.SetupImage(m_taskDurationBox, images.Images[7]);
        WinFormsUtils.SetupImage(m_taskEffortBox, images.Images[8]);
        WinFormsUtils.SetupImage(m_taskDependencyBox, images.Images[9]);
      }
    }

    /// <summary>
    /// Updates relevant controls enable state.
    /// </summary>
    private void UpdateControls()
    {
      if (m_updatingData)
      {
        return;
      }

      bool allTasks = m_allTaskInfoButton.Checked;
      bool selectedTasks = m_selectedTaskInfoButton.Checked;

      // Each box is enabled only in selected-only mode and when its Settings.MapInfo flag is true;
      // for example, selected-only with TaskEffort false leaves the effort box disabled, with its
      // Checked value kept.
      m_taskPriorityBox.Enabled = selectedTasks && Settings.MapInfo.TaskPriority;
      m_taskProgressBox.Enabled = selectedTasks && Settings.MapInfo.TaskProrgess;
      m_taskMilestoneBox.Enabled = selectedTasks && Settings.MapInfo.TaskMilestone;
      m_taskResourcesBox.Enabled = selectedTasks && Settings.MapInfo.TaskResources;
      m_taskStartDateBox.Enabled = selectedTasks && Settings.MapInfo.TaskStartDate;
      m_taskDueDateBox.Enabled = selectedTasks && Settings.MapInfo.TaskDueDate;
      m_taskDurationBox.Enabled = selectedTasks && Settings.MapInfo.TaskDuration;
      m_taskEffortBox.Enabled = selectedTasks && Settings.MapInfo.TaskEffort;
      m_taskDependencyBox.Enabled = selectedTasks && Settings.MapInfo.TaskDependency;
      m_taskCostsBox.Enabled = selectedTasks && Settings.MapInfo.TaskCosts;
      // Visibility of the costs box depends only on its map flag, not on the mode.
      m_taskCostsBox.Visible = Settings.MapInfo.TasksCostsVisible;

      // Examples: all checked gives true; none gives false; selected-only with duration checked
      // but disabled by its map flag, and effort unchecked, gives false, because a disabled box's
      // check is ignored.
      m_DurationUnitComboBox.Enabled = allTasks ||
        (m_taskDurationBox.Enabled && m_taskDurationBox.Checked) ||
        (m_taskEffortBox.Enabled && m_taskEffortBox.Checked);
    }

    /// <summary>
    /// Binds (unit, localized text) tuples: DisplayMember Item2 shows the text and ValueMember
    /// Item1 makes SelectedValue the enum. WorkDays stays selected until UpdateData loads the
    /// stored unit.
    /// </summary>
    private void PopulateDurationUnitComboBox()
    {
      Tuple<TaskDurationUnit, string>[] source = new[]
      {
        Tuple.Create(TaskDurationUnit.Minutes, Properties.Resources.TaskDurationUnit_Minutes),
        Tuple.Create(TaskDurationUnit.Hours, Properties.Resources.TaskDurationUnit_Hours),
        Tuple.Create(TaskDurationUnit.WorkDays, Properties.Resources.TaskDurationUnit_Workdays),
        Tuple.Create(TaskDurationUnit.Weeks, Properties.Resources.TaskDurationUnit_Weeks),
        Tuple.Create(TaskDurationUnit.Months, Properties.Resources.TaskDurationUnit_Months),
      };
      m_DurationUnitComboBox.DataSource = source;
      m_DurationUnitComboBox.DisplayMember = "Item2";
      m_DurationUnitComboBox.ValueMember = "Item1";
      m_DurationUnitComboBox.SelectedValue = TaskDurationUnit.WorkDays;
    }
  }
}
