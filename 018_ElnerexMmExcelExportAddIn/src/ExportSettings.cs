namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Holds the export options with their defaults: pivot layout, with header row, task info, task
    /// effort and floating topics on and custom properties off. Subclasses and the export command
    /// read these properties to shape the output.
    /// </summary>
    internal class ExportSettings
    {
        public ExportSettings()
        {
            this.LayoutType = LayoutType.PivotLayout;
            this.AddHeader = true;
            this.AddTaskInfo = true;
            this.AddCustomProperties = false;
            this.IncludeTaskEffort = true;
            this.LayoutType = LayoutType.PivotLayout;
            this.AddHeader = true;
            this.AddTaskInfo = true;
            this.AddCustomProperties = false;
            this.IncludeTaskEffort = true;
            this.IncludeFloatingTopics = true;
        }

        public LayoutType LayoutType { get; set; }

        public bool AddHeader { get; set; }

        public bool AddTaskInfo { get; set; }

        public bool AddCustomProperties { get; set; }

        public bool IncludeTaskEffort { get; set; }
        public bool IncludeFloatingTopics { get; set; }
    }
}
