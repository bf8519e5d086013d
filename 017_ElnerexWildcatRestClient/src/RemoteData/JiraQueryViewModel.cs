/*
 * Holds the state behind the Jira query dialog: the chosen search type, project, user and saved
 * filter, how results are shown, and how each server field maps onto a topic field. InitAsync
 * loads search types, users and projects, then InitFiltersAsync fills the filter list. When a
 * filter or custom search is chosen, InitTopicMappings builds one mapping per usable field into
 * AllFieldMappings, and UpdateFilterSearch copies the rows matching FilterSearch into
 * FieldMappings. The selection properties raise no change events themselves, so callers raise
 * NotifyPropertyChanged for them and for the derived Has* flags. For a custom search, GenerateJql
 * turns the selections into a JQL string.
 */
using Elnerex.Wildcat.RestClient.RemoteData.Data;
using Elnerex.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class JiraQueryViewModel : JiraBaseViewModel
    {
        /// <summary>
        /// Server field definitions, fetched on the first InitFiltersAsync and reused afterwards;
        /// InitTopicMappings reads each entry's id, name, navigable, custom and schema.type.
        /// </summary>
        private JArray m_allFields;
        private JiraRemoteDataClient m_jiraClient;
        /// <summary>
        /// True from construction until InitFiltersAsync finishes, and the window ignores selection
        /// changes while it is set.
        /// </summary>
        private bool m_isLoading = true;
        /// <summary>
        /// The user's own filters, fetched again on each InitFiltersAsync while still empty. When
        /// SearchType is MyFilters, the filter list is this same list, so its sort reorders the
        /// cache in place.
        /// </summary>
        private List<JiraItem> m_myFilters = new List<JiraItem>();

        /// <summary>
        /// Server field ids that map to a fixed topic field. The insertion order is the rank
        /// SortFieldMappings uses: summary is 0, priority 3, issuekey 5.
        /// </summary>
        private static readonly OrderedDictionary m_builtInFields = new OrderedDictionary()
        {
            { "summary", "Text" },
            { "description", "Notes" },
            { "comment", "Comments" },
            { "priority", "Priority" },
            { "assignee", "Resources" },
            { "issuekey", "Link" }
        };

        /// <summary>
        /// Ids for the three result styles; they are stored in SelectedResultStyle and tested by
        /// ResultsIncludeCounts, ResultsIncludeSubtopics and HasMappingsVisible.
        /// </summary>
        internal static string ResultStyleSubtopics = "subtopics";
        internal static string ResultStyleCounts = "counts";
        internal static string ResultStyleBoth = "both";

        /// <summary>
        /// Users and SearchTypes stay null here and are created only during InitAsync.
        /// </summary>
        public JiraQueryViewModel()
        {
            m_isLoading = true;

            Filters = new ObservableCollection<JiraItem>();
            Projects = new ObservableCollection<JiraItem>();

            SelectedProjectId = string.Empty;
            SavedMappings = new JObject();
            FieldMappings = new ObservableCollection<JiraTopicFieldMapping>();

            SelectedResultStyle = ResultStyleSubtopics;
            ResultStyles = new ObservableCollection<JiraItem>{
                new JiraItem { name = "Show results as subtopics", id = ResultStyleSubtopics},
                new JiraItem { name = "Show result counts only", id = ResultStyleCounts},
                new JiraItem { name = "Show subtopics and counts", id = ResultStyleBoth } };

            GroupBy = new ObservableCollection<JiraItem>();
        }

        /// <summary>
        /// Maps a field id to a stored topic field name from an earlier run. InitTopicMappings
        /// applies it to non-built-in fields and then empties it.
        /// </summary>
        public JObject SavedMappings { get; set; }

        public string SelectedProjectId { get; set; }

        public string SelectedFilterId { get; set; }

        public string SelectedUserId { get; set; }

        public string SelectedFilterName { get; set; }

        public string FilterSearch { get; set; }

        public string SearchType { get; set; }

        public string IssueText { get; set; }

        public string GroupById { get; set; }

        public string SelectedResultStyle { get; set; }

        public ObservableCollection<JiraItem> Filters { get; set; }

        public ObservableCollection<JiraItem> Projects { get; set; }

        public ObservableCollection<JiraItem> Users { get; set; }

        public ObservableCollection<JiraItem> GroupBy { get; set; }

        public ObservableCollection<JiraTopicFieldMapping> FieldMappings { get; set; }

        public ObservableCollection<SearchType> SearchTypes { get; set; }

        public ObservableCollection<JiraItem> ResultStyles { get; set; }

        public List<JiraTopicFieldMapping> AllFieldMappings { get; set; }

        public bool IsLoading
        {
            get
            {
                return m_isLoading;
            }
        }

        public bool HasFilters
        {
            get
            {
                return !m_isLoading;
            }
        }

        /// <summary>
        /// True for any set SearchType except CustomSearch, including BuiltInFilters; false while
        /// SearchType is null or empty.
        /// </summary>
        public bool HasFilterOption
        {
            get
            {
                return !string.IsNullOrEmpty(SearchType) && SearchType != "CustomSearch";
            }
        }

        /// <summary>
        /// True for CustomSearch and ProjectFilters, the two types that read SelectedProjectId.
        /// </summary>
        public bool HasProjectOption
        {
            get
            {
                return !string.IsNullOrEmpty(SearchType) &&
                    (SearchType == "CustomSearch" ||
                    SearchType == "ProjectFilters");
            }
        }

        public bool HasCustomOption
        {
            get
            {
                return !string.IsNullOrEmpty(SearchType) && SearchType == "CustomSearch";
            }
        }

        /// <summary>
        /// Becomes true once loading is over and either a custom search is active or a filter id is
        /// set.
        /// </summary>
        public bool HasMappingsReady
        {
            get
            {
                return !IsLoading && (HasCustomOption || !string.IsNullOrEmpty(SelectedFilterId));
            }
        }

        public bool HasMappingsVisible
        {
            get
            {
                // Counts-only output makes no subtopics, so the mapping rows are hidden for it.
                return HasMappingsReady && SelectedResultStyle != ResultStyleCounts;
            }
        }

        public bool ResultsIncludeCounts
        {
            get
            {
                return SelectedResultStyle == ResultStyleCounts || SelectedResultStyle == ResultStyleBoth;
            }
        }

        public bool ResultsIncludeSubtopics
        {
            // Also true when SelectedResultStyle is null or an unknown id, since only counts-only
            // is excluded.
            get
            {
                return SelectedResultStyle != ResultStyleCounts;
            }
        }

        public string CustomJql
        {
            // Rebuilt from the current selections on every read, so it is empty unless SearchType
            // is CustomSearch.
            get
            {
                return GenerateJql();
            }

            set
            {
                TryToParseJql(value);
            }
        }

        internal JiraRemoteDataClient JiraClient
        {
            get
            {
                return m_jiraClient;
            }

            set
            {
                m_jiraClient = value;
            }
        }

        /// <summary>
        /// Order matters: LoadSearchTypes sets the default SearchType that InitFiltersAsync uses to
        /// choose a filter list, and users and projects are loaded before filters. m_jiraClient
        /// must be assigned before this runs. The using block disposes the guard even if an await
        /// throws.
        /// </summary>
        internal async Task InitAsync()
        {
            using (new RAIIGuard(BeginAsyncTask, EndAsyncTask))
            {
                m_isLoading = true;

                LoadSearchTypes();

                await LoadUsersAsync();
                await LoadProjectsAsync();
                await InitFiltersAsync();
            }
        }

        /// <summary>
        /// Rebuilds Filters for the current SearchType and SelectedProjectId and keeps the selected
        /// filter if it is still listed. It clears m_isLoading at the end.
        /// </summary>
        internal async Task InitFiltersAsync()
        {
            using (new RAIIGuard(BeginAsyncTask, EndAsyncTask))
            {
                // Load the user's own filters once
                if (m_myFilters.Count == 0)
                {
                    m_myFilters = await m_jiraClient.SearchFiltersAsync(string.Empty) ?? new List<JiraItem>();
                }

                var projectFilters = new List<JiraItem>();
                // Without a project, the project list holds a single placeholder item. Its empty
                // id counts as no filter for HasMappingsReady and the OK check.
                if (!string.IsNullOrEmpty(SelectedProjectId))
                {
                    projectFilters = await m_jiraClient.SearchFiltersAsync(SelectedProjectId) ?? new List<JiraItem>();
                }
                else
                {
                    projectFilters.Add(new JiraItem { name = "Please choose a project", id = string.Empty });
                }

                if (m_allFields == null)
                {
                    m_allFields = await m_jiraClient.GetFieldsAsync() ?? new JArray();
                }

                // CustomSearch and BuiltInFilters get an empty list here.
                var allFilters = new List<JiraItem>();
                if (SearchType == "MyFilters")
                {
                    allFilters = m_myFilters;
                }
                else if (SearchType == "ProjectFilters")
                {
                    allFilters = projectFilters;
                }

                allFilters.Sort(delegate(JiraItem item1, JiraItem item2)
                {
                    return item1.name.CompareTo(item2.name);
                });

                // Mappings are rebuilt before the filter list is cleared and refilled.
                if (HasCustomOption || !string.IsNullOrEmpty(SelectedFilterId))
                {
                    await InitTopicMappings();
                }

                // The old id is kept so that, if the rebuilt list still holds it, it is reassigned
                // and announced, with SelectedFilterName taken from the matching item.
                var oldFilterId = SelectedFilterId;
                var containsOldFilterId = false;
                Filters.Clear();
                {
                    foreach (var item in allFilters)
                    {
                        Filters.Add(item);

                        if (item.id == oldFilterId)
                        {
                            containsOldFilterId = true;
                            SelectedFilterName = item.name;
                        }
                    }
                }

                // Cleared before the notifications, so bound IsLoading, HasFilters and Has* flags
                // read the finished state.
                m_isLoading = false;

                if (containsOldFilterId)
                {
                    SelectedFilterId = oldFilterId;
                    NotifyPropertyChanged("SelectedFilterId");
                }

                NotifyPropertyChanged("SelectedProjectId");
                NotifyPropertyChanged("Filters");
                NotifyPropertyChanged("HasFilters");
                NotifyPropertyChanged("IsLoading");
                NotifyPropertyChanged("HasMappingsReady");
                NotifyPropertyChanged("HasMappingsVisible");
                NotifyPropertyChanged("HasFilters");
            }
        }

        /// <summary>
        /// Builds one JiraTopicFieldMapping per usable server field into AllFieldMappings, fills
        /// GroupBy, then shows the filtered rows. It needs m_allFields to have been loaded by
        /// InitFiltersAsync.
        /// </summary>
        internal async Task<bool> InitTopicMappings()
        {
            try
            {
                using (new RAIIGuard(BeginAsyncTask, EndAsyncTask))
                {
                    var seenFields = new HashSet<string>();
                    FieldMappings.Clear();
                    AllFieldMappings = new List<JiraTopicFieldMapping>();
                    NotifyPropertyChanged("FieldMappings");

                    // Fill the grouping combo box with our filter fields
                    var groupByList = new List<JiraItem>();
                    GroupBy.Clear();
                    NotifyPropertyChanged("GroupBy");

                    // Ids of the columns the selected filter shows; non-built-in fields in this
                    // set start out mapped.
                    var columnFields = new HashSet<string>();
                    if (!string.IsNullOrEmpty(SelectedFilterId))
                    {
                        var columns = (await m_jiraClient.GetFilterColumnsAsync(SelectedFilterId)) ?? new JArray();
                        foreach (var columnJObject in columns)
                        {
                            columnFields.Add(columnJObject["value"]?.ToString() ?? string.Empty);
                        }
                    }

                    // Walk the list of all this server's fields, and add all the ones that might be useful
                    // to our topics to the Topic Mappings combo boxes
                    foreach (JObject fieldObject in m_allFields)
                    {
                        var fieldId = fieldObject["id"].ToString();
                        var builtInTopicField = GetBuiltInTopicField(fieldId);

                        // A field qualifies if it is navigable or is a built-in id. seenFields
                        // drops a repeated id so it gets only one row.
                        if (fieldObject["navigable"].ToObject<bool>() || !string.IsNullOrEmpty(builtInTopicField))
                        {
                            if (!seenFields.Contains(fieldId))
                            {
                                seenFields.Add(fieldId);
                                var fieldDisplayName = fieldObject["name"].ToString();
                                var isCustomField = fieldObject["custom"].ToObject<bool>();
                                var schemaType = fieldObject["schema"]?["type"]?.ToString() ?? string.Empty;

                                // Remember non-standard fields for group-by, so the user can get some numbers about
                                // their filter.
                                if (fieldId != "key" && fieldId != "summary" && fieldId != "description" && fieldId != "comment")
                                {
                                    groupByList.Add(new JiraItem { name = fieldDisplayName, id = fieldId });
                                }

                                // Tell the Topic Field mapping which fields are available and which have been mapped
                                var mapping = new JiraTopicFieldMapping()
                                {
                                    FieldDisplayName = fieldDisplayName,
                                    FieldId = fieldId,
                                    TopicFieldList = new List<string>()
                                };

                                // Built-in fields are always mapped, and their choice list holds
                                // only their fixed topic field; the saved mappings below do not
                                // touch them.
                                if (!string.IsNullOrEmpty(builtInTopicField))
                                {
                                    mapping.IsMapped = true;
                                    mapping.SelectedTopicField = builtInTopicField;
                                    mapping.TopicFieldList.Add(builtInTopicField);
                                }
                                else
                                {
                                    // Other fields default to a property, and the schema type may
                                    // add a more specific choice and select it. For example, a
                                    // datetime field gets the list property, Date & Time Property,
                                    // with the second selected.
                                    bool isColumnField = columnFields.Contains(fieldId);
                                    mapping.IsMapped = isColumnField;

                                    mapping.SelectedTopicField = TopicField.Property;
                                    mapping.TopicFieldList.Add(TopicField.Property);

                                    if (schemaType == "datetime")
                                    {
                                        mapping.SelectedTopicField = TopicField.PropertyDateTimeDisplay;
                                        mapping.TopicFieldList.Add(TopicField.PropertyDateTimeDisplay);
                                    }
                                    else if (schemaType == "date")
                                    {
                                        mapping.SelectedTopicField = TopicField.PropertyDateDisplay;
                                        mapping.TopicFieldList.Add(TopicField.PropertyDateDisplay);
                                    }
                                    else if (schemaType == "number")
                                    {
                                        mapping.SelectedTopicField = TopicField.PropertyNumber;
                                        mapping.TopicFieldList.Add(TopicField.PropertyNumber);
                                    }
                                    else if (schemaType == "user")
                                    {
                                    }
                                    else if (schemaType == "array" || schemaType == "option")
                                    {

                                        // Array and option fields may also become tags. Only
                                        // standard fields start as tags; custom ones stay
                                        // properties.
                                        mapping.TopicFieldList.Add(TopicField.Tag);
                                        if (!isCustomField)
                                        {
                                            mapping.SelectedTopicField = TopicField.Tag;
                                        }
                                    }

                                    // issuetype, priority, progress and status default to an icon,
                                    // with Tag also offered.
                                    if (HasIcon(fieldId))
                                    {
                                        mapping.SelectedTopicField = TopicField.Icon;
                                        mapping.TopicFieldList.Add(TopicField.Icon);
                                        mapping.TopicFieldList.Add(TopicField.Tag);
                                    }

                                    // If we have a saved mapping from a previous run of this filter, set
                                    // the selected field.
                                    if (SavedMappings != null && SavedMappings.HasValues)
                                    {
                                        // When saved mappings exist, they replace the column
                                        // defaults: only fields named in them stay mapped. The
                                        // stored name is turned into its display form, so
                                        // propertyDate becomes Date Property, and a null stored
                                        // value falls back to property.
                                        mapping.IsMapped = false;
                                        if (SavedMappings.ContainsKey(mapping.FieldId))
                                        {
                                            mapping.IsMapped = true;
                                            var storedField = SavedMappings[mapping.FieldId]?.ToString() ?? TopicField.Property;
                                            mapping.SelectedTopicField = TopicField.GetDisplayName(storedField);
                                        }
                                    }
                                }

                                AllFieldMappings.Add(mapping);
                            }
                        }
                    }

                    // Put the group-by list in the grouping combo box
                    groupByList.Sort(delegate(JiraItem fieldA, JiraItem fieldB)
                    {
                        return fieldA.name.CompareTo(fieldB.name);
                    });
                    // The empty-id No grouping entry comes first, ahead of the name-sorted fields.
                    GroupBy.Add(new JiraItem { id = string.Empty, name = "No grouping" });
                    foreach (var field in groupByList)
                    {
                        GroupBy.Add(field);
                    }

                    SortFieldMappings();
                    // After the rows are shown, the saved mappings are emptied, so a later
                    // rebuild, for example for another filter, uses that filter's columns instead.
                    UpdateFilterSearch();

                    // Clear out the fields we loaded from the saved filter
                    SavedMappings.RemoveAll();

                    NotifyPropertyChanged("FieldMappings");
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception, from a server call or from a field lacking id, name, navigable or
                // custom, is reported as false rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// Refills FieldMappings from AllFieldMappings, which InitTopicMappings must have built. An
        /// empty FilterSearch keeps every row; otherwise a row stays when its display name contains
        /// the text ignoring case, so due keeps Due Date.
        /// </summary>
        internal void UpdateFilterSearch()
        {
            FieldMappings.Clear();
            NotifyPropertyChanged("FieldMappings");

            SortFieldMappings();

            foreach (var mapping in AllFieldMappings)
            {
                if (string.IsNullOrEmpty(FilterSearch))
                {
                    FieldMappings.Add(mapping);
                }
                else if (mapping.FieldDisplayName.IndexOf(FilterSearch, 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    FieldMappings.Add(mapping);
                }
            }

            NotifyPropertyChanged("FieldMappings");
        }

        /// <summary>
        /// Defaults SearchType to MyFilters only when none is set, so a value assigned before
        /// InitAsync is kept.
        /// </summary>
        private void LoadSearchTypes()
        {
            if (string.IsNullOrEmpty(SearchType))
            {
                SearchType = "MyFilters";
            }

            SearchTypes = new ObservableCollection<SearchType>
            {
                new SearchType { name = "My Filters", id = "MyFilters" },
                new SearchType { name = "Project Filters", id = "ProjectFilters" },
                new SearchType { name = "Custom Search", id = "CustomSearch" },
                new SearchType { name = "Built-in Filters", id = "BuiltInFilters" }
            };

            NotifyPropertyChanged("SearchType");
            NotifyPropertyChanged("SearchTypes");
            NotifyPropertyChanged("HasCustomOption");
            NotifyPropertyChanged("HasProjectOption");
            NotifyPropertyChanged("HasFilterOption");
            NotifyPropertyChanged("HasMappingsReady");
            NotifyPropertyChanged("HasMappingsVisible");
        }

        /// <summary>
        /// Replaces Users with new collections, so the change has to be announced. If the server
        /// returns null, the list stays empty and nothing is raised.
        /// </summary>
        private async Task LoadUsersAsync()
        {
            using (new RAIIGuard(BeginAsyncTask, EndAsyncTask))
            {
                Users = new ObservableCollection<JiraItem>();

                var usersArray = await m_jiraClient.GetUsersAsync("", "");
                if (usersArray != null)
                {
                    foreach (var userObject in usersArray)
                    {
                        string accountId = userObject["accountId"]?.ToString() ?? string.Empty;
                        string displayName = userObject["displayName"]?.ToString() ?? string.Empty;
                        Users.Add(new JiraItem { id = accountId, name = displayName });
                    }

                    // Users are sorted by display name, then Me is put first with the id
                    // currentUser(), which GenerateJql writes unquoted.
                    Users = new ObservableCollection<JiraItem>(Users.OrderBy(u => u.name));
                    Users.Insert(0, new JiraItem { id = "currentUser()", name = "Me" });
                    NotifyPropertyChanged("Users");
                }
            }
        }

        /// <summary>
        /// Appends the server's projects to the existing Projects collection without clearing it
        /// first.
        /// </summary>
        private async Task LoadProjectsAsync()
        {
            using (new RAIIGuard(BeginAsyncTask, EndAsyncTask))
            {
                var projectsList = await m_jiraClient.SearchProjectsAsync();
                if (projectsList != null)
                {
                    foreach (var jsonProject in projectsList)
                    {
                        Projects.Add(jsonProject);
                    }
                }

                NotifyPropertyChanged("Projects");
            }
        }

        /// <summary>
        /// Puts built-in fields first in their m_builtInFields rank, then mapped fields before
        /// unmapped ones, each of those two groups by display name. For example, summary (0) sorts
        /// before priority (3), and a mapped Status sorts before an unmapped Created.
        /// </summary>
        private void SortFieldMappings()
        {
            AllFieldMappings.Sort(delegate(JiraTopicFieldMapping mappingA, JiraTopicFieldMapping mappingB)
            {
                var orderA = GetBuiltInTopicFieldOrder(mappingA.FieldId);
                var orderB = GetBuiltInTopicFieldOrder(mappingB.FieldId);
                if (orderA >= 0 && orderB < 0) return -1;
                if (orderA < 0 && orderB >= 0) return 1;
                if (orderA >= 0 && orderB >= 0) return orderA - orderB;

                if (mappingA.IsMapped && !mappingB.IsMapped) return -1;
                if (!mappingA.IsMapped && mappingB.IsMapped) return 1;

                return string.Compare(mappingA.FieldDisplayName, mappingB.FieldDisplayName);
            });
        }

        /// <summary>
        /// Returns the fixed topic field for a built-in id, or an empty string for any other id.
        /// </summary>
        private string GetBuiltInTopicField(string fieldId)
        {
            if (!m_builtInFields.Contains(fieldId))
            {
                return string.Empty;
            }

            return m_builtInFields[fieldId].ToString();
        }

        /// <summary>
        /// Returns the id's position among the m_builtInFields keys, or -1 if absent; assignee
        /// gives 4.
        /// </summary>
        private int GetBuiltInTopicFieldOrder(string fieldId)
        {
            var order = 0;

            foreach (object key in m_builtInFields.Keys)
            {
                if (key.ToString() == fieldId)
                {
                    return order;
                }

                order++;
            }

            return -1;
        }

        private bool HasIcon(string fieldId)
        {
            var iconList = new List<string>
            {
                "issuetype", "priority", "progress", "status"
            };

            return iconList.Contains(fieldId);
        }

        /// <summary>
        /// Joins the project, assignee and text clauses with AND and skips empty ones. The project
        /// id goes in unquoted; user ids and text are quoted, with backslashes doubled before
        /// quotes are escaped so the added escapes are not doubled again. Project 10000, user ab
        /// and text crash give: project = 10000 AND assignee = "ab" AND text ~ "crash".
        /// </summary>
        private string GenerateJql()
        {
            if (SearchType != "CustomSearch")
            {
                return string.Empty;
            }

            var text = string.Empty;
            if (!string.IsNullOrEmpty(SelectedProjectId))
            {
                text += "project = " + SelectedProjectId;
            }

            if (!string.IsNullOrEmpty(SelectedUserId))
            {
                if (text.Length > 0)
                {
                    text += " AND ";
                }

                text += "assignee = " + (SelectedUserId == "currentUser()" ? SelectedUserId : "\"" + SelectedUserId.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            }

            if (!string.IsNullOrEmpty(IssueText))
            {
                if (text.Length > 0)
                {
                    text += " AND ";
                }

                text += "text ~ \"" + IssueText.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }

            return text;
        }

        private void TryToParseJql(string jql)
        {
        }
    }
}
