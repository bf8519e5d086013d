/*
 * Enumerates kinds of imported item with consecutive explicit values from 0 to 30; Unknown is 0,
 * so it is the default.
 */
namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the types of imported items.
    /// </summary>
    internal enum ImportType
    {
        Unknown = 0,
        Empty = 1,
        CentralTopic = 2,
        Topic = 3,
        Floating = 4,
        Callout = 5,
        CalloutSubtopic = 6,
        TopicImage = 7,
        Relationship = 8,
        Hyperlink = 9,
        Misc = 10,
        /// <summary>
        /// Same-named members of CustomStyle have other values (Notes is 11 here and 14 there), so
        /// converting between the two must go by name, not by number.
        /// </summary>
        Notes = 11,
        Dependency = 12,
        StartDate = 13,
        EndDate = 14,
        Priority = 15,
        Progress = 16,
        Duration = 17,
        Effort = 18,
        Resource = 19,
        Milestone = 20,
        Comment = 21,
        CommentContent = 22,
        CommentHeader = 23,
        Attachments = 24,
        Tag = 25,
        GeneralCost = 26,
        ResourceCost = 27,
        TotalCost = 28,
        Property = 29,
        Icon = 30
    }
}
