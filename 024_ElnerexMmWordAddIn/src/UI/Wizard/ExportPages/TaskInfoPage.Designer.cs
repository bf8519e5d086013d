namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  partial class TaskInfoPage
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskInfoPage));
      this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_headerLabel = new System.Windows.Forms.Label();
      this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_allTaskInfoButton = new System.Windows.Forms.RadioButton();
      this.m_noneTaskInfoButton = new System.Windows.Forms.RadioButton();
      this.m_selectedTaskInfoButton = new System.Windows.Forms.RadioButton();
      this.m_taskInfoPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_taskPriorityBox = new System.Windows.Forms.CheckBox();
      this.m_taskProgressBox = new System.Windows.Forms.CheckBox();
      this.m_taskMilestoneBox = new System.Windows.Forms.CheckBox();
      this.m_taskResourcesBox = new System.Windows.Forms.CheckBox();
      this.m_taskStartDateBox = new System.Windows.Forms.CheckBox();
      this.m_taskDueDateBox = new System.Windows.Forms.CheckBox();
      this.m_taskDurationBox = new System.Windows.Forms.CheckBox();
      this.m_taskEffortBox = new System.Windows.Forms.CheckBox();
      this.m_taskCostsBox = new System.Windows.Forms.CheckBox();
      this.m_taskDependencyBox = new System.Windows.Forms.CheckBox();
      this.m_DurationUnitPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_DurationUnitLabel = new System.Windows.Forms.Label();
      this.m_DurationUnitComboBox = new System.Windows.Forms.ComboBox();
      this.m_headerPanel.SuspendLayout();
      this.m_contentPanel.SuspendLayout();
      this.m_taskInfoPanel.SuspendLayout();
      this.m_DurationUnitPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_headerPanel
      // 
      resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
      this.m_headerPanel.Controls.Add(this.m_headerLabel);
      this.m_headerPanel.Name = "m_headerPanel";
      // 
      // m_headerLabel
      // 
      resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
      this.m_headerLabel.Name = "m_headerLabel";
      // 
      // m_contentPanel
      // 
      resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
      this.m_contentPanel.Controls.Add(this.m_allTaskInfoButton, 0, 0);
      this.m_contentPanel.Controls.Add(this.m_noneTaskInfoButton, 0, 1);
      this.m_contentPanel.Controls.Add(this.m_selectedTaskInfoButton, 0, 2);
      this.m_contentPanel.Controls.Add(this.m_taskInfoPanel, 0, 3);
      this.m_contentPanel.Controls.Add(this.m_DurationUnitPanel, 0, 4);
      this.m_contentPanel.Name = "m_contentPanel";
      // 
      // m_allTaskInfoButton
      // 
      resources.ApplyResources(this.m_allTaskInfoButton, "m_allTaskInfoButton");
      this.m_allTaskInfoButton.Name = "m_allTaskInfoButton";
      this.m_allTaskInfoButton.TabStop = true;
      this.m_allTaskInfoButton.UseVisualStyleBackColor = true;
      this.m_allTaskInfoButton.CheckedChanged += new System.EventHandler(this.OnTaskIncludedTypeChanged);
      // 
      // m_noneTaskInfoButton
      // 
      resources.ApplyResources(this.m_noneTaskInfoButton, "m_noneTaskInfoButton");
      this.m_noneTaskInfoButton.Name = "m_noneTaskInfoButton";
      this.m_noneTaskInfoButton.TabStop = true;
      this.m_noneTaskInfoButton.UseVisualStyleBackColor = true;
      this.m_noneTaskInfoButton.CheckedChanged += new System.EventHandler(this.OnTaskIncludedTypeChanged);
      // 
      // m_selectedTaskInfoButton
      // 
      resources.ApplyResources(this.m_selectedTaskInfoButton, "m_selectedTaskInfoButton");
      this.m_selectedTaskInfoButton.Name = "m_selectedTaskInfoButton";
      this.m_selectedTaskInfoButton.TabStop = true;
      this.m_selectedTaskInfoButton.UseVisualStyleBackColor = true;
      this.m_selectedTaskInfoButton.CheckedChanged += new System.EventHandler(this.OnTaskIncludedTypeChanged);
      // 
      // m_taskInfoPanel
      // 
      resources.ApplyResources(this.m_taskInfoPanel, "m_taskInfoPanel");
      this.m_taskInfoPanel.Controls.Add(this.m_taskPriorityBox, 0, 0);
      this.m_taskInfoPanel.Controls.Add(this.m_taskProgressBox, 0, 1);
      this.m_taskInfoPanel.Controls.Add(this.m_taskMilestoneBox, 0, 2);
      this.m_taskInfoPanel.Controls.Add(this.m_taskResourcesBox, 0, 3);
      this.m_taskInfoPanel.Controls.Add(this.m_taskStartDateBox, 2, 0);
      this.m_taskInfoPanel.Controls.Add(this.m_taskDueDateBox, 2, 1);
      this.m_taskInfoPanel.Controls.Add(this.m_taskDurationBox, 2, 2);
      this.m_taskInfoPanel.Controls.Add(this.m_taskEffortBox, 2, 3);
      this.m_taskInfoPanel.Controls.Add(this.m_taskCostsBox, 4, 1);
      this.m_taskInfoPanel.Controls.Add(this.m_taskDependencyBox, 4, 0);
      this.m_taskInfoPanel.Name = "m_taskInfoPanel";
      this.m_taskInfoPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTaskInfoPanelMouseClick);
      // 
      // m_taskPriorityBox
      // 
      resources.ApplyResources(this.m_taskPriorityBox, "m_taskPriorityBox");
      this.m_taskPriorityBox.Name = "m_taskPriorityBox";
      this.m_taskPriorityBox.UseVisualStyleBackColor = true;
      this.m_taskPriorityBox.CheckedChanged += new System.EventHandler(this.OnTaskPriorityChanged);
      // 
      // m_taskProgressBox
      // 
      resources.ApplyResources(this.m_taskProgressBox, "m_taskProgressBox");
      this.m_taskProgressBox.Name = "m_taskProgressBox";
      this.m_taskProgressBox.UseVisualStyleBackColor = true;
      this.m_taskProgressBox.CheckedChanged += new System.EventHandler(this.OnTaskProgressChanged);
      // 
      // m_taskMilestoneBox
      // 
      resources.ApplyResources(this.m_taskMilestoneBox, "m_taskMilestoneBox");
      this.m_taskMilestoneBox.Name = "m_taskMilestoneBox";
      this.m_taskMilestoneBox.UseVisualStyleBackColor = true;
      // 
      // m_taskResourcesBox
      // 
      resources.ApplyResources(this.m_taskResourcesBox, "m_taskResourcesBox");
      this.m_taskResourcesBox.Name = "m_taskResourcesBox";
      this.m_taskResourcesBox.UseVisualStyleBackColor = true;
      // 
      // m_taskStartDateBox
      // 
      resources.ApplyResources(this.m_taskStartDateBox, "m_taskStartDateBox");
      this.m_taskStartDateBox.Name = "m_taskStartDateBox";
      this.m_taskStartDateBox.UseVisualStyleBackColor = true;
      // 
      // m_taskDueDateBox
      // 
      resources.ApplyResources(this.m_taskDueDateBox, "m_taskDueDateBox");
      this.m_taskDueDateBox.Name = "m_taskDueDateBox";
      this.m_taskDueDateBox.UseVisualStyleBackColor = true;
      // 
      // m_taskDurationBox
      // 
      resources.ApplyResources(this.m_taskDurationBox, "m_taskDurationBox");
      this.m_taskDurationBox.Name = "m_taskDurationBox";
      this.m_taskDurationBox.UseVisualStyleBackColor = true;
      this.m_taskDurationBox.CheckStateChanged += new System.EventHandler(this.OnTaskDurationChanged);
      // 
      // m_taskEffortBox
      // 
      resources.ApplyResources(this.m_taskEffortBox, "m_taskEffortBox");
      this.m_taskEffortBox.Name = "m_taskEffortBox";
      this.m_taskEffortBox.UseVisualStyleBackColor = true;
      this.m_taskEffortBox.CheckedChanged += new System.EventHandler(this.OnTaskEffortChanged);
      // 
      // m_taskCostsBox
      // 
      resources.ApplyResources(this.m_taskCostsBox, "m_taskCostsBox");
      this.m_taskCostsBox.Name = "m_taskCostsBox";
      this.m_taskCostsBox.UseVisualStyleBackColor = true;
      // 
      // m_taskDependencyBox
      // 
      resources.ApplyResources(this.m_taskDependencyBox, "m_taskDependencyBox");
      this.m_taskDependencyBox.Name = "m_taskDependencyBox";
      this.m_taskDependencyBox.UseVisualStyleBackColor = true;
      // 
      // m_DurationUnitPanel
      // 
      resources.ApplyResources(this.m_DurationUnitPanel, "m_DurationUnitPanel");
      this.m_DurationUnitPanel.Controls.Add(this.m_DurationUnitLabel);
      this.m_DurationUnitPanel.Controls.Add(this.m_DurationUnitComboBox);
      this.m_DurationUnitPanel.Name = "m_DurationUnitPanel";
      // 
      // m_DurationUnitLabel
      // 
      resources.ApplyResources(this.m_DurationUnitLabel, "m_DurationUnitLabel");
      this.m_DurationUnitLabel.Name = "m_DurationUnitLabel";
      // 
      // m_DurationUnitComboBox
      // 
      resources.ApplyResources(this.m_DurationUnitComboBox, "m_DurationUnitComboBox");
      this.m_DurationUnitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_DurationUnitComboBox.FormattingEnabled = true;
      this.m_DurationUnitComboBox.Name = "m_DurationUnitComboBox";
      // 
      // TaskInfoPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_contentPanel);
      this.Controls.Add(this.m_headerPanel);
      this.Name = "TaskInfoPage";
      this.m_headerPanel.ResumeLayout(false);
      this.m_headerPanel.PerformLayout();
      this.m_contentPanel.ResumeLayout(false);
      this.m_contentPanel.PerformLayout();
      this.m_taskInfoPanel.ResumeLayout(false);
      this.m_taskInfoPanel.PerformLayout();
      this.m_DurationUnitPanel.ResumeLayout(false);
      this.m_DurationUnitPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
    private System.Windows.Forms.Label m_headerLabel;
    private System.Windows.Forms.TableLayoutPanel m_contentPanel;
    private System.Windows.Forms.RadioButton m_allTaskInfoButton;
    private System.Windows.Forms.RadioButton m_noneTaskInfoButton;
    private System.Windows.Forms.RadioButton m_selectedTaskInfoButton;
    private System.Windows.Forms.TableLayoutPanel m_taskInfoPanel;
    private System.Windows.Forms.CheckBox m_taskPriorityBox;
    private System.Windows.Forms.CheckBox m_taskProgressBox;
    private System.Windows.Forms.CheckBox m_taskMilestoneBox;
    private System.Windows.Forms.CheckBox m_taskResourcesBox;
    private System.Windows.Forms.CheckBox m_taskStartDateBox;
    private System.Windows.Forms.CheckBox m_taskDueDateBox;
    private System.Windows.Forms.CheckBox m_taskDurationBox;
    private System.Windows.Forms.CheckBox m_taskEffortBox;
    private System.Windows.Forms.CheckBox m_taskDependencyBox;
    private System.Windows.Forms.CheckBox m_taskCostsBox;
    private System.Windows.Forms.FlowLayoutPanel m_DurationUnitPanel;
    private System.Windows.Forms.ComboBox m_DurationUnitComboBox;
    private System.Windows.Forms.Label m_DurationUnitLabel;
  }
}
