// Written for the build: the member of SPListSynchronizer its file calls that the first commit lacks, from its callers.
using DraraVan.Connectors;

namespace TelmeTro.Commands
{
   public partial class SPListSynchronizer
   {
      /// <summary>The list's items have been read: the map part's topics are updated from them in one host
      /// transaction; this command ends with the topic updater.</summary>
      private void processRetrievedList(List spList)
      {
         string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
         var topicSetUpdater = new TopicSetUpdater(spList, MMSPTranslator.GetFieldSwithes(spList), _refreshContext, cmdReporterKeyPath, ref _errors);
         topicSetUpdater.ExecutionFinished += (sender) => endExecution(topicSetUpdater.Result);
         MMUtils.ExecuteMMTransaction(_refreshContext.TargetTopic.Document, TelmeTro.UndoCaption_RefreshList, topicSetUpdater.Execute);
      }
   }
}
