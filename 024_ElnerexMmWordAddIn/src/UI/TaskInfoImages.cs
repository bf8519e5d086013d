namespace Elnerex.MmWordAddIn.UI
{
    /// <summary>
    /// Defines the images for the task info.
    /// </summary>
    internal enum TaskInfoImages
    {
        /// <summary>
        /// Values follow declaration order from 0, so Dependency is 9.
        /// </summary>
        Priority,
        Progress,
        Resources,
        Milestone,
        Cost,
        StartDate,
        DueDate,
        Duration,
        Effort,
        Dependency
    }
}
