/*
 * Deletes the topics whose GUIDs are the keys of a hashtable below a parent topic, by queuing one
 * TopicDeletor sub-command per key on the base command queue. Execute looks up the parent topic in
 * the document by GUID, then triageTopicsForDeletion builds the deleters and either runs them or
 * ends the command at once when there is nothing to delete. The parent topic's COM reference is
 * kept in a field until it is released, either on error or when the command is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elnerex;
using Elnerex.MindManager.Interop;
using TelmeTro.MMHelpers;
using TelmeTro.Data;
using DraraVan.Connectors;
using TelmeTro.SiteConnections;

namespace TelmeTro.Commands
{
  /// <summary>
  /// Queues the deletion of the SharePoint topics below a parent topic.
  /// </summary>
  internal class TopicDeleteQueue : SPCommandQueue
  {
	/// <summary>
	/// Copied onto each TopicDeletor as it is created, so it must be set before Execute to affect
	/// the queued deleters.
	/// </summary>
	public bool OnlyMarkAsDeleted { get; set; } = true;

	public TopicDeleteQueue(SyncDefinition syncDef, string parentTopicGuid, Hashtable spTopicGuids,
		SortedList<string, List<string>> listsSynchronized, bool checkListSuccess,
		string reporterKeyPath, ref CommandErrors errors)
		: base(reporterKeyPath, ref errors)
	{
	  _serialExecution = true;
	  _logCmdNamd = "TOPDELQ";
	  _parentTopicGuid = parentTopicGuid;
	  _spTopicGuids = spTopicGuids;
	  _listsSynchronized = listsSynchronized;
	  _checkListSuccess = checkListSuccess;
	  _syncDef = syncDef;
	}

	public void Execute(IDocument doc)
	{
	  try
	  {
		base.startExecution();
		// The found topic stays referenced in _parentTopic until disposeParentTopic releases it.
		_parentTopic = (Topic)doc.Range(MmRange.mmRangeAllTopics, true).FindByGuid(_parentTopicGuid);
		triageTopicsForDeletion(doc, _parentTopic, _spTopicGuids, _listsSynchronized, _checkListSuccess);
	  }
	  catch (Exception ex)
	  {
		// On failure the parent topic is released here at once rather than waiting for dispose.
		this.handleError(TelmeTro.ErrMsg_DeleteSPTopics + "  " + ex.Message, (SharePointContext)null, true, false);
		this.disposeParentTopic();
	  }
	  finally
	  {
		//This is necessary because ExecuteMMTransaction may keep a reference open to this until it cleans up
		_spTopicGuids = null;
		_listsSynchronized = null;
	  }
	}

	private void triageTopicsForDeletion(IDocument doc, Topic parentTopic,
		Hashtable spTopicGuids, SortedList<string, List<string>> listsSynchronized, bool checkListSuccess)
	{
	  string reporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);

	  if (spTopicGuids != null)
	  {
		// Only the keys are read; each key is one topic GUID and yields one deleter, so three keys
		// queue three deleters.
		foreach (string topicGuid in spTopicGuids.Keys)
		{
		  TopicDeletor tDelete = new TopicDeletor(_syncDef, doc, parentTopic.Guid, topicGuid,
			  listsSynchronized, checkListSuccess, reporterKeyPath, ref _errors) { OnlyMarkAsDeleted = OnlyMarkAsDeleted };
		  base.addToCommandQueue(tDelete);
		}
	  }
	  // A null or empty GUID set queues nothing, so the command reports Successful without running
	  // any sub-commands.
	  if (base.CommandCount > 0)
	  {
		base.executeSubCommands();
	  }
	  else
	  {
		base.endExecution(CommandResult.Successful);
	  }
	}

	protected override void dispose()
	{
	  base.dispose();
	  this.disposeParentTopic();
	}

	private void disposeParentTopic()
	{
	  ComUtilities.Release(_parentTopic);
	  _parentTopic = null;
	}

	private string _parentTopicGuid = string.Empty;
	private Hashtable _spTopicGuids;
	private SortedList<string, List<string>> _listsSynchronized;
	private Elnerex.MindManager.Interop.Topic _parentTopic = null;
	private SyncDefinition _syncDef;
	private bool _checkListSuccess = true;

  }
}
