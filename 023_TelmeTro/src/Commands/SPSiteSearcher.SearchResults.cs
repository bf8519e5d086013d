// Written for the build: the member of SPSiteSearcher its file calls that the first commit lacks, from its callers.
namespace TelmeTro.Commands
{
    public partial class SPSiteSearcher
    {
        /// <summary>The search results arrive as topics of the map part in one host transaction; this command
        /// ends in aTopicSetUpdater_ExecutionFinished.</summary>
        private void processSearchResults(Data.SPSiteSearchResults searchResults)
        {
            string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
            _topicSetUpdater = new TopicSetUpdater(searchResults, null, _refreshContext, cmdReporterKeyPath, ref _errors);
            _topicSetUpdater.ExecutionFinished += aTopicSetUpdater_ExecutionFinished;
            MMUtils.ExecuteMMTransaction(_refreshContext.TargetTopic.Document, TelmeTro.UndoCaption_RefreshMapPart, _topicSetUpdater.Execute);
        }
    }
}
