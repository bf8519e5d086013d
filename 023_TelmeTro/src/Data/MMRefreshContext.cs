/*
 * Carries the state of one refresh pass: the sync definition, target topic, option flags and three
 * topic sets keyed by topic. Assigning OriginalTopicSet resets the refreshed set to empty and
 * copies every original entry into the orphaned set. Each TopicRefreshed call then moves one key
 * from orphaned to refreshed, so after the pass the orphaned set holds only topics that were never
 * reported as refreshed. OriginalTopicSet must be assigned before TopicRefreshed is called, since
 * the orphaned set is null until then.
 */
using System;
using System.Collections;
using Elnerex.MindManager.Interop;

namespace TelmeTro.Data
{

	[Serializable]
	public class MMRefreshContext
	{

	  private SyncDefinition _syncDef = null;
	  private Topic _targetTopic = null;
	  private Hashtable _originalTopicSet = null;
	  private Hashtable _refreshedTopicSet = null;
	  private Hashtable _orphanedTopicSet = null;
	  private bool _isImport = false;
	  private bool _collapseTopics = false;

	  private GroupingSet _syncGroupings = null;
	  private bool _contentSearchFoundItems = false;

	  public bool ContentSearchFoundItems
	  {
		get { return _contentSearchFoundItems; }
		set { _contentSearchFoundItems = value; }
	  }

	  public GroupingSet SyncGroupings
	  {
		get { return _syncGroupings; }
		set { _syncGroupings = value; }
	  }

	  public SyncDefinition SyncDef
	  {
		get { return _syncDef; }
		set { _syncDef = value; }
	  }
	  public Topic TargetTopic
	  {
		get { return _targetTopic; }
		set { _targetTopic = value; }
	  }

	  public bool IsImport
	  {
		get { return _isImport; }
		set { _isImport = value; }
	  }

	  public bool CollapseTopics
	  {
		get { return _collapseTopics; }
		set { _collapseTopics = value; }
	  }

	  public Hashtable OriginalTopicSet
	  {
		get { return _originalTopicSet; }
		set
		{
		  _originalTopicSet = value;
		  // need an orphan and refreshed set that returns initialized
		  _refreshedTopicSet = new Hashtable();
		  // The copy means later removals from the orphaned set leave the original set untouched;
		  // for original {a, b, c}, TopicRefreshed("b") leaves refreshed {b} and orphaned {a, c}.
		  _orphanedTopicSet = new Hashtable(value);
		}
	  }

	  public Hashtable RefreshedTopicSet
	  {
		get { return _refreshedTopicSet; }
	  }
	  public Hashtable OrphanedTopicSet
	  {
		get { return _orphanedTopicSet; }
	  }

	  public void TopicRefreshed(string key)
	  {
		// Keys not in the orphaned set, including ones already moved by an earlier call, are
		// ignored.
		if (_orphanedTopicSet.ContainsKey(key))
		{
		  _refreshedTopicSet[key] = _orphanedTopicSet[key];
		  _orphanedTopicSet.Remove(key);
		}
	  }
	}
}
