/*
 * Wizard page that lets the user choose which task fields an export includes (all, none, or a
 * chosen subset), along with a duration unit and whether tasks are exported as graphics.
 * UpdateData copies values between the page controls and Settings.ExportSettings.Task in either
 * direction, and Settings must be assigned before it runs. Radio-button changes and several
 * checkbox changes all route through UpdateControls. UpdateControls enables a field checkbox only
 * in the selected mode and only where Settings.MapInfo reports that field. EndInit, called through
 * ISupportInitialize once the designer has set up the page, attaches images to the field
 * checkboxes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    public partial class TaskInfoPage : Page, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Set while UpdateData loads the controls, so the CheckedChanged events those assignments
        /// raise return early from UpdateControls; UpdateData then calls UpdateControls once at the
        /// end.
        /// </summary>
        private bool m_updatingData;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskInfoPage"/> class.
        /// </summary>
        public TaskInfoPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it reads m_headerLabel.Font and binds the
            // combo box created there.
            InitializeResources();
        }


        public override string Title
        {
            get { return Resources.PageTaskInfo_Title; }
        }

        internal ExportWizard.SettingsInfo Settings { get; set; }


        /// <summary>
        /// Falls back to ExportFormat.Excel when Settings is null, so UpdateControls can test
        /// graphics support before any settings are attached.
        /// </summary>
        internal ExportFormat Format
        {
            get { return Settings?.Format ?? ExportFormat.Excel; }
        }


        #region ISupportInitialize overrides
        public void BeginInit() { }

        /// <summary>
        /// Images are applied here rather than in the constructor, after the designer has finished
        /// initializing the page.
        /// </summary>
        public void EndInit()
        {
            UpdateControlImages();
        }
        #endregion


        /// <summary>
        /// With save true the controls are written into the settings; with save false the settings
        /// are loaded into the controls. Either way, control states are refreshed afterwards.
        /// </summary>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            ExportSettings exportSettings = Settings.ExportSettings;

            if (save)
            {
                // Saving from this page marks the wizard mode as Custom regardless of which radio
                // button is checked.
                Settings.Mode = ExportWizardMode.Custom;

                // The ten per-field flags are written only in the selected mode. For All or None
                // the earlier flags stay in the settings, so they reappear when the page is loaded
                // again. Checked values are saved even for boxes that UpdateControls disabled.
                if (m_allTaskInfoButton.Checked)
                {
                    // export all task informations
                    exportSettings.Task.IncludedInfo = IncludeType.All;
                }
                else if (m_selectedTaskInfoButton.Checked)
                {
                    // export task informations with explicitly selection
                    exportSettings.Task.IncludedInfo = IncludeType.SelectedOnly;

                    exportSettings.Task.Priority = m_taskPriorityBox.Checked;
                    exportSettings.Task.Progress = m_taskProgressBox.Checked;
                    exportSettings.Task.Milestone = m_taskMilestoneBox.Checked;
                    exportSettings.Task.Resources = m_taskResourcesBox.Checked;
                    exportSettings.Task.StartDate = m_taskStartDateBox.Checked;
                    exportSettings.Task.DueDate = m_taskDueDateBox.Checked;
                    exportSettings.Task.Duration = m_taskDurationBox.Checked;
                    exportSettings.Task.Effort = m_taskEffortBox.Checked;
                    exportSettings.Task.Dependencies = m_taskDependencyBox.Checked;
                    exportSettings.Task.Costs = m_taskCostsBox.Checked;
                }
                else
                {
                    // export none of task informations
                    exportSettings.Task.IncludedInfo = IncludeType.None;
                }

                // The combo box is bound with ValueMember set to Item1, so SelectedValue holds a
                // TaskDurationUnit.
                exportSettings.Task.DurationUnit = (TaskDurationUnit)m_DurationUnitComboBox.SelectedValue;

                // When the format has no graphics support, RepresentationType keeps whatever value
                // it already had.
                if (ExportWizardUtils.IsSupportGraphics(Format))
                {
                    exportSettings.Task.RepresentationType = m_graphicalTaskExportBox.Checked ? ExportType.Graphic : ExportType.Text;
                }
            }
            else
            {
                // The guard's two lambdas raise and clear m_updatingData around the block, so the
                // checkbox and radio assignments below do not each trigger UpdateControls.
                using (new Elnerex.UI.RAIIGuard(
                            () => { m_updatingData = true; },
                            () => { m_updatingData = false; }))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);

                    // All three radio buttons are set explicitly. Any other IncludedInfo value
                    // leaves them unchanged.
                    switch (exportSettings.Task.IncludedInfo)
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

                    // Field flags are loaded whatever the mode, so earlier choices remain visible
                    // even while the boxes are disabled.
                    m_taskPriorityBox.Checked = exportSettings.Task.Priority;
                    m_taskProgressBox.Checked = exportSettings.Task.Progress;
                    m_taskMilestoneBox.Checked = exportSettings.Task.Milestone;
                    m_taskResourcesBox.Checked = exportSettings.Task.Resources;
                    m_taskStartDateBox.Checked = exportSettings.Task.StartDate;
                    m_taskDueDateBox.Checked = exportSettings.Task.DueDate;
                    m_taskDurationBox.Checked = exportSettings.Task.Duration;
                    m_taskEffortBox.Checked = exportSettings.Task.Effort;
                    m_taskDependencyBox.Checked = exportSettings.Task.Dependencies;
                    m_taskCostsBox.Checked = exportSettings.Task.Costs;

                    m_DurationUnitComboBox.SelectedValue = exportSettings.Task.DurationUnit;

                    // The box is cleared when the format lacks graphics, even if the settings say
                    // Graphic.
                    m_graphicalTaskExportBox.Checked = ExportWizardUtils.IsSupportGraphics(Format) && exportSettings.Task.RepresentationType == ExportType.Graphic;
                }
            }

            // Runs after the guard has cleared m_updatingData, so enabled states reflect the
            // freshly loaded values.
            UpdateControls();
        }


        #region Events handler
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
        /// Disabled checkboxes do not receive mouse clicks, so the click reaches the panel instead.
        /// Its location is hit-tested against each child's Bounds, which share the panel's
        /// coordinate space.
        /// </summary>
        private void OnTaskInfoPanelMouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                // the control user selected
                Control control = m_taskInfoPanel.Controls.OfType<Control>().FirstOrDefault(c => c.Bounds.Contains(e.Location));
                // A click on a disabled field switches to the selected mode. The box stays
                // disabled if MapInfo lacks that field.
                if (control != null && !control.Enabled)
                {
                    m_selectedTaskInfoButton.Checked = true;
                    // If the radio button was already checked, setting Checked raises no event, so
                    // this explicit call ensures the refresh.
                    UpdateControls();
                }
            }
        }
        #endregion


        #region Initialize
        private void InitializeResources()
        {
            // header panel
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);

            // duration unit
            PopulateDurationUnitComboBox();
        }


        /// <summary>
        /// Cutomize controls images , because of localization issue.
        /// </summary>
        private void UpdateControlImages()
        {
            // Layout is suspended on both the page and the panel while the images change, then
            // resumed in reverse order.
            using (new Elnerex.UI.RAIIGuard(() =>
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
                var images = AssetsManager.GetTaskInfoSmallImages();

                // The image list order differs from the panel layout: index 2 is resources and 3
                // is milestone, while the panel places milestone above resources.
                ExportWizardUtils.SetupImage(m_taskPriorityBox, images.Images[0]);
                ExportWizardUtils.SetupImage(m_taskProgressBox, images.Images[1]);
                ExportWizardUtils.SetupImage(m_taskResourcesBox, images.Images[2]);
                ExportWizardUtils.SetupImage(m_taskMilestoneBox, images.Images[3]);
                ExportWizardUtils.SetupImage(m_taskCostsBox, images.Images[4]);
                ExportWizardUtils.SetupImage(m_taskStartDateBox, images.Images[5]);
                ExportWizardUtils.SetupImage(m_taskDueDateBox, images.Images[6]);
                ExportWizardUtils.SetupImage(m_taskDurationBox, images.Images[7]);
                ExportWizardUtils.SetupImage(m_taskEffortBox, images.Images[8]);
                ExportWizardUtils.SetupImage(m_taskDependencyBox, images.Images[9]);
            }
        }
        #endregion


        private void UpdateControls()
        {
            // Skipped during UpdateData's load, so it never evaluates a mix of old and new control
            // states.
            if (m_updatingData)
            {
                return;
            }

            bool isAllTaskInfo = m_allTaskInfoButton.Checked;
            bool isCustom = m_selectedTaskInfoButton.Checked;

            // For example, in the selected mode with MapInfo.TaskEffort false, the effort box is
            // disabled while the priority box may still be enabled. In All or None mode every
            // field box is disabled.
            m_taskPriorityBox.Enabled = isCustom && Settings.MapInfo.TaskPriority;
            m_taskProgressBox.Enabled = isCustom && Settings.MapInfo.TaskProrgess;
            m_taskMilestoneBox.Enabled = isCustom && Settings.MapInfo.TaskMilestone;
            m_taskResourcesBox.Enabled = isCustom && Settings.MapInfo.TaskResources;
            m_taskStartDateBox.Enabled = isCustom && Settings.MapInfo.TaskStartDate;
            m_taskDueDateBox.Enabled = isCustom && Settings.MapInfo.TaskDueDate;
            m_taskDurationBox.Enabled = isCustom && Settings.MapInfo.TaskDuration;
            m_taskEffortBox.Enabled = isCustom && Settings.MapInfo.TaskEffort;
            m_taskDependencyBox.Enabled = isCustom && Settings.MapInfo.TaskDependency;
            m_taskCostsBox.Enabled = isCustom && Settings.MapInfo.TaskCosts;

            // task costs information may be hidden
            m_taskCostsBox.Visible = Settings.MapInfo.TasksCostsVisible;

            bool isSupportGraphics = ExportWizardUtils.IsSupportGraphics(Format);
            m_graphicalTaskExportBox.Visible = isSupportGraphics;
            // Graphical export is enabled only if priority or progress would be exported. For
            // example, All mode with MapInfo.TaskPriority true enables it. Selected mode with both
            // the priority and progress boxes unchecked disables it.
            m_graphicalTaskExportBox.Enabled = 
                (Settings.MapInfo.TaskPriority && (isAllTaskInfo || (isCustom && m_taskPriorityBox.Checked))) || 
                (Settings.MapInfo.TaskProrgess && (isAllTaskInfo || (isCustom && m_taskProgressBox.Checked)));

            // Enabled in All mode, or when duration or effort is both enabled and checked. In None
            // mode the field boxes are disabled, so the combo box is too.
            m_DurationUnitComboBox.Enabled = isAllTaskInfo || (m_taskDurationBox.Enabled && m_taskDurationBox.Checked) || (m_taskEffortBox.Enabled && m_taskEffortBox.Checked);
        }


        private void PopulateDurationUnitComboBox()
        {
            // Tuple exposes Item1 and Item2 as properties, which the binding uses for the value
            // and the display text.
            var items = new Tuple<TaskDurationUnit, string>[]
            {
                Tuple.Create(TaskDurationUnit.AutoScale, Resources.TaskDurationUnit_Auto),
                Tuple.Create(TaskDurationUnit.Minutes, Resources.TaskDurationUnit_Minutes),
                Tuple.Create(TaskDurationUnit.Hours, Resources.TaskDurationUnit_Hours),
                Tuple.Create(TaskDurationUnit.Workdays, Resources.TaskDurationUnit_Workdays),
                Tuple.Create(TaskDurationUnit.Weeks, Resources.TaskDurationUnit_Weeks),
                Tuple.Create(TaskDurationUnit.Months, Resources.TaskDurationUnit_Months),
            };

            m_DurationUnitComboBox.DataSource = items;
            m_DurationUnitComboBox.DisplayMember = "Item2";
            m_DurationUnitComboBox.ValueMember = "Item1";

            // set default selected
            m_DurationUnitComboBox.SelectedValue = TaskDurationUnit.Workdays;
        }

      
    }
}
