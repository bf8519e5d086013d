// Written for the build: the member of TopicUpdater its file calls that the first commit lacks, from its callers.
namespace TelmeTro.Commands
{
    public partial class TopicUpdater
    {
        /// <summary>Updates the topic from its item in one host transaction (PerformUpdate ends the command).</summary>
        private void transactionPerformUpdate()
        {
            MMUtils.ExecuteMMTransaction(_itemTopicDocument, TelmeTro.UndoCaption_RefreshMapPart, PerformUpdate);
        }
    }
}
