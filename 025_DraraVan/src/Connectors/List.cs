/*
 * Wraps one SharePoint list behind its Lists, Views and UserGroup web services: it reads the
 * list's schema, views and items, and writes, creates and deletes items through CAML batch XML.
 * Multi-step operations run as a queue of actions in mActions. Each public entry point clears or
 * extends the queue and runs the first step. Each asynchronous completion callback then dequeues
 * and runs the next step, and raises the matching Completed event only when the queue is empty.
 * Schema reading comes first in most chains, because predicate checks, extra view fields and batch
 * writes look columns up in mSchema. Read results are parsed into mItems and nested into container
 * SubItems by FileReference depth, while view results fill mViews, mDefaultView and mAllItemsView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;

using DraraVan.Columns;
using DraraVan.Data;
using DraraVan.Utilities;
using DraraVan.WSSLists;
using DraraVan.WSSViews;
using DraraVan.WSSUserGroup;

namespace DraraVan.Connectors
{
	//--------------------------------------------------
	public partial class List : BaseConnector
	{
		// properties
		public string BaseType
		{
			get
			{
				return mBaseType;
			}
		}
		public string ServerTemplateID
		{
			get
			{
				return mServerTemplateID;
			}
		}
		public string Version
		{
			get
			{
				return mVersion;
			}
		}
		/// <summary>
		/// When true and Read(View, bool) gets a null view, items are read with no view at all,
		/// instead of first reading the views and the default view.
		/// </summary>
		public bool NoView
		{
			get
			{
				return mNoView;
			}
			set
			{
				mNoView = value;
			}
		}
		/// <summary>
		/// Compared for exact equality with each view's DisplayUrl to pick mDefaultView, and split
		/// by FolderFullUrl to derive the list's folder path.
		/// </summary>
		public string DefaultViewUrl
		{
			get
			{
				return mDefaultViewUrl;
			}
			set
			{
				mDefaultViewUrl = value;
			}
		}
		public View DefaultView
		{
			get
			{
				return mDefaultView;
			}
		}
		/// <summary>
		/// Raw FieldRef XML that readItems(View, bool) appends after the chosen view's fields; null
		/// adds nothing.
		/// </summary>
		public string ExtraViewFields
		{
			get
			{
				return mExtraViewFields;
			}
			set
			{
				mExtraViewFields = value;
			}
		}
		public bool Hidden
		{
			get
			{
				return _hidden;
			}
		}
		public bool EnableVersioning
		{
			get
			{
				return _enableVersioning;
			}
		}
		public bool RequireCheckout
		{
			get
			{
				return _requireCheckout;
			}
		}
		/// <summary>
		/// Resolves a form page name against DisplayUri, so the last path segment is replaced:
		/// ".../Forms/AllItems.aspx" becomes ".../Forms/Upload.aspx" for document and image
		/// libraries, and ".../AllItems.aspx" becomes ".../NewForm.aspx" for other lists. Returns
		/// null until DisplayUri is set.
		/// </summary>
		public override Uri CreateUri
		{
			get
			{
				if (ListType == ListTypes.Documents || ListType == ListTypes.Images)
				{
					if (DisplayUri != null)
						return new Uri(DisplayUri, cUploadForm);
					else
						return null;
				}
				else
				{
					if (DisplayUri != null)
						return new Uri(DisplayUri, cCreateForm);
					else
						return null;
				}
			}
		}
		/// <summary>
		/// These three offsets are filled by buildTimeZone from the GetList response; they stay 0
		/// until a schema read succeeds or when the response carries no time zone.
		/// </summary>
		public int ServerMinutesFromGMT
		{
			get
			{
				return mServerMinutesFromGMT;
			}
		}
		public int ClientMinutesFromGMT
		{
			get
			{
				return mClientMinutesFromGMT;
			}
		}
		public int ServerClientOffsetMinutes
		{
			get
			{
				return mServerClientOffsetMinutes;
			}
		}
		/// <summary>
		/// Set by Read(View, bool) and Read(Query); readItems(View, bool) uses it to decide whether
		/// to add a Folder query option.
		/// </summary>
		public bool ReadItemsIsRecursive
		{
			get
			{
				return mReadItemsIsRecursive;
			}
		}
		public View AllItemsView
		{
			get
			{
				return mAllItemsView;
			}
		}
		/// <summary>
		/// Set at the start of each Read(View, bool) or Read(Query). A non-null MostRecentQuery
		/// makes item parsing produce a flat list and apply keyword filtering.
		/// </summary>
		public View MostRecentView
		{
			get
			{
				return mMostRecentView;
			}
		}
		public Query MostRecentQuery
		{
			get
			{
				return mMostRecentQuery;
			}
		}
		/// <summary>
		/// Keyed by column Name and rebuilt from scratch on each GetList response; predicates,
		/// writes and item creation only use fields that appear here.
		/// </summary>
		public SortedList<string, BaseColumn> Schema
		{
			get
			{
				return mSchema;
			}
			set
			{
				mSchema = value;
			}
		}
		public List<View> Views
		{
			get
			{
				return mViews;
			}
		}
		public HashSet<string> Categories
		{
			get
			{
				return mCategories;
			}
		}
		/// <summary>
		/// Rebuilt from the schema on every GetList response, which overwrites any list assigned
		/// through the setter; passed to View.Read when a view is read.
		/// </summary>
		public List<FieldSwitch> FieldSwitches
		{
			get
			{
				return mFieldSwitches;
			}
			set
			{
				mFieldSwitches = value;
			}
		}
		/// <summary>
		/// Filled by callback_UpdateListItemsCompleted and not cleared by any code here, so they
		/// accumulate across writes on the same instance.
		/// </summary>
		public List<string> CreatedIDs
		{
			get
			{
				return mCreatedIDs;
			}
		}
		public List<string> UpdatedIDs
		{
			get
			{
				return mUpdatedIDs;
			}
		}
		public List<string> DeletedIDs
		{
			get
			{
				return mDeletedIDs;
			}
		}
		public List<Item> Items
		{
			get
			{
				return mItems;
			}
		}
		/// <summary>
		/// The value is derived in build from the ServerTemplate attribute, or passed directly to
		/// the Site constructor. A template ID that matches no helper leaves Unknown.
		/// </summary>
		public enum ListTypes
		{
			Unknown,
			Custom,
			Generic,
			Announcements,
			Calendar,
			Documents,
			Tasks,
			Issues,
			Hyperlinks,
			Discussions,
			MasterPageGallery,
			Images,
			Agenda,
			Attendees,
			MeetingSeries,
			Objectives,
			WorkspacePages,
			Decisions,
			Directions,
			ThingsToBring,
			Categories,
			Comments,
			Posts,
			Circulations,
			PhoneCallMemo,
			Resources,
			Whereabouts,
			AccsrvWorkflowsHistory,
			Macros,
			MSysASO,
			USysApplicationsLog
		};
		public ListTypes ListType
		{
			get
			{
				return mListType;
			}
		}
		public DraraVan.Data.BaseData ListData
		{
			get
			{
				return mListData;
			}
		}
		/// <summary>
		/// Set only in build, by resolving DefaultViewUrl against mUri; stays null for instances
		/// not built from a List node.
		/// </summary>
		public override Uri DisplayUri
		{
			get
			{
				return mDisplayUri;
			}
		}
		public string WebFullUrl
		{
			get
			{
				return mWebFullUrl;
			}
			set
			{
				mWebFullUrl = value;
			}
		}
		public string WebRelativeUrl
		{
			get
			{
				// for some reason this can start out with a "/" so let's chop it off
				string s = mWebFullUrl;
				if (s.StartsWith("/"))
					s = s.Substring(1);
				return s;
			}
		}
		/// <summary>
		/// Derives the folder from the default view URL by dropping trailing segments.
		/// "/sites/team/Shared Documents/Forms/AllItems.aspx" splits into 6 parts; for libraries,
		/// indexes 1 to 3 give "/sites/team/Shared Documents" (dropping Forms and the page).
		/// "/sites/team/Lists/Tasks/AllItems.aspx" for other lists keeps indexes 1 to 4, giving
		/// "/sites/team/Lists/Tasks". A null URL gives "".
		/// </summary>
		public string FolderFullUrl
		{
			get
			{
				if (mDefaultViewUrl == null) return "";

				string[] parts = mDefaultViewUrl.Split(new char[] { '/' });
				if (mListType == ListTypes.Documents || mListType == ListTypes.Images)
				{
					StringBuilder sb = new StringBuilder();
					for (int index = 1; index < parts.Length - 2; index++)
						sb.Append("/" + parts[index]);
					return sb.ToString();
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					for (int index = 1; index < parts.Length - 1; index++)
						sb.Append("/" + parts[index]);
					return sb.ToString();
				}
			}
		}
		/// <summary>
		/// Used inside the Folder element of recursive query options, where the leading slash is
		/// not wanted.
		/// </summary>
		public string FolderRelativeUrl
		{
			get
			{
				string s = FolderFullUrl;
				if (s.StartsWith("/"))
					s = s.Substring(1);
				return s;
			}
		}
		/// <summary>
		/// Keeps only the last two segments of FolderFullUrl for lists other than libraries:
		/// "/sites/team/Lists/Tasks" becomes "Lists/Tasks", and a single-segment "/Tasks" gives "".
		/// Document and image libraries return FolderFullUrl unchanged.
		/// </summary>
		public string RootPath
		{
			get
			{
				string s = FolderFullUrl;
				if (mListType != ListTypes.Documents && mListType != ListTypes.Images)
				{
					int stopIndex = s.LastIndexOf("/");
					if (stopIndex != -1)
					{
						if (stopIndex == 0)
							return "";
						else
						{
							int startIndex = s.LastIndexOf("/", stopIndex - 1);
							if (startIndex != -1)
							{
								s = s.Substring(startIndex + 1);
							}
						}
					}
				}
				return s;
			}
		}
		/// <summary>
		/// ReadSchemaCompleted, ReadViewsCompleted and ReadCompleted fire from the callbacks when
		/// the action queue is empty. ReadCompleted also fires on early failures. WriteCompleted
		/// fires once per update batch response. GetItemCompleted, CreateItemCompleted and
		/// RemoveItemCompleted fire once per response with the resulting item or null.
		/// </summary>
		public event DraraVanSharePointCallback ReadSchemaCompleted;
		public event DraraVanSharePointCallback ReadViewsCompleted;
		public event DraraVanSharePointCallback2 GetItemCompleted;
		public event DraraVanSharePointCallback ReadCompleted;
		public event DraraVanSharePointCallback WriteCompleted;
		public event DraraVanSharePointCallback2 CreateItemCompleted;
		public event DraraVanSharePointCallback2 CreateItemsCompleted;
		public event DraraVanSharePointCallback2 RemoveItemCompleted;
		public event DraraVanSharePointCallback2 RemoveItemsCompleted;

		// attributes
		private const string cListDaa = "ListData";
		private const string cLists = "Lists/";

		/// <summary>
		/// Values matched against the list's ServerTemplate attribute by the serverIDIs helpers
		/// below; several IDs map to the same ListTypes value.
		/// </summary>
		private const string cGenericListTemplateID = "100";
		private const string cDocumentTemplateID = "101";
		private const string cHyperlinkTemplateID = "103";
		private const string cAnnouncementTemplateID = "104";
		private const string cCalendarTemplateID = "106";
		private const string cTaskTemplateID = "107";
		private const string cDiscussionTemplateID = "108";
		private const string cImagingTemplateID = "109";
		private const string cMasterPageGalleryTemplateID = "116";
		private const string cMacrosTemplateID = "117";
		private const string cSitePagesTemplateID = "119";
		private const string cAccsrvWorkflowsHistory = "140";
		private const string cProjectTasksTemplateID = "150";
		private const string cTask2013TemplateID = "171";
		private const string cMeetingSeriesTemplateID = "200";
		private const string cAgendaTemplateID = "201";
		private const string cAttendeesTemplateID = "202";
		private const string cDecisionsTemplateID = "204";
		private const string cObjectivesTemplateID = "207";
		private const string cDirectionsTemplateID = "210";
		private const string cThingsToBringID = "211";
		private const string cWorkspacePagesTemplateID = "212";
		private const string cPostsTemplateID = "301";
		private const string cCommentsTemplateID = "302";
		private const string cCategoriesTemplateID = "303";
		private const string cUSysApplicationLogTemplateID = "398";
		private const string cMSysASOTempalteID = "399";
		private const string cResourcesTemplateID = "402";
		private const string cWhereaboutsTemplateID = "403";
		private const string cPhoneCallMemoTemplateID = "404";
		private const string cCirculationsTemplateID = "405";
		private const string cIssuesTemplateID = "1100";
		private const string cDeliverablesTemplateID = "1104";
		private const string cBudgetingIssuesTemplateID = "7141";
		private const string cBudgetingTasksTemplateID = "7142";
		private const string cBudgetingMilestonesTemplateID = "7143";
		/// <summary>
		/// Page names resolved against DisplayUri by CreateUri; cAllItems is matched as a URL
		/// suffix to recognize the all-items view.
		/// </summary>
		private const string cCreateForm = "NewForm.aspx";
		private const string cUploadForm = "Upload.aspx";
		private const string cAllItems = "AllItems.aspx";
		private string mBaseType = "";
		private string mServerTemplateID = "";
		private string mVersion = "";
		private string mDefaultViewUrl = "";
		/// <summary>
		/// The three collections are cleared and refilled by the callbacks, never replaced, so
		/// references handed out through the properties stay live.
		/// </summary>
		private SortedList<string, BaseColumn> mSchema = new SortedList<string, BaseColumn>();
		private List<View> mViews = new List<View>();
		private HashSet<string> mCategories = new HashSet<string>();
		private List<FieldSwitch> mFieldSwitches = new List<FieldSwitch>();
		private List<Item> mItems = new List<Item>();
		private string mWebFullUrl = "";
		/// <summary>
		/// Pending steps of the current operation. Public entry points enqueue lambdas that take
		/// this list, run the first one, and each async callback dequeues the next. Leftover
		/// actions from an aborted chain stay queued until an entry point clears the queue.
		/// </summary>
		private Queue<Action<List>> mActions = new Queue<Action<List>>();

		/// <summary>
		/// Element names looked for in the GetList response when building the schema and the time
		/// zone.
		/// </summary>
		public const string cFields = "Fields";
		public const string cField = "Field";

		public const string cRegionalSettings = "RegionalSettings";
		public const string cTimeZone = "TimeZone";

		//--------------------------------------------------
		public List(IActivityReporter activityReporter, LoginTypes loginType, Uri uri)
		: base(activityReporter, loginType, uri)
		{
			// The handlers are created once per instance so that the same delegate object can be
			// added and later removed with += and -= on a View's ReadCompleted.
			mReadViewHandler = new DraraVanSharePointCallback(callback_ReadView);
			mViewReadWrapperHandler = new DraraVanSharePointCallback(callback_ViewReadWrapper);
		}
		//--------------------------------------------------
		// expecting the XmlNode for a <List>
		public List(IActivityReporter activityReporter, LoginTypes loginType, Uri uri, XmlNode n)
		: base(activityReporter, loginType, uri)
		{
			mReadViewHandler = new DraraVanSharePointCallback(callback_ReadView);
			mViewReadWrapperHandler = new DraraVanSharePointCallback(callback_ViewReadWrapper);

			// Fills identity, URLs and list type from the attributes of the List node, then picks
			// the matching BaseData subclass.
			build(n.Attributes);
		}
		//--------------------------------------------------
		public List(IActivityReporter activityReporter, LoginTypes loginType, Uri uri, string id)
		: base(activityReporter, loginType, uri, id)
		{
			mReadViewHandler = new DraraVanSharePointCallback(callback_ReadView);
			mViewReadWrapperHandler = new DraraVanSharePointCallback(callback_ViewReadWrapper);
		}
		//--------------------------------------------------
		public List(IActivityReporter activityReporter, Site site, string id, ListTypes listType)
		: base(activityReporter, site, id)
		{
			mReadViewHandler = new DraraVanSharePointCallback(callback_ReadView);
			mViewReadWrapperHandler = new DraraVanSharePointCallback(callback_ViewReadWrapper);

			// The type is given directly here, so no template lookup happens; buildListData still
			// runs so RequiredColumnNames are available.
			mListType = listType;
			buildListData();
		}
		//--------------------------------------------------
		private bool serverIDIsGenericListTemplate()
		{
			// Each helper compares mServerTemplateID, which is "" until build has run, against one
			// or more template constants.
			return  mServerTemplateID == cGenericListTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsTaskTemplate()
		{
			// Six template IDs count as task lists, so all of them get TaskData and the Tasks
			// type.
			if (mServerTemplateID == cTaskTemplateID)
				return true;

			if (mServerTemplateID == cTask2013TemplateID)
				return true;

			if (mServerTemplateID == cProjectTasksTemplateID)
				return true;

			if (mServerTemplateID == cDeliverablesTemplateID)
				return true;

			if (mServerTemplateID == cBudgetingTasksTemplateID)
				return true;

			if (mServerTemplateID == cBudgetingMilestonesTemplateID)
				return true;

			return false;
		}
		//--------------------------------------------------
		private bool serverIDIsCalendarTemplate()
		{
			return mServerTemplateID == cCalendarTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsDocumentTemplate()
		{
			// Site pages are treated like a document library, so they get DocumentData and the
			// library-specific folder and form logic.
			if (mServerTemplateID == cDocumentTemplateID)
				return true;

			if (mServerTemplateID == cSitePagesTemplateID)
				return true;

			return false;
		}
		//--------------------------------------------------
		private bool serverIDIsImagingTemplate()
		{
			return mServerTemplateID == cImagingTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsDiscussionTemplate()
		{
			return mServerTemplateID == cDiscussionTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsMasterPageGallery()
		{
			return mServerTemplateID == cMasterPageGalleryTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsAnnouncementTemplate()
		{
			return mServerTemplateID == cAnnouncementTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsHyperlinksTemplate()
		{
			return mServerTemplateID == cHyperlinkTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsIssuesTemplate()
		{
			// Two template IDs count as issue lists.
			if (mServerTemplateID == cIssuesTemplateID)
				return true;

			if (mServerTemplateID == cBudgetingIssuesTemplateID)
				return true;

			return false;
		}
		//--------------------------------------------------
		private bool serverIDIsAgendaTemplate()
		{
			return mServerTemplateID == cAgendaTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsAttendeesTemplate()
		{
			return mServerTemplateID == cAttendeesTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsMeetingSeriesTemplate()
		{
			return mServerTemplateID == cMeetingSeriesTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsObjectivesTemplate()
		{
			return mServerTemplateID == cObjectivesTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsWorkspacePagesTemplate()
		{
			return mServerTemplateID == cWorkspacePagesTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsDecisionsTemplate()
		{
			return mServerTemplateID == cDecisionsTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsDirectionsTemplate()
		{
			return mServerTemplateID == cDirectionsTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsThingsToBringTemplate()
		{
			return mServerTemplateID == cThingsToBringID;
		}
		//--------------------------------------------------
		private bool serverIDIsCategoriesTemplateID()
		{
			return mServerTemplateID == cCategoriesTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsCommentsTemplateID()
		{
			return mServerTemplateID == cCommentsTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsPostsTemplateID()
		{
			return mServerTemplateID == cPostsTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsCirculationsTemplateID()
		{
			return mServerTemplateID == cCirculationsTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsPhoneCallMemoTemplateID()
		{
			return mServerTemplateID == cPhoneCallMemoTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsResourcesTemplateID()
		{
			return mServerTemplateID == cResourcesTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsWhereaboutsTemplateID()
		{
			return mServerTemplateID == cWhereaboutsTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsAccsrvWorkflowsHistoryTemplateID()
		{
			return mServerTemplateID == cAccsrvWorkflowsHistory;
		}
		//--------------------------------------------------
		private bool serverIDIsMacrosTemplateID()
		{
			return mServerTemplateID == cMacrosTemplateID;
		}
		//--------------------------------------------------
		private bool serverIDIsMSysASOTemplateID()
		{
			return mServerTemplateID == cMSysASOTempalteID;
		}
		//--------------------------------------------------
		private bool serverIDIsUSysApplicationLogTemplateID()
		{
			return mServerTemplateID == cUSysApplicationLogTemplateID;
		}
		#region SharePoint Connector methods

		//--------------------------------------------------
		private void build(XmlAttributeCollection attributes)
		{
			// Reads the List node attributes into fields and derives the list type from the server
			// template.
			Logger.EnteringMethod();

			if (attributes == null)
			{
				Logger.LogError("attributes == null");
				Logger.ExitingMethod();
			}
			XmlNode uid = attributes.GetNamedItem(cID);
			XmlNode u_title = attributes.GetNamedItem(cTitle);
			XmlNode u_description = attributes.GetNamedItem(cDescription);
			XmlNode u_baseType = attributes.GetNamedItem("BaseType");
			XmlNode u_serverTemplate = attributes.GetNamedItem("ServerTemplate");
			XmlNode u_version = attributes.GetNamedItem("Version");
			XmlNode u_defaultViewUrl = attributes.GetNamedItem("DefaultViewUrl");
			XmlNode u_webFullUrl = attributes.GetNamedItem("WebFullUrl");
			XmlNode u_createdOn = attributes.GetNamedItem(cCreatedOn);
			XmlNode u_modifiedOn = attributes.GetNamedItem(cModifiedOn);

			// A missing attribute becomes "" rather than null, so later string operations on these
			// fields work on instances built here.
			mID = uid == null ? "" : uid.Value;
			mDisplayName = u_title == null ? "" : u_title.Value;
			mDescription = u_description == null ? "" : u_description.Value;
			mBaseType = u_baseType == null ? "" : u_baseType.Value;
			mServerTemplateID = u_serverTemplate == null ? "" : u_serverTemplate.Value;
			mVersion = u_version == null ? "" : u_version.Value;
			mDefaultViewUrl = u_defaultViewUrl == null ? "" : u_defaultViewUrl.Value;
			mWebFullUrl = u_webFullUrl == null ? "" : u_webFullUrl.Value;
			if (u_createdOn != null)
			{
				// TryParseExact leaves DateTime.MinValue in the field when the text does not match
				// the exact "yyyyMMdd HH:mm:ss" pattern.
				DateTime.TryParseExact(u_createdOn.Value, "yyyyMMdd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out mCreatedOn);
			}
			if (u_modifiedOn != null)
			{
				DateTime.TryParseExact(u_modifiedOn.Value, "yyyyMMdd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out mModifiedOn);
			}

			// DefaultViewUrl is resolved relative to the connector's mUri, so a server-relative
			// path replaces the path of mUri.
			if (mDefaultViewUrl != null)
				mDisplayUri = new Uri(mUri, mDefaultViewUrl);

			// The checks run in order and the first match wins; a template ID matching none of
			// them leaves mListType unchanged, which is Unknown for a new instance.
			if (serverIDIsGenericListTemplate())
				mListType = ListTypes.Generic;
			else if (serverIDIsTaskTemplate())
				mListType = ListTypes.Tasks;
			else if (serverIDIsDocumentTemplate())
				mListType = ListTypes.Documents;
			else if (serverIDIsCalendarTemplate())
				mListType = ListTypes.Calendar;
			else if (serverIDIsDiscussionTemplate())
				mListType = ListTypes.Discussions;
			else if (serverIDIsAnnouncementTemplate())
				mListType = ListTypes.Announcements;
			else if (serverIDIsHyperlinksTemplate())
				mListType = ListTypes.Hyperlinks;
			else if (serverIDIsIssuesTemplate())
				mListType = ListTypes.Issues;
			else if (serverIDIsMasterPageGallery())
				mListType = ListTypes.MasterPageGallery;
			else if (serverIDIsImagingTemplate())
				mListType = ListTypes.Images;
			else if (serverIDIsAgendaTemplate())
				mListType = ListTypes.Agenda;
			else if (serverIDIsAttendeesTemplate())
				mListType = ListTypes.Attendees;
			else if (serverIDIsMeetingSeriesTemplate())
				mListType = ListTypes.MeetingSeries;
			else if (serverIDIsObjectivesTemplate())
				mListType = ListTypes.Objectives;
			else if (serverIDIsWorkspacePagesTemplate())
				mListType = ListTypes.WorkspacePages;
			else if (serverIDIsDecisionsTemplate())
				mListType = ListTypes.Decisions;
			else if (serverIDIsDirectionsTemplate())
				mListType = ListTypes.Directions;
			else if (serverIDIsThingsToBringTemplate())
				mListType = ListTypes.ThingsToBring;
			else if (serverIDIsCategoriesTemplateID())
				mListType = ListTypes.Categories;
			else if (serverIDIsCommentsTemplateID())
				mListType = ListTypes.Comments;
			else if (serverIDIsPostsTemplateID())
				mListType = ListTypes.Posts;
			else if (serverIDIsCirculationsTemplateID())
				mListType = ListTypes.Circulations;
			else if (serverIDIsPhoneCallMemoTemplateID())
				mListType = ListTypes.PhoneCallMemo;
			else if (serverIDIsResourcesTemplateID())
				mListType = ListTypes.Resources;
			else if (serverIDIsWhereaboutsTemplateID())
				mListType = ListTypes.Whereabouts;
			else if (serverIDIsAccsrvWorkflowsHistoryTemplateID())
				mListType = ListTypes.AccsrvWorkflowsHistory;
			else if (serverIDIsMacrosTemplateID())
				mListType = ListTypes.Macros;
			else if (serverIDIsMSysASOTemplateID())
				mListType = ListTypes.MSysASO;
			else if (serverIDIsUSysApplicationLogTemplateID())
				mListType = ListTypes.USysApplicationsLog;

			// Must run after the type is known, since the data class depends on mListType.
			buildListData();

			Logger.ExitingMethod();
		}
		#endregion
		#region building
		//--------------------------------------------------
		private void buildListData()
		{
			// Types with no dedicated data class, including Generic and Unknown, fall through to
			// BaseData.
			if (mListType == ListTypes.Tasks)
				mListData = new TaskData();
			else if (mListType == ListTypes.Documents)
				mListData = new DocumentData();
			else if (mListType == ListTypes.Calendar)
				mListData = new CalendarData();
			else if (mListType == ListTypes.Discussions)
				mListData = new DiscussionData();
			else if (mListType == ListTypes.Announcements)
				mListData = new AnnouncementData();
			else if (mListType == ListTypes.Hyperlinks)
				mListData = new HyperlinksData();
			else if (mListType == ListTypes.Issues)
				mListData = new IssuesData();
			else if (mListType == ListTypes.MasterPageGallery)
				mListData = new MasterPageGalleryData();
			else if (mListType == ListTypes.Images)
				mListData = new ImagingData();
			else
				mListData = new BaseData();
		}
		#endregion
		#region reading
		//--------------------------------------------------
		public bool Publish()
		{
			// reset output vars
			mSuccess = false;

			return false;
		}
		#endregion
		#region batch
		//--------------------------------------------------
		// begin a batch for updating items
		private void initializeCAML(string viewID, StringBuilder sb)
		{
			Logger.EnteringMethod();

			// Opens a Batch root; OnError="Continue" asks the service to keep going with later
			// Method elements when one fails. The closing tag is added by writeItems.
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			sb.AppendFormat("<Batch OnError=\"Continue\" PreCalc=\"TRUE\" ListVersion=\"0\" ViewName=\"{0}\">", viewID);

			Logger.ExitingMethod();
		}
		//--------------------------------------------------
		private void appendCAML(StringBuilder sb, Item item)
		{
			// one Method per item: a new item (no ID yet) is created, an existing one updated
			int methodID = sb.ToString().Split(new string[] { "<Method " }, StringSplitOptions.None).Length;
			// methodID above counts existing "<Method " occurrences plus one: an empty batch
			// splits into 1 part giving ID 1, and after one method it gives ID 2. An item without
			// an ID becomes a New command, otherwise an Update that carries the ID field.
			bool isNew = string.IsNullOrEmpty(item.ID);
			sb.AppendFormat("<Method ID=\"{0}\" Cmd=\"{1}\">", methodID, isNew ? "New" : "Update");
			if (!isNew)
				sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", cID, item.ID);
			foreach (KeyValuePair<string, string> kvp in item.KeyValuePairs)
			{
				// Only fields that exist in the schema and are writable are sent; the ID is
				// skipped because it was already written above for updates.
				if (kvp.Key != cID && mSchema.ContainsKey(kvp.Key) && !mSchema[kvp.Key].ReadOnly)
					sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", kvp.Key, ToSPText(kvp.Value));
			}
			endMethod(sb);
		}
		//--------------------------------------------------
		private bool needsUpdate(Item spItem, Item item, List<FieldSwitch> fieldSwitches)
		{
			// Returns true when any field switch marked FromService or ToService holds a different
			// value on the two items; each differing field also posts a message. Plain string
			// comparison means null and "" count as different.
			Logger.EnteringMethod();
			bool update = false;
			foreach (FieldSwitch fieldSwitch in fieldSwitches)
			{
				if (fieldSwitch.FromService || fieldSwitch.ToService)
				{
					string spValue = spItem.GetAttributeValue(fieldSwitch.SPName);
					string value = item.GetAttributeValue(fieldSwitch.SPName);
					if (spValue != value)
					{
						Message = "Updating " + fieldSwitch.DisplayName;
						update = true;
					}
				}
			}
			return Logger.ExitingMethod(update);
		}
		//--------------------------------------------------
		private void writeItems(StringBuilder sb)
		{
			// Closes the batch, parses it to XML and starts an async UpdateListItems call. A batch
			// that is not well-formed XML throws in LoadXml, is logged, and is not sent.
			sb.Append("</Batch>");

			Lists d = new Lists();
			setAuthentication(d);
			d.Url = generateURL(mUri, cWSSListsASMX);
			d.Proxy = generateProxy();
			d.UpdateListItemsCompleted += new DraraVan.WSSLists.UpdateListItemsCompletedEventHandler(callback_UpdateListItemsCompleted);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(sb.ToString());
				// The result arrives in callback_UpdateListItemsCompleted, which records created
				// and updated IDs and raises WriteCompleted.
				d.UpdateListItemsAsync(mID, doc.DocumentElement, getListAsyncID());
			}
			catch (WebException ex)
			{
				Logger.LogException(ex);
				// if this is an authorization exception record this
				if (IsNotAuthorizedException(ex))
				{
					mIsAuthorized = true;
					Message = ex.Message;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
			finally
			{
				if (d != null)
				{
					d.Dispose();
					d = null;
				}
			}
		}
		//--------------------------------------------------
		private void beginPackage(string viewID, StringBuilder sb, int counter)
		{
			// Opens a batch together with a single Update method; endPackage closes both the
			// Method and the Batch.
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			sb.AppendFormat("<Batch OnError=\"Continue\" PreCalc=\"TRUE\" ListVersion=\"0\" ViewName=\"{0}\">", viewID);
			sb.AppendFormat("<Method ID=\"{0}\" Cmd=\"{1}\">", counter.ToString(), "Update");
		}
		//--------------------------------------------------
		private void beginCreatePackage(string viewID, StringBuilder sb, string path)
		{
			// Clears the builder first, so any earlier content is discarded. RootFolder places new
			// items in the given folder path.
			sb.Clear();
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			sb.AppendFormat("<Batch OnError=\"Continue\" PreCalc=\"TRUE\" ListVersion=\"0\" ViewName=\"{0}\" RootFolder=\"{1}\">", viewID, path);
		}
		//--------------------------------------------------
		private void beginUpdatePackage(string viewID, StringBuilder sb, string path)
		{
			sb.Clear();
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			sb.AppendFormat("<Batch OnError=\"Continue\" PreCalc=\"TRUE\" ListVersion=\"0\" ViewName=\"{0}\" RootFolder=\"{1}\">", viewID, path);
		}
		//--------------------------------------------------
		private void beginRemovePackage(StringBuilder sb)
		{
			// Delete batches need no view name; the caller adds the Method and endPackage closes
			// it.
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			sb.Append("<Batch OnError=\"Continue\" PreCalc=\"TRUE\">");
		}
		//--------------------------------------------------
		private void beginCreateMethod(StringBuilder sb, int counter)
		{
			sb.AppendFormat("<Method ID=\"{0}\" Cmd=\"{1}\">", counter.ToString(), "New");
		}
		//--------------------------------------------------
		private void beginUpdateMethod(StringBuilder sb, int counter)
		{
			sb.AppendFormat("<Method ID=\"{0}\" Cmd=\"{1}\">", counter.ToString(), "Update");
		}
		//--------------------------------------------------
		private void beginRemoveMethod(StringBuilder sb, int counter, string fileReference, string itemID)
		{
			// A Delete method identifies the row by both its ID and its FileRef.
			sb.AppendFormat("<Method ID=\"{0}\" Cmd=\"{1}\">", counter.ToString(), "Delete");
			sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", cID, itemID);
			sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", cFileRef, fileReference);
		}
		//--------------------------------------------------
		private void addColumn(StringBuilder sb, BaseColumn bc, object data)
		{
			// Converts the data value through the column's own server format; only single and
			// multiple line text columns are then escaped with ToSPText.
			string name = bc.Name;
			string value = bc.GetServerValue(data);
			if(bc is SingleText || bc is MultipleText)
				value = ToSPText(value);
			sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", name, value);
		}
		//--------------------------------------------------
		private void endPackage(StringBuilder sb)
		{
			// Closes exactly one open Method and the Batch, so it pairs with beginPackage or a
			// single begin method call.
			sb.Append("</Method>");
			sb.Append("</Batch>");
		}
		//--------------------------------------------------
		public bool CreateItem(bool asContainer, string rootPath, SortedList<string, object> data)
		{
			// Queues a schema read when no schema is loaded, since addCreateItemMethod only emits
			// schema columns, then queues the create itself. The queue is not cleared here, so any
			// steps already queued run first.
			mSuccess = true;
			mCancelled = false;

			// A null or empty rootPath defaults to the list's own folder.
			if (rootPath == null || rootPath.Length == 0)
				rootPath = FolderFullUrl;

			if (mSchema == null || mSchema.Count == 0)
			{
				Action<List> action0 = (List l) =>
				{
					l.readSchema();
				};
				mActions.Enqueue(action0);
			}

			Action<List> p = (List l) =>
			{
				l.createItem(asContainer, rootPath, data);
			};
			mActions.Enqueue(p);

			// With a schema read queued, createItem runs later from callback_GetListCompleted;
			// otherwise it runs now.
			Action<List> next = mActions.Dequeue();
			next(this);

			return true;
		}
		//--------------------------------------------------
		private void addCreateItemMethod(bool asFolder, StringBuilder sb, SortedList<string, object> data, int counter)
		{
			// Writes one New method. For folders it also adds FSObjType 1 and a container-safe
			// BaseName.
			beginCreateMethod(sb, counter);

			if (asFolder)
			{
				sb.AppendFormat("<Field Name=\"{0}\">{1}</Field>", cFSObjType, "1");

				// The data dictionary passed in is modified: BaseName is replaced with its
				// ToSPContainerText form, or created from Title when only Title is present.
				if (data.ContainsKey("BaseName"))
				{
					string processedValue = ToSPContainerText(data["BaseName"] as string);
					data["BaseName"] = processedValue;
				}
				else if (data.ContainsKey(cTitle))
				{
					string processedValue = ToSPContainerText(data[cTitle] as string);
					data["BaseName"] = processedValue;
				}
			}

			// Keys not in the schema are ignored, BaseName included, so a folder name is sent only
			// when the schema has that column.
			foreach (KeyValuePair<string, object> kvp in data)
			{
				if (mSchema.ContainsKey(kvp.Key))
					addColumn(sb, mSchema[kvp.Key], kvp.Value);
			}

			endMethod(sb);
		}
		//--------------------------------------------------
		private void createItem(bool asFolder, string rootPath, SortedList<string, object> data)
		{
			// Sends a one-method batch with an empty view name and the folder as RootFolder.
			string viewID = "";

			StringBuilder sb = new StringBuilder(10000);
			int counter = 1;
			// The path is lowercased and then unescaped, so "/Sites/Team/Shared%20Documents"
			// becomes "/sites/team/shared documents".
			if (!string.IsNullOrEmpty(rootPath))
				rootPath = Uri.UnescapeDataString(rootPath.ToLowerInvariant());
			beginCreatePackage(viewID, sb, rootPath);
			addCreateItemMethod(asFolder, sb, data, counter);
			sb.Append("</Batch>");

			Lists d = new Lists();
			setAuthentication(d);
			d.Url = generateURL(mUri, cWSSListsASMX);
			d.Proxy = generateProxy();
			d.UpdateListItemsCompleted += new DraraVan.WSSLists.UpdateListItemsCompletedEventHandler(callback_CreateListItemCompleted);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(sb.ToString());

				Message = "createItem";
				Message = "    rootPath: " + rootPath;
				Message = "    xmlDocument: " + doc.OuterXml;

				// The root path is passed in the async user state so the callback can find the
				// container to attach the new item to.
				d.UpdateListItemsAsync(mID, doc.DocumentElement, getListAsyncID(rootPath));
			}
			catch (WebException ex)
			{
				Logger.LogException(ex);
				// if this is an authorization exception record this
				if (IsNotAuthorizedException(ex))
				{
					mIsAuthorized = true;
					Message = ex.Message;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		//--------------------------------------------------
		// the async call puts the rootID at the end of the text
		private string unpackRootID(string userState)
		{
			// Takes the text after the last colon: "abc:folder" gives "folder", while "abc:" gives
			// "" because only the colon remains.
			int index = userState.LastIndexOf(":");
			string s = userState.Substring(index);
			if (s.Length < 2)
				s = "";
			else
				s = s.Substring(1);
			return s;
		}
		//--------------------------------------------------
		private void callback_CreateListItemCompleted(object sender, UpdateListItemsCompletedEventArgs e)
		{
			// Locates the container whose RootPath ends the unpacked path, then attaches each
			// returned row either to that container or to the top-level items.
			string rootID = unpackRootID(e.UserState as string);
			Item container = FindContainerByRootPath(null, rootID);
			Item item = null;

			try
			{
				Message = e.Result.OuterXml;
				foreach (XmlNode n in getRows(e.Result))
				{
					item = new Item(mActivityReporter, this, n);
					if (container == null)
						mItems.Add(item);
					else
					{
						item.Container = container;
						container.SubItems.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
			// Receives the last row's item, or null when the response had no rows or parsing
			// failed before the first one.
			if (CreateItemCompleted != null)
				CreateItemCompleted(this, item);
		}
		//--------------------------------------------------
		private void createItems(View view, List<Item> items, List<FieldSwitch> fieldSwitches)
		{
			// Sends the items in batches of at most 100 methods. counter starts at 1 and is
			// incremented before each append, so the flush fires when it reaches 101. For 250
			// items that gives batches of 100, 100 and 50.
			string viewID = view == null ? "" : view.ID;

			StringBuilder sb = new StringBuilder(10000);
			int counter = 1;
			initializeCAML(viewID, sb);

			Hashtable itemsLookup = new Hashtable();
			foreach (Item item in mItems)
				itemsLookup[item.ID] = item;
			foreach (Item item in items)
			{
				counter++;
				Message = "Creating item: " + item.DisplayName;

				appendCAML(sb, item);

				// After a flush the builder is reset and a fresh batch header written, so each
				// request is a complete Batch.
				if (counter > 100)
				{
					// ship it off
					writeItems(sb);
					sb.Clear();
					counter = 1;
					initializeCAML(viewID, sb);
				}
			}
			// counter is still 1 only when nothing was appended since the last flush, so no empty
			// batch is sent.
			if (counter > 1)
				writeItems(sb);
		}
		//--------------------------------------------------
		private void updateItems(View view, List<Item> items, List<FieldSwitch> fieldSwitches)
		{
			// Same batching as createItems, but only items that exist in mItems and differ in a
			// switched field are sent.
			string viewID = view == null ? "" : view.ID;

			StringBuilder sb = new StringBuilder(10000);
			int counter = 1;
			initializeCAML(viewID, sb);

			Hashtable itemsLookup = new Hashtable();
			foreach (Item item in mItems)
				itemsLookup[item.ID] = item;
			foreach (Item item in items)
			{
				Item spItem = null;
				// The lookup is built from top-level mItems only, so items nested in containers
				// are reported as not found and skipped.
				if (itemsLookup.ContainsKey(item.ID))
					spItem = itemsLookup[item.ID] as Item;
				if (spItem == null)
				{
					Logger.LogMessage("No SharePoint item found for: " + item.DisplayName + ", Item ID: " + item.ID);
					continue;
				}
				if (needsUpdate(spItem, item, fieldSwitches))
				{
					counter++;
					Message = "Updating item: " + item.DisplayName;

					appendCAML(sb, item);

					if (counter > 100)
					{
						// ship it off
						writeItems(sb);
						sb.Clear();
						counter = 1;
						initializeCAML(viewID, sb);
					}
				}
			}
			if (counter > 1)
				writeItems(sb);
		}
		//--------------------------------------------------
		public bool Create(View view, List<Item> items, List<FieldSwitch> fieldSwitches)
		{
			// reset output vars
			mSuccess = true;
			mCancelled = false;

			// Clears any leftover steps, so only this create chain runs.
			mActions.Clear();

			if (mSchema == null || mSchema.Count == 0)
			{
				Action<List> action0 = (List l) =>
				{
					l.readSchema();
				};
				mActions.Enqueue(action0);
			}

			Action<List> p = (List l) =>
			{
				l.createItems(view, items, fieldSwitches);
			};
			mActions.Enqueue(p);

			Action<List> next = mActions.Dequeue();
			next(this);

			return true;
		}
		//--------------------------------------------------
		public bool RemoveItem(string fileReference, string itemID)
		{
			// Sends a single Delete method through UpdateListItems; the outcome arrives in
			// callback_RemoveCompleted.
			Lists d = new Lists();
			setAuthentication(d);
			d.Url = generateURL(mUri, cWSSListsASMX);
			d.Proxy = generateProxy();
			d.UpdateListItemsCompleted += new DraraVan.WSSLists.UpdateListItemsCompletedEventHandler(callback_RemoveCompleted);

			StringBuilder sb = new StringBuilder();
			beginRemovePackage(sb);
			beginRemoveMethod(sb, 1, fileReference, itemID);
			endPackage(sb);

			try
			{
				Message = sb.ToString();
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(sb.ToString());

				// true only means the request was started; failures of the call itself show up in
				// the callback.
				d.UpdateListItemsAsync(this.ID, doc.DocumentElement, getListAsyncID());

				return true;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}
		}
		//--------------------------------------------------
		private void callback_RemoveCompleted(object sender, UpdateListItemsCompletedEventArgs e)
		{
			// Raises RemoveItemCompleted with a null item whether or not reading the result
			// succeeded.
			try
			{
				Message = e.Result.OuterXml;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
			if (RemoveItemCompleted != null)
				RemoveItemCompleted(this, null);
		}
		//--------------------------------------------------
		private Item findItem(Item container, string id)
		{
			// Depth-first search below one container, descending only into items that can hold
			// sub-items; the first ID match wins.
			foreach (Item item in container.SubItems)
			{
				if (item.ID == id) return item;
				if (item.CanContainSubItems)
				{
					Item subItem = findItem(item, id);
					if (subItem != null) return subItem;
				}
			}
			return null;
		}
		//--------------------------------------------------
		public Item FindItem(string id)
		{
			// Searches top-level items first, then each container's subtree, returning the first
			// item with that ID or null.
			foreach (Item item in mItems)
			{
				if (item.ID == id) return item;
				if (item.CanContainSubItems)
				{
					Item subItem = findItem(item, id);
					if (subItem != null) return subItem;
				}
			}
			return null;
		}
		//--------------------------------------------------
		public Item findItemByFileReference(Item container, string fileReference)
		{
			// Expects fileReference already lowercased and unescaped; only the item side is
			// lowercased here.
			foreach (Item item in container.SubItems)
			{
				if (item.FileReference.ToLowerInvariant() == fileReference) return item;
				if (item.CanContainSubItems)
				{
					Item subItem = findItemByFileReference(item, fileReference);
					if (subItem != null) return subItem;
				}
			}
			return null;
		}
		//--------------------------------------------------
		public Item FindItemByFileReference(string fileReference)
		{
			// Normalizes the search key once so nested comparisons can use it directly.
			fileReference = Uri.UnescapeDataString(fileReference.ToLowerInvariant());
			foreach (Item item in mItems)
			{
				if (item.FileReference.ToLowerInvariant() == fileReference) return item;
				if (item.CanContainSubItems)
				{
					Item subItem = findItemByFileReference(item, fileReference);
					if (subItem != null) return subItem;
				}
			}
			return null;
		}
		//--------------------------------------------------
		public void EnsureItem(Item item)
		{
			// Adds to the top level only when the ID is found nowhere in the item tree.
			if (FindItem(item.ID) == null)
				mItems.Add(item);
		}
		//--------------------------------------------------
		public bool Synchronize(View view, List<Item> items, List<FieldSwitch> fieldSwitches)
		{
			// reset output vars
			mSuccess = true;

			// Clears the queue, loads the schema if missing, then does a recursive read with the
			// given view.
			mActions.Clear();

			if (mSchema == null || mSchema.Count == 0)
			{
				Action<List> action0 = (List l) =>
				{
					l.readSchema();
				};
				mActions.Enqueue(action0);
			}

			Action<List> p = (List l) =>
			{
				l.readItems(view, true);
			};
			mActions.Enqueue(p);

			Action<List> next = mActions.Dequeue();
			next(this);

			return true;
		}
		//--------------------------------------------------
		public bool Write(View view, List<Item> items, List<FieldSwitch> fieldSwitches)
		{
			// reset output vars
			mSuccess = true;
			mCancelled = false;

			// Clears the queue, loads the schema if missing, then sends changed items through
			// updateItems.
			mActions.Clear();

			if (mSchema == null || mSchema.Count == 0)
			{
				Action<List> action0 = (List l) =>
				{
					l.readSchema();
				};
				mActions.Enqueue(action0);
			}

			Action<List> p = (List l) =>
			{
				l.updateItems(view, items, fieldSwitches);
			};
			mActions.Enqueue(p);

			Action<List> next = mActions.Dequeue();
			next(this);

			return true;
		}
		//--------------------------------------------------
		public bool ReadView(View view)
		{
			// A null view fails immediately and still raises ReadCompleted, so listeners waiting
			// on a read are released.
			if (view == null)
			{
				mSuccess = false;
				if (ReadCompleted != null)
					ReadCompleted(this);
				return false;
			}
			// callback_ReadView removes this handler and continues the action queue once the view
			// has read its details.
			view.ReadCompleted += mReadViewHandler;
			return view.Read(mFieldSwitches);
		}
		//--------------------------------------------------
		public bool ReadViews()
		{
			// NOTE this means getting the views only

			// reset output vars
			mSuccess = true;
			// Runs only the views request; callback_GetViewCollectionCompleted raises
			// ReadViewsCompleted because the queue is then empty.
			mActions.Clear();

			Action<List> p = (List l) =>
			{
				l.readViews();
			};
			mActions.Enqueue(p);

			Action<List> next = mActions.Dequeue();
			next(this);

			return true;
		}
		//--------------------------------------------------
		private bool readViews()
		{
			// Starts the async GetViewCollection call; views are parsed in
			// callback_GetViewCollectionCompleted, which continues the queue.
			Logger.EnteringMethod();

			Message = "Read Views";

			// reset output vars
			mSuccess = true;

			Views d = new Views();
			setAuthentication(d);
			d.Url = generateURL(mUri, cWSSViewsASMX);
			d.Proxy = generateProxy();
			d.GetViewCollectionCompleted += new DraraVan.WSSViews.GetViewCollectionCompletedEventHandler(callback_GetViewCollectionCompleted);
			try
			{
				d.GetViewCollectionAsync(mID, getListAsyncID());
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
				mSuccess = false;
			}
			finally
			{
				if (d != null)
				{
					d.Dispose();
					d = null;
				}
			}
			// Always returns false; the outcome is carried by mSuccess and the callback.
			return false;
		}
		//--------------------------------------------------
		private bool readViewsForDefaultCalendarItemGet()
		{
			// Same request as readViews, but its callback also picks the all-items view and
			// continues the queue without raising ReadViewsCompleted.
			Logger.EnteringMethod();

			Message = "Read Views";

			// reset output vars
			mSuccess = true;

			Views d = new Views();
			setAuthentication(d);
			d.Url = generateURL(mUri, cWSSViewsASMX);
			d.Proxy = generateProxy();
			d.GetViewCollectionCompleted += new DraraVan.WSSViews.GetViewCollectionCompletedEventHandler(callback_CalendarSpecialCase_GetViewCollectionCompleted);
			try
			{
				d.GetViewCollectionAsync(mID, getListAsyncID());
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
				mSuccess = false;
			}
			finally
			{
				if (d != null)
				{
					d.Dispose();
					d = null;
				}
			}
			return false;
		}
		//--------------------------------------------------
		private void readViewWrapper(View view)
		{
			// The wrapper handler reads the view's items recursively once the view's own read
			// completes.
			view.ReadCompleted += mViewReadWrapperHandler;
			view.Read(mFieldSwitches);
		}
		//--------------------------------------------------
		public bool GetItem(string path, string id)
		{
			// Fetches one item by ID from the given folder, using the default view's fields, else
			// the all-items view's, plus the base columns.
			Message = "GetItem";

			Lists l = new Lists();
			setAuthentication(l);
			l.Url = generateURL(mUri, cWSSListsASMX);
			l.Proxy = generateProxy();
			l.GetListItemsCompleted += new DraraVan.WSSLists.GetListItemsCompletedEventHandler(callback_GetListItemCompleted);

			// The ID is inserted into a CAML Eq filter typed as Integer.
			string strQuery = string.Format("<Where><Eq><FieldRef Name='ID' /><Value Type='Integer'>{0}</Value></Eq></Where>", id);
			string strViewID = "";
			string strViewFields = "";
			if (mDefaultView != null)
			{
				strViewID = mDefaultView.ID;
				strViewFields = mDefaultView.Fields;
			}
			else if(mAllItemsView != null)
			{
				strViewID = mAllItemsView.ID;
				strViewFields = mAllItemsView.Fields;
			}
			strViewFields = ensureBaseColumns(strViewFields);
			// The Folder query option restricts the lookup to that path.
			string strQueryOptions = "<Folder>" + path + "</Folder>";

			try
			{
				// RowLimit "1" asks for a single row; the callback also stops after the first row.
				l.GetListItemsAsync(mID, strViewID, generateNode("Query", strQuery), generateNode("ViewFields", strViewFields), "1", generateNode("QueryOptions", strQueryOptions), "", getListAsyncID());
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
				mSuccess = false;
			}
			finally
			{
				if (l != null)
				{
					l.Dispose();
					l = null;
				}
			}
			// Reflects only a synchronous failure to start the call.
			return mSuccess;
		}
		//--------------------------------------------------
		public bool Read(DateTime modifiedAfter)
		{
			return false;
		}
		//--------------------------------------------------
		public bool Read(bool isRecursive)
		{
			// For calendars, the item read is queued behind a views request so that it runs after
			// the all-items view has been picked; other lists read with the default view.
			if (mListType == ListTypes.Calendar)
			{
				Action<List> p = (List l) =>
				{
					l.readItems(mAllItemsView, isRecursive);
				};
				mActions.Enqueue(p);
				return readViewsForDefaultCalendarItemGet();
			}
			else
			{
				return Read(mDefaultView, isRecursive);
			}
		}
		//--------------------------------------------------
		public bool Read(View view, bool isRecursive)
		{
			Message = "Read with View";
			// Resets call state, records the view and recursion flag, and builds a fresh queue
			// that always starts with a schema read.
			initializeCallStates();

			mMostRecentView = view;
			mMostRecentQuery = null;
			mReadItemsIsRecursive = isRecursive;
			mActions.Clear();

			Action<List> action1 = (List l) =>
			{
				l.readSchema();
			};
			mActions.Enqueue(action1);

			// Calendars with no view read the views, so mAllItemsView is chosen, and then read all
			// items with it.
			if (mListType == ListTypes.Calendar)
			{
				// NOTE the behavior of the calendar is non-standard and we don't
				// want to get ALL the items unless there is no other view but
				// the "all items" view.
				if(view != null)
				{
					Action<List> p = (List l) =>
					{
						// NOTE special wrapper for the recurring items issue (I think)
						l.readViewWrapper(view);
					};
					mActions.Enqueue(p);
				}
				else
				{
					Action<List> pa = (List l) =>
					{
						l.readViewsForDefaultCalendarItemGet();
					};
					mActions.Enqueue(pa);
					Action<List> pb = (List l) =>
					{
						l.readItems(mAllItemsView, isRecursive);
					};
					mActions.Enqueue(pb);
				}
			}
			else
			{
				if (view != null)
				{
					Action<List> p = (List l) =>
					{
						// NOTE special wrapper for the recurring items issue (I think)
						l.readViewWrapper(view);
					};
					mActions.Enqueue(p);
				}
				else
				{
					// Without a view, either read items without any view or read views, then the
					// default view's details, then items.
					if (mNoView)
					{
						Action<List> p = (List l) =>
						{
							l.readItems(null, isRecursive);
						};
						mActions.Enqueue(p);
					}
					else
					{
						// The later lambdas read l.DefaultView when they run, after readViews has
						// parsed the views, not when they are queued.
						Action<List> pa = (List l) =>
						{
							// note this can cause weirdness
							l.readViews();
						};
						mActions.Enqueue(pa);
						Action<List> pb = (List l) =>
						{
							l.ReadView(l.DefaultView);
						};
						mActions.Enqueue(pb);
						Action<List> pc = (List l) =>
						{
							l.readItems(l.DefaultView, isRecursive);
						};
						mActions.Enqueue(pc);
					}
				}
			}

			// Starts the chain; the remaining steps run from the callbacks.
			Action<List> next = mActions.Dequeue();
			next(this);

			return true;
		}
		//--------------------------------------------------
		public bool Read(Query query)
		{
			// Builds a chain: schema if missing, email resolution if the query needs it, views and
			// the view details, then the query itself.
			Message = "Read with Query";
			initializeCallStates();

			// _queryView is used for this call only and then cleared; otherwise the default view
			// is used.
			mMostRecentView = _queryView ?? mDefaultView;
			_queryView = null;
			mMostRecentQuery = query;
			mReadItemsIsRecursive = query.IsRecursive;
			mActions.Clear();

			if (mSchema == null || mSchema.Count == 0)
			{
				Action<List> action0 = (List l) =>
				{
					l.readSchema();
				};
				mActions.Enqueue(action0);
			}

			// Email addresses in predicates are resolved through UserGroup before the query is
			// turned into CAML.
			if (query.EmailsInPredicates)
			{
				Action<List> action0 = (List l) =>
				{
					l.emailsToIDs(query);
				};
				mActions.Enqueue(action0);
			}

			// For calendars the views are read again, then the most recent view is looked up by ID
			// in the new list, so its details are read from the fresh object; the default view is
			// the fallback.
			if (mListType == ListTypes.Calendar)
			{
				Action<List> action1 = (List l) =>
				{
					// NOTE SharePoint behaves like this. the default view does not
					// get all occurances of recurring items so using "All Items" does.
					// Should probably train users to create a new view for all items
					// and then have it recognized in DraraVanWorker
					l.readViewsForDefaultCalendarItemGet();
				};
				mActions.Enqueue(action1);
				// the views were read again: the view's fields (the items' properties) come from the new one
				mActions.Enqueue((List l) => l.ReadView(l.mMostRecentView = l.mViews.Find(v => v.ID == l.mMostRecentView?.ID) ?? l.mDefaultView));
			}
			else
			{
				// views not read yet: read them first and take the default view they give
				if (mMostRecentView == null)
					mActions.Enqueue((List l) => l.readViews());
				// The lambda assigns the default view to mMostRecentView when none was set, using
				// the value that readViews produced.
				Action<List> action1 = (List l) =>
				{
					l.ReadView(mMostRecentView = mMostRecentView ?? mDefaultView);
				};
				mActions.Enqueue(action1);
			}
			// Runs last, after the schema is available for predicate checks.
			Action<List> action2 = (List l) =>
			{
				l.readItems(query);
			};
			mActions.Enqueue(action2);

			Action<List> next = mActions.Dequeue();
			next(this);

			// Reflects only failures that happened while starting the first step.
			return mSuccess;
		}
		//--------------------------------------------------
		public bool ReadSchema()
		{
			// Reads the schema directly without clearing mActions, so any steps left in the queue
			// run after the response arrives.
			initializeCallStates();
			readSchema();
			return mSuccess;
		}
		//--------------------------------------------------
		private void readSchema()
		{
			Logger.EnteringMethod();

			// Starts GetList; callback_GetListCompleted builds time zone, schema, field switches
			// and categories.
			Lists l = new Lists();
			setAuthentication(l);
			l.Url = generateURL(mUri, cWSSListsASMX);
			l.Proxy = generateProxy();
			l.GetListCompleted += new DraraVan.WSSLists.GetListCompletedEventHandler(callback_GetListCompleted);
			try
			{
				l.GetListAsync(mID, getListAsyncID());
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
				mSuccess = false;
			}
			finally
			{
				if (l != null)
				{
					l.Dispose();
					l = null;
				}
			}
		}
		//--------------------------------------------------
		private void emailsToIDs(Query query)
		{
			// Sends all predicate emails in one GetUserLoginFromEmail request; the callback
			// replaces them in the most recent query.
			Logger.EnteringMethod();

			UserGroup u = new UserGroup();
			setAuthentication(u);
			u.Url = generateURL(mUri, cWSSUserGroupASMX);
			u.Proxy = generateProxy();
			u.GetUserLoginFromEmailCompleted += new DraraVan.WSSUserGroup.GetUserLoginFromEmailCompletedEventHandler(callback_GetUserLoginFromEmailCompleted);
			try
			{
				// build the user queries
				XmlNode n = (new XmlDocument()).CreateNode(XmlNodeType.Element, "Users", "");
				// Each email becomes a User element with an Email attribute inside the Users node.
				StringBuilder sb = new StringBuilder();
				foreach (string email in query.PredicateEmails)
				{
					sb.AppendFormat("<User Email='{0}'/>", email);
				}
				n.InnerXml = sb.ToString();

				u.GetUserLoginFromEmailAsync(n, getListAsyncID());
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
				mSuccess = false;
			}
			finally
			{
				if (u != null)
				{
					u.Dispose();
					u = null;
				}
			}
		}
		//--------------------------------------------------
		private string ensureBaseColumns(string viewFields)
		{
			// Appends FieldRef elements for the data class's required columns and for every text
			// column not already required. With required "Title" and text columns "Title" and
			// "Body", it appends Title once and Body once after viewFields.
			StringBuilder sb = new StringBuilder();
			if (mListData != null)
			{
				foreach (string name in mListData.RequiredColumnNames)
					sb.AppendFormat("<FieldRef Name='{0}' />", name);
			}
			if (mSchema != null)
			{
				// NOTE we need this because of a bug in SharePoint regarding
				// fields that are attachments or very long.
				foreach (KeyValuePair<string, BaseColumn> kvp in mSchema)
				{
					if (kvp.Value.IsText)
					{
						if (mListData == null || !mListData.RequiredColumnNames.Contains(kvp.Value.Name))
						{
							sb.AppendFormat("<FieldRef Name='{0}' />", kvp.Value.Name);
						}
					}
				}
			}
			return viewFields + sb.ToString();
		}
		//--------------------------------------------------
		private bool readItems(string viewID, string query, string viewFields, string queryOptions)
		{
			// Shared by all item reads: adds the base columns, adds calendar recurrence options,
			// and starts GetListItems with callback_GetListItemsCompleted.
			Message = "read Items";

			Lists l = new Lists();
			setAuthentication(l);
			l.Url = generateURL(mUri, cWSSListsASMX);
			l.Proxy = generateProxy();
			l.GetListItemsCompleted += new DraraVan.WSSLists.GetListItemsCompletedEventHandler(callback_GetListItemsCompleted);

			viewFields = ensureBaseColumns(viewFields);

			if (ListType == ListTypes.Calendar)
			{
				// NOTE you need the recurrence version and the expand to get all occurances of
				// a recurring event.
				if (queryOptions == null)
					queryOptions = "";
				queryOptions += "<RecurrencePatternXMLVersion>v3</RecurrencePatternXMLVersion><ExpandRecurrence>True</ExpandRecurrence><RecurrenceOrderBy>TRUE</RecurrenceOrderBy>";
			}
			try
			{
				// A null view ID is sent as "" and RowLimit is fixed at 10000.
				l.GetListItemsAsync(mID, viewID == null ? "" : viewID, generateNode("Query", query), generateNode("ViewFields", viewFields), "10000", generateNode("QueryOptions", queryOptions), "", getListAsyncID());
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
				mSuccess = false;
				// A failure to start the call ends the chain here, so ReadCompleted is raised
				// directly.
				if (ReadCompleted != null)
					ReadCompleted(this);
			}
			finally
			{
				if (l != null)
				{
					l.Dispose();
					l = null;
				}
			}
			return mSuccess;
		}
		//--------------------------------------------------
		private bool readItems(View view, bool isRecursive)
		{
			// Builds query options from the recursion flags and takes view ID, query and fields
			// from the view when one is given.
			Message = "read Items with view";

			string viewID = "";
			string query = "";
			string viewFields = "";
			string queryOptions = "";
			// Uses the stored flag from the last Read call; a root-level mUri, whose AbsolutePath
			// is "/", gets an empty Folder element.
			if (mReadItemsIsRecursive)
			{
				// NOTE if not in root folder then make it relative to here
				if (mUri.AbsolutePath.Length > 1)
					queryOptions = "<Folder>" + FolderRelativeUrl + "</Folder>";
				else
					queryOptions = "<Folder></Folder>";
			}
			if (view != null)
			{
				viewID = view.ID;
				query = view.Query;
				viewFields = view.Fields;
			}
			if (mExtraViewFields != null)
			{
				viewFields += mExtraViewFields;
			}
			// The method's own flag adds the RecursiveAll scope and mandatory columns on top of
			// any Folder option.
			if(isRecursive)
			{
				queryOptions += "<IncludeMandatoryColumns>TRUE</IncludeMandatoryColumns><ViewAttributes Scope=\"RecursiveAll\"/>";
			}
			return readItems(viewID, query, viewFields, queryOptions);
		}
		//--------------------------------------------------
		private bool readItems(Query query)
		{
			// NOTE here is a problem! If the List Schema is not ready yet, then the
			// columns cannot be checked, so we need to ensure this is done first. This
			// complicates everything but makes the columns added and removed work :)
			Message = "read Items with query";

			// Checks every predicate against the schema; one unknown column stops the read, raises
			// ReadCompleted and returns false.
			List<Predicate> pl = new List<Predicate>();
			foreach (Predicate p in query.Predicates)
			{
				// support Issues issue with body field
				if (ListType == ListTypes.Issues)
					p.ChangeNameTo("Body", "Comment");

				if (!mSchema.ContainsKey(p.Name))
				{
					Message = "Predicate " + p.Name + " is not in list schema";
					if (ReadCompleted != null)
						ReadCompleted(this);
					return false;
				}

				// NOTE this is to fix a problem with a bad filter
				if (p.Name == "PercentComplete" && mSchema[p.Name].Type != "Number")
				{
					pl.Add(p);
				}
			}

			// PercentComplete predicates whose column is not a Number are removed after the loop,
			// since removing them while enumerating Predicates would invalidate the foreach.
			foreach (Predicate p in pl)
				query.RemovePredicate(p);

			string viewID = "";
			string querycaml = "";
			string viewFields = "";
			string queryOptions = "";
			// A recursive query always gets a Folder element; with mUri path "/sites/team" and
			// FolderRelativeUrl "sites/team/Lists/Tasks" it becomes
			// "<Folder>sites/team/Lists/Tasks</Folder>".
			if (query.IsRecursive)
			{
				// NOTE you must add the list url if you want it to be a generic query (this should
				// caught earlier) and SharePoint requires a <Folder> tag for a recursive query.
				queryOptions = "<IncludeMandatoryColumns>TRUE</IncludeMandatoryColumns><ViewAttributes Scope=\"RecursiveAll\" /><DateInUtc>TRUE</DateInUtc><Folder>";
				if (mUri.AbsolutePath.Length > 1)
					queryOptions += FolderRelativeUrl;
				queryOptions += "</Folder>";
			}
			if (query != null)
			{
				// The view supplies only ID and fields here; the filter comes from the query's own
				// CAML.
				if (mDefaultView != null) // NOTE get the viewFields from here because empty results in no columns
				{
					viewID = mDefaultView.ID;
					viewFields = mDefaultView.Fields;
				}
				else if(mAllItemsView != null) // NOTE Some backups (maybe older ones) only have the default view
				{
					viewID = mAllItemsView.ID;	// since this didn't get exported. Assume anything complicated
					viewFields = mAllItemsView.Fields;	// had a view to work with.
				}
				else
				{
					viewID = "";
					viewFields = "";
					// NOTE if it has no views things become more complicated.
					// In this case, revert to a spurious call to readItems and
					// then sort it all out when its returned
				}
				querycaml = query.ToInnerCaml();
			}

			return readItems(viewID, querycaml, viewFields, queryOptions);
		}
		//--------------------------------------------------
		public Item FindContainerByRootPath(Item container, string rootPath)
		{
			// Depth-first over top-level items or a container's sub-items; the first container
			// whose RootPath is a suffix of rootPath wins, so an item with RootPath "docs/a"
			// matches "x/docs/a".
			foreach (Item item in container == null ? mItems : container.SubItems)
			{
				if (item.CanContainSubItems)
				{
					if (rootPath.EndsWith(item.RootPath))
					{
						return item;
					}
					else
					{
						Item subItem = FindContainerByRootPath(item, rootPath);
						if (subItem != null) return subItem;
					}
				}
			}
			return null;
		}
		//--------------------------------------------------
		private List<Item> buildItems(List<XmlNode> allNodes)
		{
			// Wraps each row node in an Item in the same order; items are placed in the tree
			// later.
			List<Item> items = new List<Item>();
			foreach (XmlNode node in allNodes)
			{
				items.Add(new Item(ActivityReporter, this, node));
			}
			return items;
		}
		//--------------------------------------------------
		private int getStartingDepth(List<Item> allItems)
		{
			// Depth is the number of '/'-separated parts in FileReference: "Lists/Tasks/1_.000"
			// gives 3. Starts at 1000, which an empty list keeps, so no depth level is found.
			int depth = 1000;
			foreach (Item item in allItems)
			{
				int level = item.FileReference.Split(new char[] { '/' }).Length;
				if (level < depth)
					depth = level;
			}
			return depth;
		}
		//--------------------------------------------------
		private List<Item> getItemsForDepth(List<Item> allItems, int depth)
		{
			// Returns every item whose FileReference has exactly this many parts.
			List<Item> items = new List<Item>();
			foreach (Item item in allItems)
			{
				int currentDepth = item.FileReference.Split(new char[] { '/' }).Length;
				if (currentDepth == depth)
					items.Add(item);
			}
			return items;
		}
		//--------------------------------------------------
		private void parseGetListItemsResult(XmlNode n)
		{
			// Places parsed rows into mItems level by level, so parents are registered before
			// their children look them up.
			Logger.EnteringMethod();

			// because we can get just some items with a query, need to not clear
			// the categories
			if (mSchema.ContainsKey("Categories") && !(mSchema["Categories"] is Choice))
				mCategories.Clear();

			// Maps a container's FileReference to the container item, so children can find it
			// through ParentFileReference.
			Dictionary<string, Item> parentLookupList = new Dictionary<string, Item>();

			Item container = null;
			List<XmlNode> allNodes = getRows(n);
			List<Item> allItems = buildItems(allNodes);
			// Processing stops at the first depth with no items, so a gap in depths leaves deeper
			// items out.
			int depth = getStartingDepth(allItems);
			List<Item> items = getItemsForDepth(allItems, depth);
			while (items.Count > 0)
			{
				foreach (Item item in items)
				{
					handleItemCategories(item);

					// NOTE we should not do this for a query (I think)
					if (mMostRecentQuery == null)
					{
						// An item whose parent was not among shallower rows has no container and
						// lands at the top level.
						container = parentLookupList.ContainsKey(item.ParentFileReference) ? parentLookupList[item.ParentFileReference] : null;

						if (item.CanContainSubItems && !parentLookupList.ContainsKey(item.FileReference))
							parentLookupList.Add(item.FileReference, item);

						if (container == null)
							mItems.Add(item);
						else
							container.SubItems.Add(item);
					}
					else
					{
						mItems.Add(item);
					}
				}
				items = getItemsForDepth(allItems, ++depth);
			}

			// Keyword filtering runs on the flat result only when this read came from a query.
			if (mMostRecentQuery != null)
				handleQueryKeywords();

			Logger.ExitingMethod();
		}
		//--------------------------------------------------
		private void parseViewCollection(XmlNode n)
		{
			Logger.EnteringMethod();

			// Replaces mViews with the views that parsed successfully; mAllItemsView and
			// mDefaultView keep their old values when no view matches.
			mViews.Clear();
			foreach (XmlNode child in n)
			{
				View view = new View(mActivityReporter, this, child);
				if (view.Success)
				{
					// With several views ending in AllItems.aspx, the last one in the response
					// ends up as mAllItemsView.
					if (view.DisplayUrl.EndsWith(cAllItems))
						mAllItemsView = view;
					// The default view is found by exact URL equality with DefaultViewUrl and is
					// marked IsDefault.
					if (view.DisplayUrl == mDefaultViewUrl)
					{
						mDefaultView = view;
						view.IsDefault = true;
					}
					mViews.Add(view);
				}
			}

			Logger.ExitingMethod();
		}
		//--------------------------------------------------
		private void applyKeyword(string keyword, bool include)
		{
			// Removes top-level items that lack the keyword when include is true, or contain it
			// when false. Removal happens after the scan so the list is not changed while
			// enumerating.
			List<Item> removeList = new List<Item>();
			foreach (Item item in mItems)
			{
				if (include)
				{
					if (!item.IncludesKeyword(keyword))
						removeList.Add(item);
				}
				else
				{
					if (item.IncludesKeyword(keyword))
						removeList.Add(item);
				}
			}
			foreach (Item item in removeList)
				mItems.Remove(item);
		}
		//--------------------------------------------------
		private void handleQueryKeywords()
		{
			if (mMostRecentQuery == null) return;
			if (mMostRecentQuery.Keywords == null || mMostRecentQuery.Keywords.Length == 0) return;
			// Splits on spaces: "alpha -beta" keeps items containing "alpha" and then drops those
			// containing "beta"; a leading "+" is stripped and treated like a plain keyword.
			string[] keywords = mMostRecentQuery.Keywords.Split(new char[] { ' ' });
			foreach (string token in keywords)
			{
				bool include = true;
				string keyword = token;
				if (keyword.StartsWith("+"))
					keyword = keyword.Substring(1);
				else if (keyword.StartsWith("-"))
				{
					include = false;
					keyword = keyword.Substring(1);
				}
				applyKeyword(keyword, include);
			}
		}
		#endregion
		#region callbacks
		//--------------------------------------------------
		private void callback_GetUserLoginFromEmailCompleted(object sender, DraraVan.WSSUserGroup.GetUserLoginFromEmailCompletedEventArgs e)
		{
			try
			{
				// Maps each returned Email to its DisplayName; entries missing either attribute
				// are skipped and the first entry for an email wins.
				SortedList<string, string> resolvedEmails = new SortedList<string, string>();
				XmlNode users = e.Result;
				foreach (XmlNode user in users)
				{
					XmlNode attrValue = user.Attributes.GetNamedItem("Email");
					XmlNode attrDisplayName = user.Attributes.GetNamedItem("DisplayName");
					if (attrValue != null && attrDisplayName != null && !resolvedEmails.ContainsKey(attrValue.Value))
						resolvedEmails.Add(attrValue.Value, attrDisplayName.Value);
				}
				mMostRecentQuery.ReplaceEmails(resolvedEmails);
			}
			catch (Exception ex)
			{
				mSuccess = false;
				if (ex.InnerException is WebException)
				{
					Message = ex.InnerException.Message;
					Logger.LogException(ex.InnerException);
					// if this is an authorization exception record this
					if (IsNotAuthorizedException(ex.InnerException as WebException))
					{
						mIsAuthorized = false;
						Message += "\r\n\r\nThis can occur when you use email addresses in your filters but do not have sufficient access to SharePoint to get additional user information.";
					}
				}
				else
				{
					Message = ex.Message;
					Logger.LogException(ex);
				}
			}
			// The chain continues even after a failure, with mSuccess already false.
			if (mActions.Count > 0)
			{
				Action<List> next = mActions.Dequeue();
				next(this);
			}
			if (mSuccess)
				Message = cDone;
		}
		//--------------------------------------------------
		private void callback_GetViewCollectionCompleted(object sender, DraraVan.WSSViews.GetViewCollectionCompletedEventArgs e)
		{
			// Parses views, then continues the queue, or, when it is empty, raises
			// ReadViewsCompleted.
			try
			{
				parseViewCollection(e.Result);
			}
			catch (WebException ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}

			if (mActions.Count > 0)
			{
				Action<List> next = mActions.Dequeue();
				next(this);
			}
			else
			{
				if (ReadViewsCompleted != null)
					ReadViewsCompleted(this);
				if (mSuccess)
					Message = cDone;
			}
		}
		//--------------------------------------------------
		private void callback_GetViewCollectionCompleted_AndReadItems(object sender, DraraVan.WSSViews.GetViewCollectionCompletedEventArgs e)
		{
			// Parses the views and starts a recursive Read with the default view, which clears and
			// rebuilds the action queue.
			try
			{
				parseViewCollection(e.Result);

				Read(DefaultView, true);
			}
			catch (WebException ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}
		}
		//--------------------------------------------------
		private void callback_CalendarSpecialCase_GetViewCollectionCompleted(object sender, DraraVan.WSSViews.GetViewCollectionCompletedEventArgs e)
		{
			try
			{
				parseViewCollection(e.Result);

				// parseViewCollection keeps the last all-items match; this loop resets
				// mAllItemsView to the first one.
				foreach (View view in mViews)
					if (view.DisplayUrl.EndsWith(cAllItems))
					{
						mAllItemsView = view;
						break;
					}
			}
			catch (WebException ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}

			if (mActions.Count > 0)
			{
				Action<List> next = mActions.Dequeue();
				next(this);
			}
		}
		//--------------------------------------------------
		private void callback_GetListCompleted(object sender, GetListCompletedEventArgs e)
		{
			// The steps run in this order because field switches and categories are built from the
			// schema just parsed; a failure in any step skips the later ones.
			XmlNode n = null;
			try
			{
				n = e.Result;
				buildTimeZone(n);
				buildSchema(n);
				buildFieldSwitches();
				buildCategories();
				_lastGetDateTime = DateTime.Now;
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
			}

			if (mActions.Count > 0)
			{
				Action<List> next = mActions.Dequeue();
				next(this);
			}
			else
			{
				if (ReadSchemaCompleted != null)
					ReadSchemaCompleted(this);
				if (mSuccess)
					Message = cDone;
			}
		}

		//--------------------------------------------------
		private void callback_GetListItemCompleted(object sender, GetListItemsCompletedEventArgs e)
		{
			// Keeps only the first returned row and adds it to the top level if its ID is not
			// already in the tree.
			Item item = null;
			try
			{
				foreach (XmlNode n in getRows(e.Result))
				{
					item = new Item(mActivityReporter, this, n);
					EnsureItem(item);
					break;
				}
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
			}

			if (GetItemCompleted != null)
				GetItemCompleted(this, item);
			if (mSuccess)
				Message = cDone;
		}
		//--------------------------------------------------
		private void callback_GetListItemsCompleted(object sender, GetListItemsCompletedEventArgs e)
		{
			// NOTE: this could be a change from items to the full list
			mItems.Clear();

			// mItems was cleared above, so each completed read replaces the previous items rather
			// than merging with them.
			try
			{
				parseGetListItemsResult(e.Result);
				_lastReadDateTime = DateTime.Now;
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
				if (ex.InnerException != null)
					Logger.LogException(ex.InnerException);
			}

			if (mActions.Count > 0)
			{
				Action<List> next = mActions.Dequeue();
				next(this);
			}
			else
			{
				if (ReadCompleted != null)
					ReadCompleted(this);
				if (mSuccess)
					Message = cDone;
			}
		}
		//--------------------------------------------------
		private void list_ReadCompleted(object sender)
		{
			if (ReadCompleted != null)
				ReadCompleted(this);
		}
		//--------------------------------------------------
		private void list_WriteCompleted(object sender)
		{
			if (WriteCompleted != null)
				WriteCompleted(this);
		}
		//--------------------------------------------------
		private void callback_UpdateListItemsCompleted(object sender, UpdateListItemsCompletedEventArgs e)
		{
			// For each returned row, a new ID counts as created and is appended; a known ID counts
			// as updated. Raises WriteCompleted once per batch response.
			try
			{
				foreach (XmlNode n in getRows(e.Result))
				{
					Item item = new Item(mActivityReporter, this, n);
					Item existing = FindItem(item.ID);
					if (existing == null)
					{
						mCreatedIDs.Add(item.ID);
						mItems.Add(item);
					}
					else
					{
						mUpdatedIDs.Add(item.ID);
						// Only top-level items are replaced in place; an existing nested item is
						// recorded as updated but left unchanged in its container.
						if (mItems.IndexOf(existing) >= 0)
							mItems[mItems.IndexOf(existing)] = item;
					}
				}
			}
			catch (Exception ex)
			{
				mSuccess = false;
				Logger.LogException(ex);
			}
			list_WriteCompleted(this);
		}
		//--------------------------------------------------
		private void callback_ReadView(object sender)
		{
			(sender as View).ReadCompleted -= mReadViewHandler;

			// The handler has already been removed, so the next read of the same view does not run
			// this callback twice.
			if (mActions.Count > 0)
			{
				Action<List> next = mActions.Dequeue();
				next(this);
			}
			else
			{
				if (ReadCompleted != null)
					ReadCompleted(this);
				if (mSuccess)
					Message = cDone;
			}
		}
		//--------------------------------------------------
		// Used in Calendar lists to work around problems with recurring items
		private void callback_ViewReadWrapper(object sender)
		{
			// Detaches itself, then reads the view's items recursively; that read's callback
			// continues the queue.
			View view = sender as View;
			view.ReadCompleted -= mViewReadWrapperHandler;

			readItems(view, true);
		}
		#endregion
		#region helpers
		//--------------------------------------------------
		private void threadReadView(object o)
		{
			(o as View).ReadSynchronous();
		}
		//--------------------------------------------------
		private void buildTimeZone(XmlNode n)
		{
			// Computes the server and client offsets from UTC in minutes, using the TimeZone text
			// inside RegionalSettings.
			string localTimezone = null;
			foreach (XmlNode childn in n.ChildNodes)
			{
				if (childn.Name == cRegionalSettings)
				{
					foreach (XmlNode grandchildn in childn.ChildNodes)
					{
						if (grandchildn.Name == cTimeZone)
						{
							localTimezone = grandchildn.InnerText;
							break;
						}
					}
					break;
				}
			}

			if (localTimezone != null && localTimezone.Length > 0)
			{
				// NOTE since SharePoint sends the local time zone, but in the reverse
				// sign to what is needed here, do an inversion
				int.TryParse(localTimezone, out mServerMinutesFromGMT);
				// The parsed value is negated: a TimeZone of "480" gives a server offset of -480.
				// With a client at +60 minutes the server-client offset is 60 - (-480) = 540.
				mServerMinutesFromGMT = -mServerMinutesFromGMT;

				DateTime now = DateTime.Now;
				DateTime utc = now.ToUniversalTime();
				TimeSpan ts = now - utc;
				// Only Hours and Minutes of the local-minus-UTC span are used.
				mClientMinutesFromGMT = (ts.Hours * 60) + ts.Minutes;

				mServerClientOffsetMinutes = mClientMinutesFromGMT - mServerMinutesFromGMT;
			}
			else
			{
				mServerMinutesFromGMT = 0;
				mClientMinutesFromGMT = 0;
				mServerClientOffsetMinutes = 0;
			}
		}
		/// <summary>
		/// Clears and rebuilds the schema from Field elements inside Fields, and reads the hidden,
		/// versioning and checkout flags from the List attributes.
		/// </summary>
		private void buildSchema(XmlNode listNode)
		{
			Logger.EnteringMethod();
			mSchema.Clear();

			// NOTE check to see if this is a hidden list such as User Information
			foreach (XmlAttribute xa in listNode.Attributes)
			{
				// Attribute names and values are compared case-insensitively; a value other than
				// "true" sets the flag false.
				if (xa.Name.ToLowerInvariant() == "hidden")
					_hidden = xa.Value.ToLowerInvariant() == "true";

				if (xa.Name.ToLowerInvariant() == "enableversioning")
					_enableVersioning = xa.Value.ToLowerInvariant() == "true";

				if (xa.Name.ToLowerInvariant() == "requirecheckout")
					_requireCheckout = xa.Value.ToLowerInvariant() == "true";
			}

			foreach (XmlNode fieldsNode in listNode)
			{
				if (fieldsNode.Name == cFields)
				{
					foreach (XmlNode fieldNode in fieldsNode)
					{
						if (fieldNode.Name == cField)
						{
							// Fields the factory cannot turn into a column are logged and left
							// out. A repeated column name makes Add throw, which the GetList
							// callback catches and records as a failure.
							BaseColumn bc = DraraVan.Columns.Factory.CreateColumn(fieldNode);
							if (bc == null)
							{
								Logger.LogError("null column for: " + fieldNode.OuterXml);
							}
							else
							{
								mSchema.Add(bc.Name, bc);
							}
						}
					}
				}
			}
			Logger.ExitingMethod();
		}
		//--------------------------------------------------
		private void buildFieldSwitches()
		{
			// Creates one FieldSwitch per schema column and keeps a name map so required columns
			// can be flagged.
			Logger.EnteringMethod();
			mFieldSwitches.Clear();
			SortedList<string, FieldSwitch> fieldSwitchesMap = new SortedList<string, FieldSwitch>();
			foreach (KeyValuePair<string, BaseColumn> kvp in mSchema)
			{
				BaseColumn c = kvp.Value;
				FieldSwitch fs = new FieldSwitch(c.Name, c.Name, c.DisplayName, false, true);
				mFieldSwitches.Add(fs);
				fieldSwitchesMap[fs.SPName] = fs;
			}

			// NOTE initial state of unknown list types will be blank
			if (mListType == ListTypes.Unknown)
			{
				// Unknown lists get no defaults because their data class is the plain BaseData
				// chosen for every unmatched type.
				Logger.LogMessage("Current List Type for [" + mDisplayName + "] is Unknown so unable to set default field switches");
			}
			else
			{
				// setting some items true by default
				foreach (string colName in mListData.RequiredColumnNames)
				{
					// Required columns of the list's data class that exist in the schema are
					// switched on by default.
					if (fieldSwitchesMap.ContainsKey(colName))
					{
						fieldSwitchesMap[colName].IsDefaultValue = true;
					}
				}
			}
			Logger.ExitingMethod();
		}
		//--------------------------------------------------
		private void buildCategories()
		{
			// A Choice-typed Categories column replaces the category set with its declared
			// choices; otherwise the set is filled from item values as items are parsed.
			Logger.EnteringMethod();

			// NOTE if the Categories column is a choice column we can get the
			// categories from that choice list
			if (mSchema.ContainsKey("Categories"))
			{
				BaseColumn c = mSchema["Categories"];
				if (c is Choice)
				{
					mCategories.Clear();
					foreach (string choice in (c as Choice).Choices)
						mCategories.Add(choice);
				}
			}

			Logger.ExitingMethod();
		}
		//--------------------------------------------------
		// handles the category column
		private void handleItemCategories(Item item)
		{
			// Splits the item's Categories value on ';' and adds each trimmed, non-empty part:
			// "Red; Blue" adds "Red" and "Blue".
			string value = item.GetAttributeValue("Categories");
			if(!string.IsNullOrEmpty(value))
			{
				string[] parts = value.Split(new char[] { ';' });
				foreach (string part in parts)
				{
					// Note that we don't look at the '#' number here since it is a non-difference
					string choice = part.Trim();
					if (choice.Length > 0 && !mCategories.Contains(choice))
						mCategories.Add(choice);
				}
			}
		}
		/// <summary>
		/// Writes the base connector's XML, then a Schema element with each column's raw XML in
		/// column-name order.
		/// </summary>
		protected override void toXml(XmlTextWriter w)
		{
			base.toXml(w);

			w.WriteStartElement("Schema");
			foreach (KeyValuePair<string, BaseColumn> kvp in mSchema)
			{
				w.WriteRaw(kvp.Value.ToXml());
			}
			w.WriteEndElement();
		}
		#endregion
		#region member variables
		/// <summary>
		/// When true, a read with no view skips reading views and queries items without any view.
		/// </summary>
		private bool mNoView = false;
		private View mDefaultView = null;
		private string mExtraViewFields = null;
		private bool _hidden = false;
		private bool _enableVersioning = false;
		private bool _requireCheckout = false;
		private int mServerMinutesFromGMT = 0;
		private int mClientMinutesFromGMT = 0;
		private int mServerClientOffsetMinutes = 0;
		/// <summary>
		/// Holds the isRecursive flag of the last Read call for use by later queued steps.
		/// </summary>
		private bool mReadItemsIsRecursive = false;
		private View mAllItemsView = null;
		/// <summary>
		/// mMostRecentView and mMostRecentQuery describe the read in progress; a non-null query
		/// switches parsing to a flat list with keyword filtering.
		/// </summary>
		private View mMostRecentView = null;
		private Query mMostRecentQuery = null;
		private List<string> mCreatedIDs = new List<string>();
		private List<string> mUpdatedIDs = new List<string>();
		private List<string> mDeletedIDs = new List<string>();
		//--------------------------
		private ListTypes mListType = ListTypes.Unknown;
		/// <summary>
		/// Chosen by buildListData from the list type; supplies the required column names used for
		/// view fields and field switch defaults.
		/// </summary>
		private BaseData mListData = null;
		private Uri mDisplayUri = null;
		//--------------------------
		private DraraVanSharePointCallback mReadViewHandler = null;
		private DraraVanSharePointCallback mViewReadWrapperHandler = null;

		#endregion
		#region execution queue members
		#endregion
	}
}
