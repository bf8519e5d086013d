/*
 * Enumerates template style items with consecutive explicit values from 0 to 14.
 */
namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Defines the style items of a template.
    /// </summary>
    internal enum TemplateStyleItem
    {
        CentralTopic = 0,
        Notes = 1,
        TopicInfo = 2,
        FloatingTopics = 3,
        Callouts = 4,
        Comments = 5,
        /// <summary>
        /// Topic levels take values 6 to 14, so level n has value n + 5; for example, TopicLevel1
        /// is 6.
        /// </summary>
        TopicLevel1 = 6,
        TopicLevel2 = 7,
        TopicLevel3 = 8,
        TopicLevel4 = 9,
        TopicLevel5 = 10,
        TopicLevel6 = 11,
        TopicLevel7 = 12,
        TopicLevel8 = 13,
        TopicLevel9 = 14
    }
}
