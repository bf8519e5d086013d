// Written for the build: the members of MapPartSynchronizer its file calls that the first commit lacks, from its callers.
using Elnerex.MindManager.Interop;

namespace TelmeTro.Commands
{
   public partial class MapPartSynchronizer
   {
      /// <summary>
      /// The map part's topics whose items did not come back are checked on SharePoint (for list map parts
      /// only those of lists read successfully) and marked deleted; topicDeletions_ExecutionFinished goes on.
      /// </summary>
      private void handleTopicDeletions(bool checkListSuccess)
      {
         string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
         _topicDeletions = new TopicDeleteQueue(_refreshContext.SyncDef, _spaiMapPartGuid, _refreshContext.OrphanedTopicSet,
            _spSynchronizer?.ListsSynchronized, checkListSuccess, cmdReporterKeyPath, ref _errors);
         _topicDeletions.ExecutionFinished += topicDeletions_ExecutionFinished;
         MMUtils.ExecuteMMTransaction(getMap(), TelmeTro.UndoCaption_TopicDelete, _topicDeletions.Execute);
      }

      /// <summary>
      /// Finishes the map part (its state, refresh date, "no matches" topic) in one host transaction; this
      /// command ends with the finisher's result.
      /// </summary>
      private void summarizeRefresh()
      {
         if (_refreshContext.TargetTopic == null)
         {
            _refreshContext.TargetTopic = getMapPart();
         }
         string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
         MapPartFinisher finisher = (_spSynchronizer == null && _cancelled)
            ? new MapPartFinisher(CommandResult.Cancelled, _refreshContext, cmdReporterKeyPath, ref _errors)
            : new MapPartFinisher(_spSynchronizer, _refreshContext, cmdReporterKeyPath, ref _errors);
         finisher.ExecutionFinished += (sender) => endExecution(finisher.Result);
         MMUtils.ExecuteMMTransaction(getMap(), TelmeTro.UndoCaption_RefreshMapPart, finisher.Execute);
      }
   }
}
