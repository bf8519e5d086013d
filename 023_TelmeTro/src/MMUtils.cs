// Written for the build: a class the part's files call that the first commit lacks, from its callers.
namespace TelmeTro
{
    public static partial class MMUtils
    {
        /// <summary>The map-part topic variations (business-topic states) a map part shows.</summary>
        /// <summary>Matches a grouping topic by the definition string it stores (TopicAttrs.GroupingDefinition).</summary>
        public class GroupingDefinitionComparer
        {
            public bool Matches(Elnerex.MindManager.Interop.Topic topic, string definition)
            {
                return MMHelpers.MMTopic.GetTopicAttrVal(topic, MMHelpers.MMTopic.TopicAttrs.GroupingDefinition) == definition;
            }
        }

        public enum SPMapPartVariation { None, Normal, Busy, Waiting, Cancel, Error, Deleted }
    }
}
