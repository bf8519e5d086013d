using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Elnerex;
using DraraVan.Connectors;
using Elnerex.MindManager.Interop;
using TelmeTro.SiteConnections;
using static DraraVan.Connectors.List;

namespace TelmeTro.Data
{
  /// <summary>
  /// A Simple pocket to store a few parameters within the attr binding
  /// mechanism of the MM API.
  /// </summary>
  [Serializable]
  public partial class SyncDefinition
  {
	private SyncDefinitionType _syncDefType;
	private GroupingManager.PreDefinedGroupingSet _groupings;
	private bool _includeSubSites = false;
	private bool _useSQLSearch = false;
	private bool _searchSiteOnly = true;
	private bool _allowEditSiteConnections = true;
	private bool _searchAllDefinedSites = false;

	//def type info
	private string _displayName = String.Empty;
	private string _customFilterXML = String.Empty;
	private string _summary = String.Empty;

	//site info
	private List<ListTypes> _objectTypes = new List<ListTypes>();
	private SPSiteConnections _siteConnections = new SPSiteConnections();

	//only megapt filters site info
	private List<SPSiteListView> _siteListViews = new List<SPSiteListView>();

	/// <summary>
	/// Minimum Constructor
	/// </summary>
	public SyncDefinition()
	{
	}

	/// <summary>
	/// Constructor constrained by the select of the sync def type as a mechanism to
	/// get things started.
	/// </summary>
	/// <param name="syncDefType"></param>
	public SyncDefinition(SyncDefinitionType syncDefType)
	{
	  // The display name from the type is a fallback; DisplayName returns a list-type label
	  // whenever exactly one object type is selected.
	  _syncDefType = syncDefType;
	  _displayName = this.getDefaultSyncDefDisplayName(_syncDefType);

	  populateDefaultObjectTypes(_syncDefType);
	}

	public string DisplayName
	{
	  get
	  {
		// With zero or several object types, or a type without a label, the stored name is
		// returned.
		if (ObjectTypes != null && ObjectTypes.Count == 1)
		{
		  switch ((int)ObjectTypes[0])
		  {
			case (int)ListTypes.Calendar:
			return TelmeTro.Wiz_SelectListType_Calendar;

			case (int)ListTypes.Tasks:
			return TelmeTro.Wiz_SelectListType_Tasks;

			case (int)ListTypes.Issues:
			return TelmeTro.Wiz_SelectListType_Issues;

			case (int)ListTypes.Documents:
			return TelmeTro.Wiz_SelectListType_Docs;

			case (int)ListTypes.Images:
			return TelmeTro.Wiz_SelectListType_Images;

			case (int)ListTypes.Custom:
			return TelmeTro.Wiz_SelectListType_Custom;

			case (int)ListTypes.Announcements:
			return TelmeTro.Wiz_SelectListType_Announcements;

			case (int)ListTypes.Hyperlinks:
			return TelmeTro.Wiz_SelectListType_Links;
		  }
		}
		return _displayName;
	  }
	  set
	  {
		_displayName = value;
	  }
	}
	public string Summary
	{
	  get { return _summary; }
	  set { _summary = value; }
	}
	public string CustomFilterXML
	{
	  get { return _customFilterXML; }
	  set { _customFilterXML = value; }
	}
	/// <summary>
	/// Include Sub Sites During Synchronization? Used For Site Search Synch Type.
	/// </summary>
	public bool IncludeSubSites
	{
	  get { return _includeSubSites; }
	  set { _includeSubSites = value; }
	}

	/// <summary>
	/// Does this search need to use Content Search? Is too slow to use for most Site Searches so is false by default
	/// </summary>
	public bool UseSQLSearch
	{
	  get { return _useSQLSearch; }
	  set { _useSQLSearch = value; }
	}

	public bool SearchSiteOnly
	{
	  get { return _searchSiteOnly; }
	  set { _searchSiteOnly = value; }
	}

	public bool SearchAllDefinedSites
	{
	  get { return _searchAllDefinedSites; }
	  set { _searchAllDefinedSites = value; }
	}
	/// <summary>
	/// Can Site Connections be Edited?  Used For MapParts.
	/// </summary>
	public bool AllowEditSiteConnections
	{
	  get { return _allowEditSiteConnections; }
	  set { _allowEditSiteConnections = value; }
	}

	/// <summary>
	/// Sync Source from User's Perspective - List, Site Search, Other?
	/// </summary>
	public SyncDefinitionType SyncDefType
	{
	  get { return _syncDefType; }
	  set { _syncDefType = value; }
	}

	/// <summary>
	/// Used for list viewing selections
	/// </summary>
	public GroupingManager.PreDefinedGroupingSet PreDefinedGrouping
	{
	  get { return _groupings; }
	  set { _groupings = value; }
	}

	/// <summary>
	/// Selection of SharePoint List Types that will be gathered
	/// in settings that enable choice of mulitple list or site item types.
	/// </summary>
	public List<ListTypes> ObjectTypes
	{
	  get { return _objectTypes; }
	  set { _objectTypes = value; }
	}

	/// <summary>
	/// Site Connections included in the definition request - not all joined
	/// sites or may be redundant depending upon the inclusion of the search and or site tree paths.
	/// </summary>
	public SPSiteConnections SiteConnections
	{
	  get { return _siteConnections; }
	  set
	  {
		_siteConnections = value;
		this.setDisplayName();
	  }
	}

	public bool IncludesObjectType(ListTypes type)
	{
	  return _objectTypes.Contains(type);
	}

	/// <summary>
	/// Added support specifically for MapPart processing in which multiple lists can be selected.
	/// </summary>
	public List<SPSiteListView> SiteListViews
	{
	  get { return _siteListViews; }
	  set { _siteListViews = value; }
	}

	/// <summary>
	/// Read an input string in XML format and Deserialize it to
	/// produce a Sync Definition.
	/// </summary>
	public static SyncDefinition LoadXML(string xmlRepresentation)
	{
	  SyncDefinition myDef = new SyncDefinition();
	  StringReader sr = null;
	  try
	  {
		XmlSerializer xs = new XmlSerializer(myDef.GetType());
		sr = new StringReader(xmlRepresentation);
		myDef = (SyncDefinition)(xs.Deserialize(sr));

		//Special Logic To Deal With Upgrade Scenarios From MMSP2007 Defs
		if (myDef.SyncDefType != SyncDefinitionType.SharePointSearch &&
			myDef.SyncDefType != SyncDefinitionType.ImportCategories &&
			myDef.SyncDefType != SyncDefinitionType.ImportResources &&
			myDef.SyncDefType != SyncDefinitionType.SharePointList &&
			myDef.SyncDefType != SyncDefinitionType.SiteExplorer)
		{
		  myDef.SyncDefType = SyncDefinitionType.SharePointList;
		}
	  } //eof
	  finally
	  {
		if (sr != null)
		  sr.Close();
	  }
	  return (myDef);
	}

	/// <summary>
	/// Convert the specified sync Definition to xml format
	/// via the xml serializer
	/// </summary>
	public static string GetXML(global::TelmeTro.Data.SyncDefinition syncDef)
	{
	  string xml = string.Empty;
	  StringWriter sw = null;
	  try
	  {
		XmlSerializer xs = new XmlSerializer(syncDef.GetType());
		sw = new StringWriter();
		xs.Serialize(sw, syncDef);

		xml = sw.ToString();
	  }
	  finally
	  {
		if (sw != null)
		  sw.Close();
	  }
	  return (xml);
	}

	/// <summary>
	/// The query requested - if any - for SharePoint Query based List Filters
	/// </summary>
	public Query GetQuery()
	{
	  // Returns null when no filter XML is stored; malformed XML throws from LoadXml.
	  Query query = null;
	  if (!Utils.IsBlank(this.CustomFilterXML))
	  {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(this.CustomFilterXML);

		query = new Query(doc.DocumentElement) { SearchSiteOnly = this.SearchSiteOnly };
	  }
	  return (query);
	}

	/// <summary>
	/// The query requested - if any - for SharePoint Query based List Filters
	/// </summary>
	public void SetQuery(Query aQuery)
	{
	  // A null query clears the filter so GetQuery later returns null.
	  if (aQuery == null)
	  {
		_customFilterXML = String.Empty;
	  }
	  else
	  {
		_customFilterXML = aQuery.ToXml();
	  }
	}

	/// <summary>
	/// After possible edits, validate the list of selected SiteListViews based
	/// on the current site and list connection info.
	/// </summary>
	public void ValidateSiteListViews()
	{
	  // Walks backwards so RemoveAt does not shift entries that are still to be checked. Views
	  // whose site URL is no longer among the connections are dropped.
	  for (int i = _siteListViews.Count; i > 0; i--)
	  {
		int idx = i - 1;
		SPSiteListView siteListView = _siteListViews[idx];

		if (!_siteConnections.ContainsSiteConnectionUrl(siteListView.SiteConnection.SiteUrl))
		{
		  _siteListViews.RemoveAt(idx);
		}
	  }
	}

	public static bool StoreWithTopic(Topic aTopic, SyncDefinition syncDef, bool useTransaction)
	{
	  return (StoreWithTopic(aTopic, syncDef, useTransaction, false));
	}

	/// <summary>
	/// Implement the actual store of the sync definition xml representation within the attr binding tag.
	/// Wait to store the XML to the mindmanager attribute to make the process
	/// full transactional.
	/// </summary>
	private class SyncDefStorage
	{
	  private Topic _topicToUpdate = null;
	  private SyncDefinition _syncDef;
	  private string _topicGuid = string.Empty;

	  #region Public Methods

	  public SyncDefStorage(string topicGuid, SyncDefinition syncDef)
	  {
		_topicGuid = topicGuid;
		_syncDef = syncDef;
	  }

	  public void Execute(IDocument doc)
	  {
		try
		{
		  _topicToUpdate =
			  (Topic)doc.Range(MmRange.mmRangeAllTopics, true).FindByGuid(_topicGuid);
		  SyncDefStorage.StoreSyncDef(_topicToUpdate, _syncDef);
		}
		catch (Exception ex)
		{
		  ErrorHandling.HandleException(ex);
		}
		finally
		{
		  // Always released, even when the lookup or store failed, so no COM reference outlives
		  // the call.
		  ComUtilities.Release(_topicToUpdate);
		  _topicToUpdate = null;
		}
	  }

	  public static bool StoreSyncDef(Topic aTopic, SyncDefinition syncDef)
	  {
		// Read before the try so the title is available for the error message; a null topic throws
		// here instead of being reported.
		string topicTitle = aTopic.Title.Text;
		bool result = true;
		try
		{
		  //store the syncDef object as xml string in the topic
		  string xmlSync = SyncDefinition.GetXML(syncDef);
		  global::TelmeTro.MMHelpers.MMTopic.SetTopicAttrVal(aTopic, MMHelpers.MMTopic.TopicAttrs.SyncDefinition, xmlSync);
		}
		catch (Exception ex)
		{
		  result = false;
		  ErrorHandling.HandleException(
			  ex,
			  Utils.StringFormat(TelmeTro.ErrMsg_EditMapPart, topicTitle, ex.Message),
			  true);
		}
		return result;
	  }

	  #endregion Public Methods
	} //eosc

	#region Private Methods

	private string getDefaultSyncDefDisplayName(SyncDefinitionType syncDefType)
	{
	  string displayName = String.Empty;
	  switch (syncDefType)
	  {
		case SyncDefinitionType.SharePointList:
		displayName = TelmeTro.MapPartName_SPList;
		break;

		case SyncDefinitionType.SharePointSearch:
		displayName = TelmeTro.MapPartName_SPSearch;
		break;

		case SyncDefinitionType.ImportResources:
		displayName = TelmeTro.MapPartName_ImportResources;
		break;

		case SyncDefinitionType.ImportCategories:
		displayName = TelmeTro.MapPartName_ImportCategories;
		break;
	  }

	  return displayName;
	}

	private void populateDefaultObjectTypes(SyncDefinitionType syncDefType)
	{
	  if (syncDefType == SyncDefinitionType.ImportCategories)
	  {
		_objectTypes.Add(ListTypes.Tasks);
	  }
	}

	private void setDisplayName()
	{
	}

	#endregion Private Methods
  }
}
