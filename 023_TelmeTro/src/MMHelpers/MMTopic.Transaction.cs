// Written for the build: the members of MMTopic the part's files call that the first commit lacks, from their callers.
using Elnerex.MindManager.Interop;

namespace TelmeTro.MMHelpers
{
    public static partial class MMTopic
    {
        /// <summary>Runs the callback on the topic inside one host transaction (one undo step with the caption).</summary>
        public static void PerformTopicTransaction(Topic aTopic, TopicCallback callback, object[] parameters, string undoCaption)
        {
            Transaction transaction = aTopic.Document.NewTransaction(undoCaption);
            transaction.Execute += (Document doc) => callback(aTopic, parameters);
            transaction.Start();
        }
    }
}
