// Written for the build: the member of SyncDefinition the part's files call that the first commit lacks, from its callers.
using Elnerex.MindManager.Interop;

namespace TelmeTro.Data
{
  public partial class SyncDefinition
  {
	/// <summary>
	/// Stores the definition's XML with the topic, in a host transaction when asked (SyncDefStorage finds
	/// the topic again inside it). Unless forced, a topic that already holds the same XML is left alone.
	/// </summary>
	public static bool StoreWithTopic(Topic aTopic, SyncDefinition syncDef, bool useTransaction, bool force)
	{
	  if (!force && MMHelpers.MMTopic.GetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.SyncDefinition) == GetXML(syncDef))
	  {
		return true;
	  }
	  if (!useTransaction)
	  {
		return SyncDefStorage.StoreSyncDef(aTopic, syncDef);
	  }
	  var storage = new SyncDefStorage(aTopic.Guid, syncDef);
	  Transaction transaction = aTopic.Document.NewTransaction(TelmeTro.UndoCaption_StoreSharePointSettings);
	  transaction.Execute += (Document doc) => storage.Execute(doc);
	  transaction.Start();
	  return true;
	}
  }
}
