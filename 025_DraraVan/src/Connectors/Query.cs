using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using DraraVan.Columns;
using DraraVan.Utilities;

/// <summary>
/// Summary description for Query.
/// </summary>
///
namespace DraraVan.Connectors
{
    /// <summary>
    /// Query
    /// </summary>
    public partial class Query
    {
        #region properties

        /// <summary>
        /// content type
        /// </summary>
        private const string cQuery = "Query";

        /// <summary>
        /// content type
        /// </summary>
        private const string cLanguage = "Language";

        /// <summary>
        /// content type
        /// </summary>
        private const string cSearchSiteOnly = "SearchSiteOnly";

        /// <summary>
        /// content type
        /// </summary>
        private const string cRowLimit = "RowLimit";

        /// <summary>
        /// content type
        /// </summary>
        private const string cKeywords = "Keywords";

        /// <summary>
        /// content type
        /// </summary>
        private const string cContentTypeFilters = "ContentTypeFilters";

        /// <summary>
        /// content type
        /// </summary>
        private const string cContentTypeFilter = "ContentTypeFilter";

        /// <summary>
        /// content type
        /// </summary>
        private const string cConditions = "Conditions";

        /// <summary>
        /// content type
        /// </summary>
        private const string cFilename = "Filename";

        // content type strings
        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeFolder = "Folder";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeTask = "Task";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeProjectTask = "Project Task";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeProjectMilestone = "Project Milestone";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeIssue = "Issue";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeProjectIssue = "Project Issue";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeEvent = "Event";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeDocument = "Document";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeAnnouncement = "Announcement";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeDiscussion = "Discussion";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeMessage = "Message";

        /// <summary>
        /// content type
        /// </summary>
        public const string cContentTypeHyperlink = "Link";

        public const string cContentTypeImage = "Picture";

        // end content type strings

        // conjunctions
        /// <summary>
        /// Conjunctions
        /// </summary>
        public enum Conjunctions
        {
            /// <summary>
            /// unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// begin - not actually used - but it is does represent the beginning of a compound predicate
            /// </summary>
            Begin,

            /// <summary>
            /// and
            /// </summary>
            And,

            /// <summary>
            /// or
            /// </summary>
            Or,

            /// <summary>
            /// nested and, this is a double "and" needed to nest expressions
            /// </summary>
            NestedAnd,

            /// <summary>
            /// nested or, this is a double "or" needed to nest expressions
            /// </summary>
            NestedOr,

            /// <summary>
            /// end - not actually used - but it is does represent the end of a compound predicate
            /// </summary>
            End
        }// end enum Conjunctions
        // end conjunctions

        // meeting instances
        /// <summary>
        /// MeetingInstanceIDs
        /// </summary>
        public enum MeetingInstanceIDs
        {
            /// <summary>
            /// Unspecified
            /// </summary>
            Unspecified = -3,

            /// <summary>
            /// AllWithSeries
            /// </summary>
            AllWithSeries = -2,

            /// <summary>
            /// AllButSeries
            /// </summary>
            AllButSeries = -1,

            /// <summary>
            /// Series
            /// </summary>
            Series = 0

        }// end enum MeetingInstanceIDs
        // end meeting instances

        // content types
        /// <summary>
        /// ContentTypes
        /// </summary>
        public enum ContentTypes
        {
            /// <summary>
            /// unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Folders
            /// </summary>
            AllFolders,

            /// <summary>
            /// Folder
            /// </summary>
            Folder,

            /// <summary>
            /// Tasks
            /// </summary>
            AllTasks,

            /// <summary>
            /// Task
            /// </summary>
            Task,

            /// <summary>
            /// ProjectTask
            /// </summary>
            ProjectTask,

            /// <summary>
            /// ProjectMilestone
            /// </summary>
            ProjectMilestone,

            /// <summary>
            /// Issues
            /// </summary>
            AllIssues,

            /// <summary>
            /// Issue
            /// </summary>
            Issue,

            /// <summary>
            /// ProjectIssue
            /// </summary>
            ProjectIssue,

            /// <summary>
            /// Events
            /// </summary>
            AllEvents,

            /// <summary>
            /// Event
            /// </summary>
            Event,

            /// <summary>
            /// Documents
            /// </summary>
            AllDocuments,

            /// <summary>
            /// Document
            /// </summary>
            Document,

            /// <summary>
            /// Announcements
            /// </summary>
            AllAnnouncements,

            /// <summary>
            /// Announcement
            /// </summary>
            Announcement,

            /// <summary>
            /// Discussions
            /// </summary>
            AllDiscussions,

            /// <summary>
            /// Discussion
            /// </summary>
            Discussion,

            /// <summary>
            /// Message
            /// </summary>
            Message,

            /// <summary>
            /// Hyperlinks
            /// </summary>
            AllHyperlinks,

            /// <summary>
            /// Hyperlink
            /// </summary>
            Hyperlink,

            /// <summary>
            /// Image
            /// </summary>
            Image
        }// end enum ContentTypes

        /// <summary>
        /// Returns true if we need to expand this content type into its elements, false if it is its own content type
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static bool ExpandableContentType(Query.ContentTypes contentType)
        {
            // Only the All groups listed here expand. AllHyperlinks falls through to false and is
            // treated as its own type.
            switch (contentType)
            {
                case Query.ContentTypes.AllFolders:
                case Query.ContentTypes.AllTasks:
                case Query.ContentTypes.AllIssues:
                case Query.ContentTypes.AllEvents:
                case Query.ContentTypes.AllDocuments:
                case Query.ContentTypes.AllDiscussions:
                case Query.ContentTypes.AllAnnouncements:
                    return true;
            }
            return false;
        }// end method ExpandableContentType

        /// <summary>
        /// Returns a list of the expanded content types
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static List<Query.ContentTypes> GetExpandedContentTypes(Query.ContentTypes contentType)
        {
            // Any type without a case, including concrete types, Unknown and AllHyperlinks, gives
            // an empty list.
            List<Query.ContentTypes> contentTypes = new List<ContentTypes>();
            switch (contentType)
            {
                case Query.ContentTypes.AllFolders:
                    contentTypes.Add(Query.ContentTypes.Folder);
                    break;
                case Query.ContentTypes.AllTasks:
                    contentTypes.Add(Query.ContentTypes.Task);
                    contentTypes.Add(Query.ContentTypes.ProjectTask);
                    contentTypes.Add(Query.ContentTypes.ProjectMilestone);
                    break;
                case Query.ContentTypes.AllIssues:
                    contentTypes.Add(Query.ContentTypes.Issue);
                    contentTypes.Add(Query.ContentTypes.ProjectIssue);
                    break;
                case Query.ContentTypes.AllEvents:
                    contentTypes.Add(Query.ContentTypes.Event);
                    break;
                case Query.ContentTypes.AllDocuments:
                    contentTypes.Add(Query.ContentTypes.Document);
                    break;
                case Query.ContentTypes.AllDiscussions:
                    contentTypes.Add(Query.ContentTypes.Discussion);
                    contentTypes.Add(Query.ContentTypes.Message);
                    break;
                case Query.ContentTypes.AllAnnouncements:
                    contentTypes.Add(Query.ContentTypes.Announcement);
                    break;
            }
            return contentTypes;
        }// end method GetExpandedContentTypes

        /// <summary>
        /// Returns the content type string given the content type enum
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static string GetContentTypeString(Query.ContentTypes contentType)
        {
            // Group types and Unknown map to "". In search text this produces ContentType:"".
            switch (contentType)
            {
                case  Query.ContentTypes.Folder:
                    return cContentTypeFolder;
                case Query.ContentTypes.Task:
                    return cContentTypeTask;
                case Query.ContentTypes.ProjectTask:
                    return cContentTypeProjectTask;
                case Query.ContentTypes.ProjectMilestone:
                    return cContentTypeProjectMilestone;
                case Query.ContentTypes.Image:
                    return cContentTypeImage;
                case Query.ContentTypes.Issue:
                    return cContentTypeIssue;
                case Query.ContentTypes.ProjectIssue:
                    return cContentTypeProjectIssue;
                case Query.ContentTypes.Event:
                    return cContentTypeEvent;
                case Query.ContentTypes.Announcement:
                    return cContentTypeAnnouncement;
                case Query.ContentTypes.Discussion:
                    return cContentTypeDiscussion;
                case Query.ContentTypes.Message:
                    return cContentTypeMessage;
                case Query.ContentTypes.Document:
                    return cContentTypeDocument;
                case Query.ContentTypes.Hyperlink:
                    return cContentTypeHyperlink;
            }
            return "";
        }// end method GetContentTypeString

        /// <summary>
        /// Returns the content type enum given the content type string
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static Query.ContentTypes GetContentType(string contentType)
        {
            // The match is exact and case-sensitive. Any unmatched string gives Unknown.
            switch (contentType)
            {
                case  cContentTypeFolder:
                    return Query.ContentTypes.Folder;
                case cContentTypeTask:
                    return Query.ContentTypes.Task;
                case cContentTypeProjectTask:
                    return Query.ContentTypes.ProjectTask;
                case cContentTypeImage:
                    return Query.ContentTypes.Image;
                case cContentTypeIssue:
                    return Query.ContentTypes.Issue;
                case cContentTypeEvent:
                    return Query.ContentTypes.Event;
                case cContentTypeAnnouncement:
                    return Query.ContentTypes.Announcement;
                case cContentTypeDiscussion:
                    return Query.ContentTypes.Discussion;
                case cContentTypeMessage:
                    return Query.ContentTypes.Message;
                case cContentTypeDocument:
                    return Query.ContentTypes.Document;
                case cContentTypeHyperlink:
                    return Query.ContentTypes.Hyperlink;
            }
            return Query.ContentTypes.Unknown;
        }// end method GetContentType

        // end content types

        // language
        /// <summary>
        /// language
        /// </summary>
        private string mLanguage = "en-US";

        /// <summary>
        /// Language
        /// </summary>
        public string Language
        {
            get
            {
                return mLanguage;
            }
            set
            {
                mLanguage = value;
            }
        }
        // end language

        // content type filters
        /// <summary>
        /// content type filters
        /// </summary>
        private List<Query.ContentTypes> mContentTypeFilters = new List<Query.ContentTypes>();

        /// <summary>
        /// ContentTypeFilters
        /// </summary>
        public List<Query.ContentTypes> ContentTypeFilters
        {
            get
            {
                return mContentTypeFilters;
            }
        }
        // end content type filters

        // conditions
        /// <summary>
        /// conditions
        /// </summary>
        private List<Condition> mConditions = new List<Condition>();
        
        /// <summary>
        /// Predicates of the conditions
        /// </summary>
        public List<Predicate> Predicates
        {
            get
            {
                // A new list is built on every call. Adding to or removing from it does not change
                // the query, but the Predicate objects are shared.
                List<Predicate> predicates = new List<Predicate>();
                foreach (Condition condition in mConditions)
                {
                    predicates.Add(condition.Predicate);
                }
                return predicates;
            }
        }
        // end conditions

        // keywords
        /// <summary>
        /// keywords
        /// </summary>
        private string mKeywords = "";

        /// <summary>
        /// Keywords
        /// </summary>
        public string Keywords
        {
            get
            {
                return mKeywords;
            }
        }
        // end keywords

        // ordering
        /// <summary>
        /// ordering
        /// </summary>
        private List<BaseColumn> mOrderBys = new List<BaseColumn>();

        /// <summary>
        /// Ordering
        /// </summary>
        public List<BaseColumn> OrderBys
        {
            get
            {
                return mOrderBys;
            }
        }
        // end ordering

        // recursion
        /// <summary>
        /// recursion
        /// </summary>
        private bool mIsRecursive = true;

        /// <summary>
        /// IsRecursive
        /// </summary>
        public bool IsRecursive
        {
            get
            {
                return mIsRecursive;
            }
            set
            {
                mIsRecursive = value;
            }
        }
        // end recursion
        /// <summary>
        /// search site only
        /// </summary>
        private bool mSearchSiteOnly = false;

        /// <summary>
        /// SearchSiteOnly
        /// </summary>
        public bool SearchSiteOnly
        {
            get
            {
                return mSearchSiteOnly;
            }
            set
            {
                mSearchSiteOnly = value;
            }
        }
        // end search site only

        // rowlimit
        /// <summary>
        /// Rowlimit
        /// </summary>
        private int mRowLimit = 100;

        /// <summary>
        /// RowLimit
        /// </summary>
        public int RowLimit
        {
            get
            {
                return mRowLimit;
            }
            set
            {
                // The value is not checked here. Zero or a negative number is sent as is in the
                // Range Count.
                mRowLimit = value;
            }
        }
        // end rowlimit

        // utc date flag
        /// <summary>
        /// datetime keeper
        /// </summary>
        public const bool cDateInUtcDefault = true;

        /// <summary>
        /// datetime keeper
        /// </summary>
        private bool mDateInUtc = cDateInUtcDefault;

        /// <summary>
        /// utc date flag
        /// </summary>
        public bool DateInUtc
        {
            get
            {
                return mDateInUtc;
            }
            set
            {
                mDateInUtc = value;
            }
        }
        // end utc date flag

        // queries within list service

        // folder
        /// <summary>
        /// folder
        /// </summary>
        public const string cFolderDefault = "";

        /// <summary>
        /// remember the folder
        /// </summary>
        private string mFolder = cFolderDefault;

        /// <summary>
        /// folder
        /// </summary>
        public string Folder
        {
            get
            {
                return mFolder;
            }
            set
            {
                mFolder = value;
            }
        }
        // end folder

        // paging
        /// <summary>
        /// paging
        /// </summary>
        public const string cPagingDefault = "";

        /// <summary>
        /// paging string
        /// </summary>
        private string mPaging = cPagingDefault;

        /// <summary>
        /// Paging
        /// </summary>
        public string Paging
        {
            get
            {
                return mPaging;
            }
            set
            {
                mPaging = value;
            }
        }
        // end paging

        // include mandatory columns
        /// <summary>
        /// include mandatory columns
        /// </summary>
        public const bool cIncludeMandatoryColumns = true;

        /// <summary>
        /// include mandatory columns
        /// </summary>
        private bool mIncludeMandatoryColumns = cIncludeMandatoryColumns;

        /// <summary>
        /// IncludeMandatoryColumns
        /// </summary>
        public bool IncludeMandatoryColumns
        {
            get
            {
                return mIncludeMandatoryColumns;
            }
            set
            {
                mIncludeMandatoryColumns = value;
            }
        }
        // end include mandatory columns

        // meeting instance ID
        /// <summary>
        /// meeting instance id
        /// </summary>
        public const MeetingInstanceIDs cMeetingInstanceIDDefault = 
            MeetingInstanceIDs.AllButSeries;

        /// <summary>
        /// MeetingInstanceID
        /// </summary>
        private MeetingInstanceIDs mMeetingInstanceID = cMeetingInstanceIDDefault;

        /// <summary>
        /// MeetingInstanceID
        /// </summary>
        public MeetingInstanceIDs MeetingInstanceID
        {
            get
            {
                return mMeetingInstanceID;
            }
            set
            {
                mMeetingInstanceID = value;
            }
        }
        // end meeting instance ID

        // view attributes
        /// <summary>
        /// view attributes
        /// </summary>
        public const string cViewAttributesDefault = "";

        /// <summary>
        /// view attributes
        /// </summary>
        private string mViewAttributes = cViewAttributesDefault;

        /// <summary>
        /// ViewAttributes
        /// </summary>
        public string ViewAttributes 
        { 
            get
            {
                return mViewAttributes;
            }
            set
            {
                mViewAttributes = value;
            }
        }// end property ViewAttributes
        // end view attributes

        // end queries within list service

        /// <summary>
        /// cache the inner caml
        /// </summary>
        private string mInnerCamlCache = null;

        /// <summary>
        /// InnerCamlcache
        /// </summary>
        public string InnerCamlCache
        {
            // There is no getter. Setting null turns caching off, and any other value is returned
            // by ToInnerCaml as is.
            set
            {
                mInnerCamlCache = value;
            }
        }

        /// <summary>
        /// are there emails on any predicates?
        /// </summary>
        public bool EmailsInPredicates
        {
            get
            {
                foreach (Condition condition in mConditions)
                {
                    if (condition.EmailInPredicate)
                    {
                        return true;
                    }
                }
                return false;
            }
        }// end property EmailsInPredicates

        /// <summary>
        /// the emails on the predicates
        /// </summary>
        public List<string> PredicateEmails
        {
            get
            {
                List<string> emails = new List<string>();
                foreach (Condition condition in mConditions)
                {
                    if (condition.EmailInPredicate)
                    {
                        // The values are collected in condition order and duplicates are kept.
                        // These are the strings ReplaceEmails looks up in its mapping.
                        emails.Add(condition.Predicate.Value);
                    }
                }
                return emails;
            }
        }// end property PredicateEmails
        #endregion

        /// <summary>
        /// This switches the column list and ORDER BY suffix used in buildSQLString.
        /// </summary>
        bool _isSP2010 = false;

        public bool IsSP2010 {
            set { _isSP2010 = value; }
            get { return _isSP2010; }
        }

        #region constructor

        /// <summary>
        /// Not much to do here - the defaults are set on the fields
        /// </summary>
        public Query()
        {
        }// end constructor Query

        /// <summary>
        /// construct from an xmlnode from a Query.ToXml method
        /// </summary>
        /// <param name="node"></param>
        public Query(XmlNode node)
        {
            build(node);
        }// end constructor Query (XmlNode)

        /// <summary>
        /// construct from a List<Predicate>
        /// </summary>
        /// <param name="predicates"></param>
        public Query(List<Predicate> predicates)
        {
            addConditions(predicates);
        }// end constructor Query (List<Predicate>)

        /// <summary>
        /// construct from a list of predicates and a list of order by columns
        /// </summary>
        /// <param name="predicates"></param>
        /// <param name="orderBys"></param>
        public Query(List<Predicate> predicates, List<BaseColumn> orderBys)
        {
            addConditions(predicates);
            if (orderBys != null)
            {
                // The caller's list is kept, not copied. Later changes to that list, made either
                // through OrderBys or by the caller, affect this query.
                mOrderBys = orderBys;
            }
        }// end constructor Query (List<Predicate>, List<BaseColumn>)

        #endregion constructor

        #region public methods

        #region build methods

        /// <summary>
        /// build a query from an XmlNode
        /// </summary>
        /// <param name="node"></param>
        private void build(XmlNode node)
        {
            // Attributes are read first. Keywords, content-type filters and conditions come from
            // the child elements written by ToXml. Missing children leave the defaults in place.
            build(node.Attributes);

            XmlNode childNode = node[cKeywords];
            if (childNode != null)
            {
                // InnerText gives the unescaped keyword text exactly as ToXml wrote it.
                mKeywords = childNode.InnerText;
            }

            childNode = node[cContentTypeFilters];
            // A missing element means no filters.
            if (childNode != null)
            {
                // Each child of ContentTypeFilters is read as one filter. Whitespace-only text
                // does not parse and is skipped.
                foreach (XmlNode child in childNode)
                {
                    Query.ContentTypes contentType = Query.ContentTypes.Unknown;
                    try
                    {
                        // Filter text must be an enum member name, as written by writeContentType.
                        // Enum.Parse also accepts a numeric string. Text that does not parse is
                        // logged and skipped rather than failing the whole build.
                        contentType = (Query.ContentTypes)Enum.Parse(typeof(Query.ContentTypes), child.InnerText);
                    }
                    catch (Exception exception)
                    {
                        Logger.LogException(exception);
                    }

                    if (contentType != Query.ContentTypes.Unknown)
                    {
                        mContentTypeFilters.Add(contentType);
                    }

                }
            }

            childNode = node[cConditions];
            // A missing element means no conditions.
            if (childNode != null)
            {
                foreach (XmlNode child in childNode)
                {
                    // Conditions are appended directly, without AddPredicate's checks, so stored
                    // conditions keep their saved conjunctions even when they are empty or start
                    // with something other than Begin.
                    mConditions.Add(new Condition(child));
                }
            }
        }// end method build

        /// <summary>
        /// build a query from a XmlAttributeCollection
        /// </summary>
        /// <param name="attributes"></param>
        private void build(XmlAttributeCollection attributes)
        {
            XmlNode node = attributes.GetNamedItem(cLanguage);
            // A missing attribute keeps "en-US".
            if (node != null)
            {
                // Language is copied as is, with no check on the value.
                mLanguage = node.Value;
            }

            node = attributes.GetNamedItem(cSearchSiteOnly);
            // A missing attribute keeps false.
            if (node != null)
            {
                // TryParse writes its out parameter even when it fails. Unparseable text therefore
                // sets the field to false here, and to 0 for RowLimit below, instead of keeping
                // the default.
                Boolean.TryParse(node.Value, out mSearchSiteOnly);
            }

            node = attributes.GetNamedItem(cRowLimit);
            if (node != null)
            {
                // A missing attribute keeps 100. A present but non-numeric one gives 0, because
                // TryParse writes its out parameter even on failure.
                Int32.TryParse(node.Value, out mRowLimit);
            }

        }// end method build

        /// <summary>
        /// add the conditions from a list of predicates
        /// </summary>
        /// <param name="predicates"></param>
        private void addConditions(List<Predicate> predicates)
        {
            if (predicates != null)
            {
                // The first predicate is joined with Begin and every later one with And, giving a
                // plain conjunction of all of them. Predicates rejected by AddPredicate are
                // skipped, and the next accepted one becomes the Begin.
                for (int i = 0; i < predicates.Count; i++)
                {
                    if (i == 0)
                    {
                        this.AddPredicate(Conjunctions.Begin, predicates[i]);
                    }
                    else
                    {
                        this.AddPredicate(Conjunctions.And, predicates[i]);
                    }
                }
            }
        }// end method addConditions

        #endregion build methods

        /// <summary>
        /// add a predicate
        /// </summary>
        /// <param name="conjunction"></param>
        /// <param name="predicate"></param>
        public void AddPredicate(Query.Conjunctions conjunction, Predicate predicate)
        {

            // Predicates that are null, have an Unknown comparison, or have a null or empty value
            // are dropped without notice. Nothing is added and no error is raised.
            if (predicate == null || predicate.Comparison == Predicate.Comparisons.Unknown)
            {
                return;
            }

            // An empty value is rejected even for IsNull comparisons. IncludeNullValue inserts its
            // empty-valued predicate directly to get round this check.
            if (predicate.Value == null || predicate.Value.Length == 0)
            {
                return;
            }

            // The first stored condition is always forced to Begin, whatever conjunction the
            // caller passed, so the rendered output never starts with a dangling conjunction.
            if (mConditions.Count == 0)
            {
                // The caller's conjunction is overwritten only for the first condition. Later
                // calls keep whatever conjunction they pass.
                conjunction = Query.Conjunctions.Begin;
            }

            // Conditions are stored in call order, and that order sets the nesting in ToInnerCaml.
            mConditions.Add(new Condition(conjunction, predicate));

        }// end method AddPredicate

        /// <summary>
        /// remove a predicate
        /// </summary>
        /// <param name="predicate"></param>
        public void RemovePredicate(Predicate predicate)
        {
            // A null predicate is ignored, so callers need not check for one.
            if (predicate == null)
            {
                return;
            }

            // A predicate with an empty value can never be in the list, because AddPredicate
            // rejects it, so returning early here loses nothing.
            if (predicate.Value == null || predicate.Value.Length == 0)
            {
                return;
            }

            Condition conditionToRemove = null;

            foreach (Condition condition in mConditions)
            {
                // The match is by reference, not by value. Only the exact Predicate instance that
                // was added is found, and only its first occurrence is removed.
                if ((object)condition.Predicate == (object)predicate)
                {
                    conditionToRemove = condition;
                    break;
                }
            }

            if (conditionToRemove != null)
            {
                // Removing the first condition leaves the next one with its own conjunction. No
                // condition is promoted to Begin.
                mConditions.Remove(conditionToRemove);
            }
        }// end method RemovePredicate

        /// <summary>
        /// add a content (type) filter
        /// </summary>
        /// <param name="contentType"></param>
        public void AddContentTypeFilter(Query.ContentTypes contentType)
        {
            // Duplicate filters are ignored, so each content type appears at most once in the
            // list.
            foreach (Query.ContentTypes temp in mContentTypeFilters)
            {
                if (temp == contentType)
                {
                    return;
                }
            }
            // New filters are appended, so list order is the order of first addition.
            mContentTypeFilters.Add(contentType);
        }// end method AddContentTypeFilter

        /// <summary>
        /// add keywords
        /// </summary>
        /// <param name="keywords"></param>
        public void AddKeywords(string keywords)
        {
            // Keywords are appended with no separator. Callers must add their own spacing, for
            // example "a" then " b" to get "a b".
            mKeywords += keywords;
        }// end method AddKeywords

        /// <summary>
        /// Substitute the user's Id for the email address
        /// </summary>
        /// <param name="mapping"></param>
        public void ReplaceEmails(SortedList<string, string> mapping)
        {
            foreach (Condition condition in mConditions)
            {
                // Only conditions whose value is a key in the mapping are changed. The value is
                // replaced in place on the shared Predicate object.
                if (condition.EmailInPredicate &&
                    mapping.ContainsKey(condition.Predicate.Value))
                {
                    // The lookup key is the current value. Once it has been replaced, calling
                    // again with the same mapping changes nothing unless the new value is itself a
                    // key.
                    condition.Predicate.Value = mapping[condition.Predicate.Value];
                }
            }
        }// end method ReplaceEmails

        /// <summary>
        /// Replace temporals with ands
        /// </summary>
        public void ReplaceTemporals()
        {
            // A new list is built instead of editing mConditions in place, because one temporal
            // condition can become two and the list is being enumerated.
            List<Condition> newConditions = new List<Condition>();
            foreach (Condition condition in mConditions)
            {
                // Only date-time predicates flagged as temporal are split. All other conditions
                // are copied in their original order and keep their conjunctions.
                if (condition.Predicate.IsDateTime && condition.Predicate.IsTemporal)
                {
                    if (condition.Predicate.Comparison == Predicate.Comparisons.Equals)
                    {
                        // Splitting is delegated to the predicate. A null finish part means only
                        // the start bound is kept.
                        Predicate start = condition.Predicate.AsStartTemporal();
                        Predicate finish = condition.Predicate.AsFinishTemporal();
                        // The start part keeps the original conjunction so its link to the
                        // previous condition is unchanged. The finish part, when there is one, is
                        // tied to it with And, making a range.
                        newConditions.Add(new Condition(condition.Conjunction, start));
                        if (finish != null)
                        {
                            newConditions.Add(new Condition(Conjunctions.And, finish));
                        }
                    }
                    else
                    {
                        // Any temporal comparison other than Equals aborts the whole rewrite.
                        // mConditions is then left unchanged, because the new list is assigned
                        // only at the end.
                        throw new Exception("Predicate Comparison must be Equals. Nothing else implemented");
                    }
                }
                else
                {
                    newConditions.Add(condition);
                }
            }
            // The rewritten predicates are new objects, so references held before this call no
            // longer match for RemovePredicate. Calling this again is harmless, as long as the
            // split predicates are no longer reported as temporal.
            mConditions = newConditions;
        }// end method ReplaceTemporals

        /// <summary>
        /// default SPS query is (Category = 'articles' OR Category = '' )
        /// IE Turn this...<br/>
        /// (p = v1) c (p = v2)...<br/>
        /// Into this...<br/>
        /// ((p1 = v1) c (p1 = v2) OR p1 = '') c ((x = y))...
        /// </summary>
        /// <param name="columnName"></param>
        public void IncludeNullValue(string columnName)
        {
            // is the column name on one of the predicates?
            int index = 0;
            // The null-value predicate copies the name and type of the first condition on the
            // column and uses IsNull with an empty value. It is inserted straight after that
            // condition, so ToInnerCaml nests it with that condition as "(column = v) Or (column
            // is null)".
            Predicate nullPredicate = null;
            for (; index < mConditions.Count; index++)
            {
                // The search goes from the start, so only the first condition on the column gets a
                // null alternative.
                Condition condition = mConditions[index];
                if (condition.Predicate.Name == columnName)
                {
                    // The predicate type is copied from the matching condition so the null check
                    // uses the same column type.
                    nullPredicate = new Predicate(condition.Predicate.Name, condition.Predicate.Type, Predicate.Comparisons.IsNull, "");
                    // The index is moved past the matching condition so the Insert below places
                    // the new condition immediately after it. The later conditions shift down one
                    // place.
                    index++; // this is why we are doing it this way...the rest go down in the list...
                    break;
                }
            }// end foreach condition

            // wasn't on any of them, or was on the last one
            if (index >= mConditions.Count)
            {
                // This branch is reached both when no condition names the column and when the
                // match is the last condition. In both cases the index equals the count, and the
                // new condition is appended only when a match was found.
                if (nullPredicate != null)
                {
                    mConditions.Add(new Condition(Conjunctions.NestedOr, nullPredicate));
                }
                return;
            } // end if column not in list

            // was on at least 1 of them, so insert it at the beginning of the tail
            mConditions.Insert(index, new Condition(Conjunctions.NestedOr, nullPredicate));

        }// end method IncludeNullValue

        #region ToOuterNode

        /// <summary>
        /// return the Query node
        /// </summary>
        /// <returns></returns>
        public XmlNode ToOuterNode()
        {
            // A new document is created on each call, so the returned element belongs to it and
            // must be imported before use in another document.
            XmlDocument document = new XmlDocument();
            // This parses the text built by ToOuterCaml, so it fails with an XmlException if the
            // inner markup is not well-formed.
            document.LoadXml(ToOuterCaml());
            // The returned node is the Query element itself.
            return document.DocumentElement;
        }// end method ToOuterNode

        /// <summary>
        /// return the caml string containing Query tags
        /// </summary>
        /// <returns></returns>
        public string ToOuterCaml()
        {
            // Only the Query wrapper is written here. All of its content comes from ToInnerCaml.
            StringWriter sw = new StringWriter();
            // The writer has default settings, so no indentation is added.
            XmlTextWriter w = new XmlTextWriter(sw);

            w.WriteStartElement(cQuery);
            // The inner markup is written raw inside the Query element. Anything ToInnerCaml
            // returns, including the cached string, is copied unchanged.
            w.WriteRaw(ToInnerCaml());
            w.WriteEndElement();

            return sw.ToString();
        }// end method ToOuterCaml

        #endregion ToOuterNode

        #region ToInnerNode

        /// <summary>
        /// return the OrderBy, and Where nodes - but leave out the Query node
        /// </summary>
        /// <returns></returns>
        public XmlNode ToInnerNode()
        {
            XmlDocument document = new XmlDocument();
            XmlDocumentFragment fragment = document.CreateDocumentFragment();
            fragment.InnerXml = ToInnerCaml();
            // A single element is returned as is; sibling elements are returned in the fragment.
            if (fragment.ChildNodes.Count == 1)
            {
                return fragment.FirstChild;
            }
            return fragment;
        }// end method ToInnerNode

        /// <summary>
        /// hack up the id filters to look like microsoft's
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="sb"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private bool hackFu(int counter, StringBuilder sb, Condition condition)
        {
            // Returns true only when counter is the index of the last condition and that condition
            // is NestedOr. In that case the whole builder is prefixed with "<And>" and the
            // condition's markup is appended.
            if (counter + 1 != mConditions.Count)
            {
                // A false result means the builder was left unchanged.
                return false;
            }

            Condition lastCondition = mConditions[counter];
            if (lastCondition.Conjunction != Conjunctions.NestedOr)
            {
                // A false result means the builder was left unchanged.
                return false;
            }

            // The opening tag is inserted at position 0, so everything already built sits inside
            // this And.
            sb.Insert(0, "<And>");
            // The conjunction tag is added only when more than two conditions exist, that is, when
            // counter is at least 2.
            if (counter > 1)
            {
                // The tag is opened here, and nothing in this method closes it.
                sb.Append("<" + lastCondition.CamlConjunction + ">");
            }
            // The condition's markup is appended at the end.
            sb.Append(condition.ToInnerCaml());

            // A true result signals that the builder has been changed.
            return true; // we did it
        }// end method hackFu

        /// <summary>
        /// return the OrderBy, and Where nodes - but leave out the Query node
        /// </summary>
        /// <returns></returns>
        public string ToInnerCaml()
        {
            // ReplaceTemporals runs before the cache is checked, so every call rewrites
            // mConditions even when the cached text is returned. It throws when a date-time
            // temporal predicate uses any comparison other than Equals.
            ReplaceTemporals();

            // When a cached string has been set through InnerCamlCache, it is returned as is,
            // ignoring the current order-by columns and conditions. Nothing in this class clears
            // the cache.
            if (mInnerCamlCache != null)
            {
                return mInnerCamlCache;
            }

            // The result is a fragment of sibling elements (OrderBy, then Where) with no single
            // root. ToInnerNode loads this text as a document fragment.
            StringWriter sw = new StringWriter();
            // The writer has default settings, so no indentation is added.
            XmlWriter w = new XmlTextWriter(sw);

            // handle the order by statement
            if (mOrderBys.Count > 0)
            {
                // Order-by columns are written by name only, in list order, with no direction
                // attribute.
                w.WriteStartElement("OrderBy");
                foreach (BaseColumn column in mOrderBys)
                {
                    w.WriteStartElement("FieldRef");
                    // The column name is escaped as an attribute value by the writer.
                    w.WriteAttributeString("Name", column.Name);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }

            // handle the where clause
            if (mConditions.Count > 0)
            {
                // Where is written only when at least one condition exists.
                w.WriteStartElement("Where");

                StringBuilder sb = new StringBuilder();
                int counter = 0;
                int nestStartIndex = 0;
                int nestCloseIndex = 0;
                // The Where body is built inside out in a StringBuilder. Each non-nested condition
                // after the first prepends an opening conjunction tag at position 0 and appends
                // the matching closing tag, so the first condition ends up innermost. For example,
                // A(Begin), B(And) gives "<And>AB</And>". Adding C(NestedOr) after B gives
                // "<And>A<Or>BC</Or></And>", because C and the Or tags are placed around B's span.
                foreach (Condition condition in mConditions)
                {
                    if (condition.Conjunction == Conjunctions.NestedOr)
                    {
                        // A NestedOr condition wraps the condition written just before it. Its own
                        // markup and the closing tag go in at nestCloseIndex first, and only then
                        // is the opening tag inserted at nestStartIndex. In this order the earlier
                        // index stays valid, because inserting at the later position never shifts
                        // the earlier one. If the two inserts are swapped, the closing part lands
                        // too early by the length of the opening tag.
                        sb.Insert(nestCloseIndex, condition.ToInnerCaml() + "</" + condition.CamlConjunction + ">");
                        // The opening tag goes at the start of the previous condition's span and
                        // does not move the text before it.
                        sb.Insert(nestStartIndex, "<" + condition.CamlConjunction + ">");
                    }
                    else
                    {
                        // The first condition gets no conjunction tag. A Where body with a single
                        // condition is just that condition's own markup.
                        if (counter > 0)
                        {
                            // The opening tag is placed before everything built so far.
                            sb.Insert(0, "<" + condition.CamlConjunction + ">");
                        }

                        // These two indexes mark where the last non-nested condition's markup
                        // starts and ends. They are taken before the closing conjunction tag is
                        // appended, so a following NestedOr is placed inside that tag. Only the
                        // most recent span is remembered, so a NestedOr always pairs with the
                        // condition directly before it.
                        nestStartIndex = sb.Length;
                        // The condition's own markup is appended after the opening tag.
                        sb.Append(condition.ToInnerCaml());
                        // nestCloseIndex is taken before any closing tag is appended.
                        nestCloseIndex = sb.Length;

                        // The closing tag comes after the span indexes are set, so the span covers
                        // this condition only.
                        if (counter > 0)
                        {
                            // This closes the tag that was prepended at position 0 above.
                            sb.Append("</" + condition.CamlConjunction + ">");
                        }
                    }
                    // NestedOr conditions also advance the counter, so a later plain condition
                    // still gets its conjunction tag.
                    counter++;
                }

                // The built body is written raw, so each condition's ToInnerCaml output must
                // already be well-formed escaped markup. XmlTextWriter does not check or escape
                // it.
                w.WriteRaw(sb.ToString());
                // This closes Where after its raw body has been written.
                w.WriteEndElement();

            }
            // The returned text is not stored in the cache.
            return sw.ToString();
        }// end method ToInnerCaml

        #endregion ToInnerNode

        /// <summary>
        /// write content type elements
        /// </summary>
        /// <param name="w"></param>
        /// <param name="contentType"></param>
        public void writeContentType(XmlWriter w, ContentTypes contentType)
        {
            w.WriteStartElement(cContentTypeFilter);
            // The enum member name is written, not the content type string, so build can read it
            // back with Enum.Parse.
            w.WriteValue(contentType.ToString());
            // Each filter gets its own element.
            w.WriteEndElement();
        }// end method WriteContentType

        /// <summary>
        /// translate the object to xml
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            // The output is the form read back by the Query(XmlNode) constructor.
            StringWriter sw = new StringWriter();
            // The writer has default settings, so no indentation is added.
            XmlWriter w = new XmlTextWriter(sw);

            // This opens the Query element, which ends with the last WriteEndElement.
            w.WriteStartElement(cQuery);
            // Language, SearchSiteOnly and RowLimit are attributes so that
            // build(XmlAttributeCollection) can read them back. The bool and int are written with
            // ToString, which TryParse accepts.
            w.WriteAttributeString(cLanguage, mLanguage);
            // Boolean ToString gives "True" or "False", which Boolean.TryParse accepts regardless
            // of case.
            w.WriteAttributeString(cSearchSiteOnly, mSearchSiteOnly.ToString());
            // The row limit is written in invariant form, because int ToString uses no grouping.
            w.WriteAttributeString(cRowLimit, mRowLimit.ToString());

            // Always written. Empty keywords give an empty element, which reads back as "".
            w.WriteStartElement(cKeywords);
            // WriteValue escapes characters such as "<" and "&", so the keywords read back intact
            // through InnerText.
            w.WriteValue(mKeywords);
            w.WriteEndElement();

            // The element is always written, even when empty, so build always finds it.
            w.WriteStartElement(cContentTypeFilters);
            // Group types such as AllTasks are written as their member types, so the saved XML
            // holds only concrete types. A query read back has, for example, Task, ProjectTask and
            // ProjectMilestone instead of AllTasks.
            foreach (Query.ContentTypes contentType in mContentTypeFilters)
            {
                if (!Query.ExpandableContentType(contentType))
                {
                    writeContentType(w, contentType);
                }
                else
                {
                    // The expanded types are written in the fixed order given by
                    // GetExpandedContentTypes.
                    foreach (Query.ContentTypes contentType2 in Query.GetExpandedContentTypes(contentType))
                    {
                        writeContentType(w, contentType2);
                    }
                }
            }
            // This closes ContentTypeFilters.
            w.WriteEndElement();

            // Always written, even with no conditions. An empty element reads back as no
            // conditions.
            w.WriteStartElement(cConditions);
            foreach (Condition condition in mConditions)
            {
                // Each condition's XML is written raw. Condition.ToXml must return well-formed
                // markup, because build reads each child of Conditions back as one Condition.
                w.WriteRaw(condition.ToXml());
            }
            // This closes Conditions.
            w.WriteEndElement();

            // This closes Query. Every element opened above has been closed in reverse order, as
            // XmlTextWriter requires.
            w.WriteEndElement();
            return sw.ToString();
        }// end method ToXml

        #region ToSearchString

        /// <summary>
        /// write the content type filters into the query text
        /// </summary>
        /// <param name="w"></param>
        private void handleContentTypeFilters(XmlTextWriter w)
        {
            // With no filters nothing is written, and the query text is the keywords alone.
            if (mContentTypeFilters.Count > 0)
            {
                foreach (Query.ContentTypes contentType in mContentTypeFilters)
                {
                    // Each filter adds its own ContentType term after the keywords, separated by a
                    // leading space. Group types render as an empty quoted value.
                    w.WriteValue(" ContentType:\"" + Query.GetContentTypeString(contentType) + "\"");
                }
            }
        }// end method handleContentTypeFilters

        /// <summary>
        /// write the Range element
        /// </summary>
        /// <param name="w"></param>
        private void handleRange(XmlTextWriter w)
        {
            // handle the range
            w.WriteStartElement("Range");

            w.WriteStartElement("StartAt");
            // The start position is always 1, so paging past the first page is not expressed in
            // search packets.
            w.WriteValue("1");
            w.WriteEndElement();

            // The count is RowLimit written as text, for example 100 gives "100".
            w.WriteStartElement("Count");
            // Paging always starts at 1. RowLimit is the count, so only the first RowLimit results
            // are requested.
            w.WriteValue(mRowLimit.ToString());
            w.WriteEndElement();

            w.WriteEndElement();
        }// end method handleRange

        /// <summary>
        /// add in stemming
        /// </summary>
        /// <param name="w"></param>
        private void addStemming(XmlTextWriter w)
        {
            // The same three flags, stemming, duplicate trimming and noise-word ignoring, are
            // added to both search packets, always set to true.
            w.WriteStartElement("EnableStemming");
            w.WriteValue("true");
            // The flag is written as the literal text "true".
            w.WriteEndElement();
        }// end method addStemming

        /// <summary>
        /// add in trimming
        /// </summary>
        /// <param name="w"></param>
        private void addTrimming(XmlTextWriter w)
        {
            // This flag, like the other two, is a constant element. It does not depend on any
            // property.
            w.WriteStartElement("TrimDuplicates");
            w.WriteValue("true");
            // The flag is written as the literal text "true".
            w.WriteEndElement();
        }// end method addTrimming

        /// <summary>
        /// add ignore noise
        /// </summary>
        /// <param name="w"></param>
        private void addIgnoreNoise(XmlTextWriter w)
        {
            // The noise-ignoring flag is always true. No property changes it.
            w.WriteStartElement("IgnoreAllNoiseQuery");
            w.WriteValue("true");
            // The flag is written as the literal text "true".
            w.WriteEndElement();
        }// end method addIgnoreNoise

        /// <summary>
        /// I wrote this to handle the predicate into a keyword search string - not used anywhere really
        /// </summary>
        /// <returns></returns>
        public string ToKeywordSearchString()
        {
            ReplaceTemporals();

            // Unlike the SQL form, conditions are not written here. Only keywords, content-type
            // filters, language and RowLimit reach the packet, although ReplaceTemporals still
            // rewrites the stored conditions.
            StringWriter sw = new StringWriter();
            // XmlTextWriter writes no XML declaration unless WriteStartDocument is called, so none
            // appears here.
            XmlTextWriter w = new XmlTextWriter(sw);

            w.WriteStartElement("QueryPacket");
            // The namespace is written as a literal xmlns attribute. Elements written after this
            // one are not given that namespace by the writer itself.
            w.WriteAttributeString("xmlns", "urn:Microsoft.Search.Query");

            w.WriteStartElement(cQuery);
            // The domain value is fixed text.
            w.WriteAttributeString("domain", "QDomain");
            w.WriteStartElement("SupportedFormats");

            // This attribute belongs to SupportedFormats because it is written before any child
            // element of it.
            w.WriteAttributeString("revision", "1");
            w.WriteStartElement("Format");
            w.WriteValue("urn:Microsoft.Search.Response.Document.Document");
            w.WriteEndElement();
            w.WriteEndElement(); // end SupportedFormats

            w.WriteStartElement("Context");
            w.WriteStartElement("QueryText");
            w.WriteAttributeString("language", mLanguage);
            // STRING marks this as plain keyword text, not SQL.
            w.WriteAttributeString("type", "STRING");
            // Keywords are written as escaped text. Content-type terms are appended to the same
            // QueryText element.
            w.WriteValue(Keywords);

            // content type filters
            handleContentTypeFilters(w);

            // This closes QueryText only after the content-type filters have been written into it.
            w.WriteEndElement();
            w.WriteEndElement(); // end context

            // This block is written raw, so it must stay well-formed. It requests these result
            // properties and sorts by rank, highest first.
            w.WriteRaw(
                "<Properties>"
                + "<Property name=\"ContentType\" />"
                + "<Property name=\"Rank\" />"
                + "<Property name=\"Title\" />"
                + "<Property name=\"Author\" />"
                + "<Property name=\"Size\" />"
                + "<Property name=\"Path\" />"
                + "<Property name=\"Description\" />"
                + "</Properties>"
                + "<SortByProperties>"
                + "<SortByProperty name=\"Rank\" direction=\"Descending\" order=\"1\"/>"// "order 1" not "order='1'", duh
                + "</SortByProperties>");

            // The range and the flags follow the Properties block.
            handleRange(w);
            addStemming(w);
            addTrimming(w);
            addIgnoreNoise(w);

            // The end calls close Query and QueryPacket. Range and the flags are already closed by
            // their helper methods.
            w.WriteEndElement(); // end query
            w.WriteEndElement(); // end QueryPacket

            return sw.ToString();
        }// end method ToKeywordSearchString

        /// <summary>
        /// return the SQL string
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private string buildSQLString(Uri uri)
        {
            // The select is built as one line, with spaces placed in front of each part.
            StringBuilder sb = new StringBuilder();

            // The flag is set through IsSP2010.
            if (_isSP2010)
            {
                // The two column lists and scope names differ by server generation. Only the older
                // form adds ContentType and Write and the trailing ORDER BY.
                sb.Append("SELECT Size, Rank, Path, Title, Description from Scope() WHERE");
            }
            else
            {
                // The older form sorts through the suffix added below.
                sb.Append("SELECT Size, Rank, Path, ContentType, Title, Description, Write FROM portal..scope() WHERE");
            }
                      

            // The site term is added only when SearchSiteOnly is set.
            if (mSearchSiteOnly)
            {
                string cleanedUri = uri.ToString();
                // The slash is removed before quotes are escaped.
                if (cleanedUri.EndsWith("/"))
                {
                    // Only one trailing slash is removed.
                    cleanedUri = cleanedUri.Substring(0, cleanedUri.Length - 1);
                }
                // Single quotes are doubled so the address stays inside the SQL string literal.
                sb.AppendFormat(" Site='{0}' AND", cleanedUri.Replace("'", "''"));
            }

            foreach (Condition condition in mConditions)
            {
                // Begin, NestedAnd and NestedOr add no keyword here, so nesting is flattened in
                // the SQL form. When Site is added, the first condition directly follows "AND".
                if (condition.Conjunction == Conjunctions.And)
                {
                    // And is written with a leading space.
                    sb.Append(" AND");
                }
                else if (condition.Conjunction == Conjunctions.Or)
                {
                    // Or is written with a leading space.
                    sb.Append(" OR");
                }
                // Each predicate's ToSQL text is appended directly, so it must supply its own
                // leading space.
                sb.Append(condition.Predicate.ToSQL());
            }


            // Keywords are added only when non-empty. Null is checked even though the field starts
            // as "".
            if (Keywords != null && Keywords.Length > 0)
            {
                // Single quotes in keywords are doubled to keep them inside the FREETEXT literal.
                string escapedKeywords = Keywords.Replace("'", "''");
                // AND is added only when at least one condition came before. With SearchSiteOnly
                // and no conditions, the text reads "Site='x' AND FREETEXT(...)".
                if (mConditions.Count > 0)
                {
                    // The FREETEXT term searches the default properties for the escaped keywords.
                    sb.AppendFormat(" AND FREETEXT(DEFAULTPROPERTIES, '{0}')", escapedKeywords);
                }
                else
                {
                    // Without conditions, FREETEXT directly follows WHERE or the site term.
                    sb.AppendFormat(" FREETEXT(DEFAULTPROPERTIES, '{0}')", escapedKeywords);
                }
            }

            // For the newer server form nothing is appended, so results come in the server's
            // default order.
            if (_isSP2010)
            {
                // This appends nothing.
                sb.Append("");
            }
            else
            {
                // Results are always ordered by rank, descending. The trailing "--" starts a SQL
                // comment, so any text the server appends after this is ignored.
                sb.Append(" ORDER BY \"RANK\" DESC --");  // to handle bug #3029, I make this sorted always and add a comment
            }
            // The text ends with either the rank ORDER BY and comment or the last condition or
            // keyword term.
            return sb.ToString();
        }// end method buildSQLString

        /// <summary>
        /// just exists to be able to receive site names without emainls
        /// </summary>
        private void handleTitlePredicate()
        {
            // Filename is matched by the cFilename constant, and Title by the literal name.
            bool foundTitle = false;
            bool foundFilename = false;
            // This stays "" when no Title condition exists, but it is only used when one was
            // found.
            string titleValue = "";
            foreach (Condition condition in mConditions)
            {
                // If several conditions are on Title, the value of the last one is used.
                if (condition.Predicate.Name == "Title")
                {
                    // The flag marks that at least one Title condition exists.
                    foundTitle = true;
                    // The value is copied now. The Filename predicate gets the Title value as it
                    // stands at this point.
                    titleValue = condition.Predicate.Value;
                }
                // Both names are checked on every condition.
                if (condition.Predicate.Name == cFilename)
                {
                    // The flag marks that at least one Filename condition exists.
                    foundFilename = true;
                }
            }
            // A Filename equality predicate with the Title value is added with Or, so a match on
            // either field is accepted. It is skipped when a Filename condition already exists,
            // which makes repeated calls add it only once.
            if (foundTitle && !foundFilename)
            {
                // The type name "Text" is passed as a literal string.
                Predicate p = new Predicate(cFilename, "Text", Predicate.Comparisons.Equals, titleValue);
                // This permanently changes the query, and AddPredicate drops it when the Title
                // value is empty.
                AddPredicate(Query.Conjunctions.Or, p);
            }
        }// end method handleTitlePredicate

        /// <summary>
        /// export to the xml that sbs-xml understands
        /// </summary>
        public string ToSQLSearchString(Uri uri)
        {
            // The temporal split must come before the Title copy and the SQL text, so both see the
            // rewritten conditions.
            ReplaceTemporals();

            // This can add a condition before the SQL is built.
            handleTitlePredicate();

            // The packet layout matches ToKeywordSearchString except for the query text type,
            // MSSQLFT, and the absence of a Properties block.
            StringWriter sw = new StringWriter();
            // The writer has default settings, so no indentation is added.
            XmlTextWriter w = new XmlTextWriter(sw);

            w.WriteStartElement("QueryPacket");
            w.WriteAttributeString("xmlns", "urn:Microsoft.Search.Query");

            w.WriteStartElement(cQuery);
            w.WriteAttributeString("domain", "QDomain");
            w.WriteStartElement("SupportedFormats");

            // As in the keyword packet, this attribute goes on SupportedFormats because no child
            // has been started yet.
            w.WriteAttributeString("revision", "1");
            w.WriteStartElement("Format");
            w.WriteValue("urn:Microsoft.Search.Response.Document.Document");
            w.WriteEndElement();
            w.WriteEndElement(); // end SupportedFormats

            w.WriteStartElement("Context");
            w.WriteStartElement("QueryText");
            w.WriteAttributeString("language", mLanguage);
            // MSSQLFT marks the text as a full-text SQL query.
            w.WriteAttributeString("type", "MSSQLFT");
            // The SQL is built after handleTitlePredicate, so any added Filename condition is
            // included in it.
            string sqlString = buildSQLString(uri);
            // The SQL is wrapped in CDATA so its quotes and angle brackets need no escaping. A
            // "]]>" inside it is split by XmlTextWriter into separate sections.
            w.WriteCData(sqlString);
            w.WriteEndElement();
            w.WriteEndElement(); // end context

            handleRange(w);
            addStemming(w);
            addTrimming(w);
            addIgnoreNoise(w);

            // These end calls must match the two start calls for QueryPacket and Query, or the
            // writer leaves them open.
            w.WriteEndElement(); // end query
            w.WriteEndElement(); // end QueryPacket

            return sw.ToString();
        }// end method ToSQLSearchString

        /// <summary>
        /// give the caller a string so we can use REST - consider renaming from Title
        /// </summary>
        /// <returns></returns>
        public string ToRESTQueryText()
        {
            // Temporal splitting also runs here, before the Title predicates are read.
            ReplaceTemporals();
            // The Title copy is added to the conditions but is not read below, because only Title
            // predicates are turned into REST text.
            handleTitlePredicate();

            // An empty result means no keywords and no Title predicate.
            StringBuilder sb = new StringBuilder();

            // handle keywords
            if (Keywords != null && Keywords.Length > 0)
            {
                // Double quotes are removed and the outer spaces trimmed, and single quotes and
                // ampersands are escaped inside the single-quoted value.
                string temp = escapeRESTValue(Keywords.Replace("\"", "").Trim());
                // The keyword value is single-quoted as the querytext parameter. For example, say
                // "x" becomes querytext='say x'.
                sb.Append("querytext='" + temp + "'");
            }// end if there are key words

            // handle accessing the Title property only now
            foreach (Predicate predicate in Predicates)
            {
                // Only the first Title predicate becomes a query template. Other predicates,
                // including the added Filename one, are ignored here.
                if (predicate.Name == "Title")
                {
                    // An "&" is added only when keyword text was written first, so the output is
                    // either one parameter or two joined ones.
                    if (sb.Length > 0)
                    {
                        // "&" joins parameters as in a query string.
                        sb.Append("&");
                    }
                    // BeginsWith gets the trailing wildcard form.
                    if (predicate.Comparison == Predicate.Comparisons.BeginsWith)
                    {
                        // BeginsWith becomes a trailing wildcard. For example, "Plan" becomes
                        // title:"Plan*".
                        sb.Append("querytemplate='{searchterms} title:\"" + escapeRESTValue(predicate.Value) + "*\"'");
                    }
                    else if (predicate.Comparison == Predicate.Comparisons.Like)
                    {
                        // Like becomes wildcards on both sides. For example, "Plan" becomes
                        // title:"*Plan*".
                        sb.Append("querytemplate='{searchterms} title:\"*" + escapeRESTValue(predicate.Value) + "*\"'");
                    }
                    else if (predicate.Comparison == Predicate.Comparisons.NotEquals)
                    {
                        // NotEquals uses the <> operator inside the template.
                        sb.Append("querytemplate='{searchterms} title<>\"" + escapeRESTValue(predicate.Value) + "\"'");
                    }
                    else
                    {
                        // Comparisons other than BeginsWith, Like and NotEquals, including Equals,
                        // all produce an exact title match.
                        sb.Append("querytemplate='{searchterms} title=\"" + escapeRESTValue(predicate.Value) + "\"'");
                    }
                    // The loop stops after the first Title predicate, so at most one querytemplate
                    // parameter is written.
                    break;
                }
            }

            // This may return "" when there are no keywords and no Title predicate.
            return sb.ToString();
        }// end method ToRESTQueryText

        /// <summary>
        /// escape a value placed inside a single-quoted REST parameter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string escapeRESTValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''").Replace("&", "%26");
        }// end method escapeRESTValue

        #endregion ToSearchString

        #endregion
    }// end class Query
}// end namespace DraraVan.Connectors
