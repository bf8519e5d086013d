/*
 * Enumerates custom document style identifiers with consecutive explicit values from 0 to 46.
 */
namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the custom document styles.
    /// </summary>
    internal enum CustomStyle
    {
        /// <summary>
        /// None is 0, so it is the default value of any unassigned CustomStyle field.
        /// </summary>
        None = 0,
        TopicInfo = 1,
        CentralTopic = 2,
        /// <summary>
        /// Topic levels 1 to 9 take values 3 to 11, so level n has value n + 2; for example,
        /// TopicLevel4 is 6.
        /// </summary>
        TopicLevel1 = 3,
        TopicLevel2 = 4,
        TopicLevel3 = 5,
        TopicLevel4 = 6,
        TopicLevel5 = 7,
        TopicLevel6 = 8,
        TopicLevel7 = 9,
        TopicLevel8 = 10,
        TopicLevel9 = 11,
        FloatingTopic = 12,
        MapGraphics = 13,
        Notes = 14,
        Hyperlink = 15,
        Relationship = 16,
        Dependency = 17,
        StartDate = 18,
        EndDate = 19,
        Duration = 20,
        Effort = 21,
        Progress = 22,
        Priority = 23,
        Resource = 24,
        Milestone = 25,
        Category = 26,
        CommentHeader = 27,
        CommentContent = 28,
        Attachments = 29,
        Tag = 30,
        TopicImage = 31,
        GeneralCost = 32,
        ResourceCost = 33,
        TotalCost = 34,
        Property = 35,
        Icon = 36,
        Callout = 37,
        /// <summary>
        /// Callout levels 1 to 9 take values 38 to 46, so level n has value n + 37; for example,
        /// CalloutLevel1 is 38.
        /// </summary>
        CalloutLevel1 = 38,
        CalloutLevel2 = 39,
        CalloutLevel3 = 40,
        CalloutLevel4 = 41,
        CalloutLevel5 = 42,
        CalloutLevel6 = 43,
        CalloutLevel7 = 44,
        CalloutLevel8 = 45,
        CalloutLevel9 = 46
    }
}
