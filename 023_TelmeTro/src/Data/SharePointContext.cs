using System;
using System.Collections.Generic;
using DraraVan.Connectors;
using static DraraVan.Connectors.List;
using DraraVan.Utilities;
using TelmeTro.SiteConnections;
using Elnerex.MindManager.Interop;

namespace TelmeTro.Data
{
  /// <summary>
  /// Describes where a synced item lives: server, site, list, view and item. Only the string
  /// identifiers are serialized; lookups and selections are transient.
  /// </summary>
  [Serializable]
  public class SharePointContext : ICloneable
  {
	[NonSerialized]
	private ListTypes _listType;

	[NonSerialized]
	private SortedList<string, SPPartialSiteInfo> _siteInfos = new SortedList<string, SPPartialSiteInfo>();

	[NonSerialized]
	private List<string> _availableSiteUrls = new List<string>();
	[NonSerialized]
	private List<SPSiteListView> _siteListViews = new List<SPSiteListView>();

	[NonSerialized]
	private List<ListTypes> _availableTypes = new List<ListTypes>();

	private string _server = "";
	private string _siteName = "";
	private string _siteURL = "";
	private string _siteID = "";
	private string _siteIDTree = "";
	private string _listID = "";

	private string _listURL = "";

	private string _listName = "";
	private string _viewName = "";
	private string _folderPath = "";
	private string _itemID = "";
	private string _itemName = "";
	private string _propertyName = "";

	//contextual data for item's image object
	[NonSerialized]
	private SPSiteListView _siteListView;

	public SharePointContext()
	{
	}

	/// <summary>
	/// Each constructor swallows and logs any failure, so a partly filled context with empty
	/// strings for the remaining fields can be returned.
	/// </summary>
	public SharePointContext(List spList)
	{
	  try
	  {
		if (spList != null)
		{
		  _server = SPUtils.GetServerDisplayName(spList);
		  _siteName = spList.Container.DisplayName;
		  _siteURL = SPUtils.GetSiteUriString(spList.Container as Site);
		  _siteListView = new SPSiteListView(spList);
		  // Fills _siteInfos as a side effect while building the breadcrumb path, which is why the
		  // collection must already exist at this point.
		  _siteIDTree = SPUtils.BuildSiteIDTreePath(spList, GroupingManager.TreeDelim, _siteInfos);
		  _listID = spList.ID;
		  _listName = spList.DisplayName;
		  _listType = SPUtils.GetListType(spList);
		  _listURL = spList.Uri.ToString();
		}
	  }
	  catch (Exception e)
	  {
		Logging.LogException(e);
	  }
	}

	public SharePointContext(Site spSite)
	{
	  try
	  {
		if (spSite != null)
		{
		  _server = SPUtils.GetServerDisplayName(spSite);
		  _siteName = spSite.DisplayName;
		  _siteURL = SPUtils.GetSiteUriString(spSite);
		  _siteIDTree = SPUtils.BuildSiteIDTreePath(spSite, GroupingManager.TreeDelim, _siteInfos);
		}
	  }
	  catch (Exception e)
	  {
		Logging.LogException(e);
	  }
	}

	public SharePointContext(SPSiteSearchResults spSearchResults)
	{
	  try
	  {
		if (spSearchResults != null)
		{
		  _server = SPUtils.GetServerDisplayName(spSearchResults.SPSite);
		  _siteName = spSearchResults.SPSite.DisplayName;
		  _siteURL = SPUtils.GetSiteUriString(spSearchResults.SPSite);
		  // Search results use the site URL as the tree path instead of a built ID path, and no
		  // site infos are collected.
		  _siteIDTree = spSearchResults.SPSite.Uri.ToString();
		}
	  }
	  catch (Exception e)
	  {
		Logging.LogException(e);
	  }
	}

	/// <summary>
	/// Partial site infos collected while building the site path.
	/// </summary>
	public SortedList<string, SPPartialSiteInfo> SiteInfos
	{
	  get { return _siteInfos; }
	}

	/// <summary>
	/// Server URL.  URL of the Server that hosts the List's web site.
	/// </summary>
	public string Server
	{
	  get { return _server; }
	  set { _server = value; }
	}

	public string SiteName
	{
	  get { return _siteName; }
	  set { _siteName = value; }
	}

	/// <summary>
	/// Site URL.
	/// </summary>
	public string SiteURL
	{
	  get { return _siteURL; }
	  set { _siteURL = value; }
	}
	/// <summary>
	/// List Web ID.
	/// </summary>
	public string SiteID
	{
	  get { return _siteID; }
	  set { _siteID = value; }
	}
	/// <summary>
	/// Site ID Tree contains the breadcrumb path of the site containing the list.
	/// </summary>
	public string SiteIDTree
	{
	  get { return _siteIDTree; }
	  set { _siteIDTree = value; }
	}

	/// <summary>
	/// List (container) ID.
	/// </summary>
	public string ListID
	{
	  get { return _listID; }
	  set { _listID = value; }
	}
	/// <summary>
	/// List URL.
	/// </summary>
	public string ListURL
	{
	  get { return _listURL; }
	  set { _listURL = value; }
	}
	/// <summary>
	/// List Name.
	/// </summary>
	public string ListName
	{
	  get { return _listName; }
	  set { _listName = value; }
	}

	public SPSiteListView SiteListView
	{
	  get { return _siteListView; }
	  // Setting the view also overwrites SiteURL and ListID from it, so those two stay consistent
	  // with the selected view. A null value throws.
	  set
	  {
		_siteListView = value;
		_siteURL = _siteListView.SiteUrl;
		_listID = _siteListView.ListID;
	  }
	}
	/// <summary>
	/// List type, e.g. Document, Issue, Event or Task.
	/// </summary>
	public ListTypes ListType
	{
	  get { return this._listType; }
	  set { this._listType = value; }
	}
	/// <summary>
	/// File or Item Name. no extension
	/// </summary>
	public string ItemName
	{
	  get { return _itemName; }
	  set { _itemName = value; }
	}
	/// <summary>
	/// File or Item ID.
	/// </summary>
	public string ItemID
	{
	  get { return _itemID; }
	  set { _itemID = value; }
	}
	/// <summary>
	/// Custom Property Name.
	/// </summary>
	public string PropertyName
	{
	  get { return _propertyName; }
	  set { _propertyName = value; }
	}
	/// <summary>
	/// Path to the folder where a document artifact lives.
	/// </summary>
	public string FolderPath
	{
	  get { return _folderPath; }
	  set { _folderPath = value; }
	}
	/// <summary>
	/// Name of the SPView to use, if the WSS List supports views.
	/// </summary>
	public string ViewName
	{
	  get { return _viewName; }
	  set { _viewName = value; }
	}

	/// <summary>
	/// transient collection determined while building the grouping set
	/// </summary>
	public List<string> AvailableSiteUrls
	{
	  get { return _availableSiteUrls; }
	  set { _availableSiteUrls = value; }
	}

	/// <summary>
	/// transient collection determined while building the grouping set
	/// </summary>
	public List<SPSiteListView> SiteListViews
	{
	  get { return _siteListViews; }
	  set { _siteListViews = value; }
	}
	/// <summary>
	/// list types supported while building the grouping set
	/// </summary>
	public List<ListTypes> AvailableTypes
	{
	  get { return _availableTypes; }
	  set { _availableTypes = value; }
	}

	/// <summary>
	/// create a formatted string version of the object
	/// for logging or reference.
	/// </summary>
	public override string ToString()
	{
	  SimpleTextBuilder text = new SimpleTextBuilder();

	  text.addTextLine("SITEURLS:", 1);
	  foreach (var item in AvailableSiteUrls ?? new List<string>())
	  {
		text.addTextLine(item, 1, 5);
	  }

	  text.addTextLine("LISTIDS:", 1);
	  foreach (var item in SiteListViews ?? new List<SPSiteListView>())
	  {
		text.addTextLine(item.ListID, 1, 5);
	  }

	  text.addTextLine("Server: " + this._server, 1);
	  text.addTextLine("SiteName: " + this._siteName, 1);
	  text.addTextLine("SiteURL: " + this._siteURL, 1);
	  text.addTextLine("SiteID: " + this._siteID, 1);
	  text.addTextLine("SiteIDTree: " + this._siteIDTree, 1);
	  // Empty when no site list view is set, as after Clone or the site and search constructors.
	  text.addTextLine("SiteListView: " + (this._siteListView != null ? this._siteListView.SiteUrl + ":" + this._siteListView.ListID : ""), 1);
	  text.addTextLine("ListURL: " + this._listURL, 1);
	  text.addTextLine("ListName: " + this._listName, 1);
	  text.addTextLine("ItemID: " + this._itemID, 1);
	  text.addTextLine("ItemName: " + this._itemName, 1);
	  text.addTextLine("ViewName: " + this._viewName, 1);       //list-view  in SPSiteListView
	  text.addTextLine("ListType: " + this._listType.ToString(), 1);
	  return text.ToString();
	}

	/// <summary>
	/// The copy shares the serialized string values but gets null transient members, so callers
	/// must reassign collections before using them on the copy. On failure an empty context is
	/// returned instead.
	/// </summary>
	public object Clone()
	{
	  object myCloneObject = null;
	  try
	  {
		SharePointContext copy = (SharePointContext)this.MemberwiseClone();
		// transient members are not carried over to the copy
		copy._listType = default(ListTypes);
		copy._siteListView = null;
		copy._siteInfos = null;
		copy._availableSiteUrls = null;
		copy._siteListViews = null;
		copy._availableTypes = null;
		myCloneObject = copy;
	  }
	  catch (Exception e)
	  {
		Logging.LogException(e);
		myCloneObject = new SharePointContext();
	  }

	  return myCloneObject;
	}
  }

  /// <summary>
  /// Lightweight site record collected while building a site ID tree path.
  /// </summary>
  [Serializable]
  public class SPPartialSiteInfo
  {

	private string _siteName = "";
	private string _siteURL = "";
	private string _siteID = "";

	public SPPartialSiteInfo(string siteID, string siteName, string siteURL)
	{
	  this._siteName = siteName;
	  this._siteURL = siteURL;
	  this._siteID = siteID;
	}

	public string SiteName
	{
	  get { return _siteName; }
	  set { _siteName = value; }
	}

	public string SiteURL
	{
	  get { return _siteURL; }
	  set { _siteURL = value; }
	}

	public string SiteID
	{
	  get { return _siteID; }
	  set { _siteID = value; }
	}
  }

  //mmsqlsearch
  public class SPSiteSearchResults
  {

	private Site _spSite;
	private List<QueryResultItem> _results;

	public SPSiteSearchResults(Site spSite, List<QueryResultItem> results)
	{
	  _spSite = spSite;
	  _results = results;
	}

	public Site SPSite
	{
	  get { return _spSite; }
	  set { _spSite = value; }
	}

	public List<QueryResultItem> Results
	{
	  get { return _results; }
	  set { _results = value; }
	}


  }//eoc
}
