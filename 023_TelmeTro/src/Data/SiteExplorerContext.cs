using System;
using System.Collections.Generic;
using System.Linq;
using TelmeTro.ErrorsAndReporting;


namespace TelmeTro.Data
{
  //SPViewOption.cs
  public class SPViewOption
  {
	public bool IsInitialSelection { get; set; }

	public string ViewID
	{
	  get { return _viewID; }
	}

	public string ViewDisplayName
	{
	  get { return this._viewDisplayName; }
	}
	private string _viewID = "";
	private string _viewDisplayName = "";

	public SPViewOption(string viewID, string viewDisplayName)
	{
	  _viewID = viewID;
	  _viewDisplayName = viewDisplayName;
	}
  }//eoc


  /// <summary>
  /// A list and view selection on one site connection. Key concatenates list ID and view ID, for
  /// example "L1" and "V2" give "L1V2".
  /// </summary>
  [Serializable]
  public class SPSiteListView
  {
	/// <summary>
	/// Starts with a new connection so SiteUrl and IsComplete have an object to read even from the
	/// parameterless constructor.
	/// </summary>
	private global::TelmeTro.SiteConnections.SPSiteConnection _siteConnection = new global::TelmeTro.SiteConnections.SPSiteConnection();
	private string _listID = "";
	private string _viewID = "";

	//non serialized items, to help in processing the listviews without any
	//additional http requests.
	private string _listDisplayName = "";
	private string _viewDisplayName = "";
	private List<SPViewOption> _viewOptions = new List<SPViewOption>();

	public SPSiteListView()
	{
	}

	public SPSiteListView(string listID, string listDisplayName, string viewID, string viewDisplayName)
	{
	  _listID = listID;
	  _listDisplayName = listDisplayName;
	  _viewID = viewID;
	  _viewDisplayName = viewDisplayName;
	}

	/// <summary>
	/// specific additional filter test - based on listtype
	/// and the name of the view to eliminate them from the display
	/// </summary>
	/// <param name="listType"></param>
	/// <param name="spView"></param>
	/// <returns></returns>
	private bool passesUsableViewFilter(DraraVan.Connectors.List.ListTypes listType, DraraVan.Connectors.View spView)
	{
	  bool useView = true;
	  if (listType == DraraVan.Connectors.List.ListTypes.Documents)
	  {
		string name = spView.ServerRelativeUrl.ToLowerInvariant();

		if (name.EndsWith("combine.aspx") ||
		   name.EndsWith("repair.aspx") ||
		   name.EndsWith("thumbnails.aspx"))
		{
		  useView = false;
		}
	  }
	  return useView;
	}

	/// <summary>
	/// Builds the view choices from the list itself; no view is preselected and ViewID stays empty.
	/// </summary>
	public SPSiteListView(DraraVan.Connectors.List spList)
	{
	  _siteConnection = global::TelmeTro.SiteConnections.AppSiteConnections.Connections.GetSiteConnectionByUrl(SPUtils.GetSiteUriString(spList.Container as DraraVan.Connectors.Site));
	  _listID = spList.ID;
	  _listDisplayName = spList.DisplayName;

	  if (spList.Views != null)
	  {
		foreach (DraraVan.Connectors.View spView in spList.Views)
		{
		  if (passesUsableViewFilter(spList.ListType, spView))
		  {
			_viewOptions.Add(new SPViewOption(spView.ID, spView.DisplayName));
		  }
		}
	  }
	}

	/// <summary>
	/// New map part use of the siteListView object
	/// </summary>
	/// <param name="listID"></param>
	public SPSiteListView(global::TelmeTro.SiteConnections.SPSiteConnection siteConnection, string listID, string viewID, List<DraraVan.Connectors.View> spViews)
	{
	  _siteConnection = siteConnection;
	  _listID = listID;
	  _viewID = viewID;

	  foreach (DraraVan.Connectors.View spView in spViews)
	  {
		DraraVan.Connectors.List spList = spView.Container as DraraVan.Connectors.List;
		if (passesUsableViewFilter(spList.ListType, spView))
		{
		  SPViewOption opt = new SPViewOption(spView.ID, spView.DisplayName);
		  _viewOptions.Add(opt);
		  if (spView.ID == viewID)
		  {
			opt.IsInitialSelection = true;
		  }
		}
	  }
	}

	public string Key
	{
	  get { return _listID + _viewID; }
	}

	/// <summary>
	/// The two elements required make this complete
	/// </summary>
	public bool IsComplete()
	{
	  return ((this.SiteConnection != null) &&
		  (!Utils.IsBlank(_listID)) &&
		  (!Utils.IsBlank(_viewID)));
	}

	/// <summary>
	/// Primary Site Info
	/// </summary>
	public global::TelmeTro.SiteConnections.SPSiteConnection SiteConnection
	{
	  get { return _siteConnection; }
	  set { _siteConnection = value; }
	}

	/// <summary>
	/// Throws if SiteConnection has been set to null.
	/// </summary>
	public string SiteUrl
	{
	  get { return _siteConnection.SiteUrl; }
	}

	/// <summary>
	/// ListID
	/// </summary>
	public string ListID
	{
	  get { return _listID; }
	  set { _listID = value; }
	}

	/// <summary>
	/// ViewID
	/// </summary>
	public string ViewID
	{
	  get { return _viewID; }
	  set { _viewID = value; }
	}

	/// <summary>
	/// DisplayName of the selected list when used in a map part context
	/// </summary>
	public string ListDisplayName
	{
	  get { return _listDisplayName; }
	  set { _listDisplayName = value; }
	}

	/// <summary>
	/// DisplayName of the selected view when used in a map part context
	/// </summary>
	public string ViewDisplayName
	{
	  get { return _viewDisplayName; }
	  set { _viewDisplayName = value; }
	}

	/// <summary>
	/// transient view name / id collection for listing on a formatted table
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public List<SPViewOption> Views
	{
	  get { return _viewOptions; }
	}

	/// <summary>
	/// Specific to Map Parts
	/// </summary>
	public void ClearList()
	{
	  this.ListID = "";
	  this.ListDisplayName = "";
	}

	/// <summary>
	/// Specific to Map Parts
	/// </summary>
	public void ClearView()
	{
	  this.ViewID = "";
	  this.ViewDisplayName = "";
	  _viewOptions = new List<SPViewOption>();
	}

	/// <summary>
	/// Specific to Map Parts - supports the initial selection state for the page render
	/// </summary>
	public void SelectViewOptionByDisplayName(string displayName)
	{
	  foreach (SPViewOption opt in _viewOptions)
	  {
		if (opt.ViewDisplayName == displayName)
		{
		  this.ViewID = opt.ViewID;
		  this.ViewDisplayName = opt.ViewDisplayName;
		  opt.IsInitialSelection = true;         //support intial page load
		}
		else
		{
		  opt.IsInitialSelection = false;
		}
	  }
	}

	/// <summary>
	/// Specific to Map Parts - supposed to ensure only one entry in the multi-select list can contain a given site.
	/// </summary>
	public static bool IncludesSite(List<SPSiteListView> siteListViews, string siteURL)
	{
	  bool result = false;
	  foreach (SPSiteListView item in siteListViews)
	  {
		if (SPUtils.GetSiteUriString(SPUtils.GetGALVOMEXSite(GALVOMEXLogReporter.SubReporter, item.SiteConnection)) == siteURL)
		{
		  result = true;
		  break;
		}
	  }
	  return result;
	}

	/// <summary>
	/// Specific to Map Parts - checks whether an entry in the multi-select list refers to a given list.
	/// </summary>
	public static bool IncludesSPList(List<SPSiteListView> siteListViews, string listID)
	{
	  bool result = false;
	  foreach (SPSiteListView item in siteListViews)
	  {
		if (item.ListID == listID)
		{
		  result = true;
		  break;
		}
	  }
	  return result;
	}

	/// <summary>
	/// Output view names from matching list ids in the list of siteListViews
	/// </summary>
	public static List<string> GetSPListViewNames(List<SPSiteListView> siteListViews, string listID)
	{
	  List<string> viewNames = new List<string>();

	  foreach (SPSiteListView item in siteListViews)
	  {
		if (item.ListID == listID)
		{
		  viewNames.Add(item.ViewDisplayName);
		}
	  }
	  return viewNames;
	}
  }  //eoc




}
