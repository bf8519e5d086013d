namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the types of data items that can be exported.
    /// </summary>
    public enum ExportDataItemType
    {
        /// <summary>
        /// A MindManager topic (central, main, sub, floating or callout).
        /// </summary>
        Topic,

        /// <summary>
        /// Priority on a topic.
        /// </summary>
        TaskPriority,
        
        /// <summary>
        /// Progress on a topic.
        /// </summary>
        TaskProgress,
        
        /// <summary>
        /// Start date on a topic.
        /// </summary>
        TaskStartDate,
        
        /// <summary>
        /// Due date on a topic.
        /// </summary>
        TaskDueDate,
        
        /// <summary>
        /// Duration on a topic.
        /// </summary>
        TaskDuration,
        
        /// <summary>
        /// Effort on a topic.
        /// </summary>
        TaskEffort,
        
        /// <summary>
        /// Milestone on a topic.
        /// </summary>
        TaskMilestone,
        
        /// <summary>
        /// Resource on a topic.
        /// </summary>
        TaskResource,
        
        /// <summary>
        /// Dependency on a topic.
        /// </summary>
        TaskDependency,

        /// <summary>
        /// General cost on a topic.
        /// </summary>
        TaskGeneralCost,

        /// <summary>
        /// Resource cost on a topic.
        /// </summary>
        TaskResourceCost,

        /// <summary>
        /// Total cost on a topic.
        /// </summary>
        TaskTotalCost,

        /// <summary>
        /// Property on a topic.
        /// </summary>
        Property,
        
        /// <summary>
        /// A tag on a topic.
        /// </summary>
        Tag,
        
        /// <summary>
        /// An icon on a topic.
        /// </summary>
        Icon,

        /// <summary>
        /// A hyperlink.
        /// </summary>
        Hyperlink,
        
        /// <summary>
        /// A relationship.
        /// </summary>
        Relationship,
        
        /// <summary>
        /// Notes for a topic.
        /// </summary>
        Notes,
        
        /// <summary>
        /// A comment for a topic.
        /// </summary>
        Comments,
        
        /// <summary>
        /// An attachment on a topic.
        /// </summary>
        Attachment,
        
        /// <summary>
        /// An image for a topic.
        /// </summary>
        Image,
        
        /// <summary>
        /// A callout.
        /// </summary>
        Callout
    }
}
