/*
 * Holds the state behind the Jira issue-creation dialog and loads it through JiraRemoteDataClient,
 * which must be assigned to JiraClient before InitAsync runs. InitAsync loads the project list
 * once. Each project choice reloads the assignable users and the issue types with their field
 * metadata. Each issue type choice then fills IssueFields from that cached metadata. Properties
 * have plain setters, so every step raises NotifyPropertyChanged by hand for the names it changed,
 * and each load runs inside an RAIIGuard built from BeginAsyncTask and EndAsyncTask.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Elnerex.Wildcat.RestClient.RemoteData;
using Elnerex.UI;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    internal class JiraCreateViewModel : JiraBaseViewModel
    {
        // data
        private JiraRemoteDataClient m_jiraClient;
        /// <summary>
        /// Issue types from the current project's create metadata, or null when no project is
        /// selected; LoadIssueFields searches this list, so it relies on the last
        /// LoadIssueTypesAsync call.
        /// </summary>
        private List<JiraIssueType> m_issueTypes;
        internal JiraRemoteDataClient JiraClient { get { return m_jiraClient; } set { m_jiraClient = value; } }
        
        // UI
        public bool IsLoading { get; set; }
        public bool IsCreating { get; set; } 
        public bool IsProjectsLoaded { get; set; }
        public bool IsIssueTypesLoaded { get; set; }
        /// <summary>
        /// Derived from IssueFields, so it is only refreshed when LoadIssueFields raises HasFields.
        /// </summary>
        public bool HasFields { get { return IssueFields.Count > 0; } }
        public ObservableCollection<JiraItem> Projects { get; set; }
        public ObservableCollection<JiraIssueType> IssueTypes { get; set; }
        public ObservableCollection<JiraFieldMeta> IssueFields { get; set; }
        public ObservableCollection<JiraItem> Users { get; set; }

        // selection
        public string SelectedProjectId { get; set; }
        public string SelectedIssueTypeId { get; set; }
        public JiraIssueType SelectedIssueType { get; set; }
        public JArray TopicData { get; set; }
        /// <summary>
        /// Filled by the window with the create call's result before it closes with DialogResult
        /// true.
        /// </summary>
        public JArray ResultArray { get; set; }
        
        public JiraCreateViewModel()
        {
            // initialize
            SelectedIssueTypeId = string.Empty;
            // An empty id means nothing is selected; the window's OK check tests both ids with
            // string.IsNullOrEmpty.
            SelectedProjectId = string.Empty;
            IsProjectsLoaded = false;
            IsIssueTypesLoaded = false;
            IsCreating = false;
            
            Projects = new ObservableCollection<JiraItem>();
            IssueTypes = new ObservableCollection<JiraIssueType>();
            IssueFields = new ObservableCollection<JiraFieldMeta>();
            Users = new ObservableCollection<JiraItem>();
        }
        
        internal async Task InitAsync()
        {
            // The using block disposes the guard whether the load completes or throws.
            using (new RAIIGuard(
                BeginAsyncTask,
                EndAsyncTask))
            {
                await LoadProjectsAsync();
            }
        }
        
        /// <summary>
        /// Linear, case-insensitive match on display name that returns the first match's account
        /// id, so "jane doe" finds a user named "Jane Doe"; null when none matches.
        /// </summary>
        internal string FindUser(string userName)
        {
            foreach (JiraItem user in Users)
            {
                if (user.name.Equals(userName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return user.id;
                }
            }

            return null;
        }        

        internal async Task LoadIssueTypesAsync()
        {
            using (new RAIIGuard(
                       BeginAsyncTask,
                       EndAsyncTask))
            {
                // reset for all project changes
                IssueTypes.Clear();
                SelectedIssueTypeId = string.Empty;
                
                IsLoading = true;
                // Users are fetched before the project check, so a cleared project still triggers
                // a fetch with an empty project id.
                await LoadUsersAsync();
                NotifyPropertyChanged("IsLoading");
                NotifyPropertyChanged("IssueTypes");
                NotifyPropertyChanged("SelectedIssueTypeId");
                
                // With no project, the issue type list stays empty and IsLoading is reset to false.
                if (string.IsNullOrEmpty(SelectedProjectId))
                {
                    m_issueTypes = null;
                    IsLoading = false;
                    NotifyPropertyChanged("IsLoading");
                    return;
                }
                
                // A null result leaves IssueTypes empty, yet IsIssueTypesLoaded is still set
                // below.
                m_issueTypes = await m_jiraClient.GetIssueCreateMetadata(SelectedProjectId);
                if (m_issueTypes != null)
                {
                    foreach (JiraIssueType issueType in m_issueTypes)
                    {
                        IssueTypes.Add(issueType);
                    }
                }
                
                IsLoading = false;
                IsIssueTypesLoaded = true;
                
                NotifyPropertyChanged("IsLoading");
                NotifyPropertyChanged("IsIssueTypesLoaded");
                NotifyPropertyChanged("IssueTypes");
                NotifyPropertyChanged("SelectedIssueTypeId");
            }
        }
        
        /// <summary>
        /// Rebuilds IssueFields for SelectedIssueTypeId, with required fields that have no default
        /// first and in their metadata order, then all other non-built-in fields.
        /// </summary>
        internal void LoadIssueFields()
        {
            IssueFields.Clear();
            NotifyPropertyChanged("IssueFields");
            
            foreach (var issueType in m_issueTypes)
            {
                if (issueType.Id != SelectedIssueTypeId)
                {
                    continue;
                }
                
                // Only set on a match, so an unknown id leaves the previous SelectedIssueType in
                // place.
                SelectedIssueType = issueType;
                int insertIndex = 0;
                foreach (JiraFieldMeta fieldMeta in issueType.Fields)
                {
                    // skip built-ins
                    if (fieldMeta.Id == "summary" ||
                        fieldMeta.Id == "description" ||
                        fieldMeta.Id == "issuetype" ||
                        fieldMeta.Id == "project" ||
                        fieldMeta.Id == "priority" ||
                        fieldMeta.Id == "assignee")
                        continue;
                    
                    // User fields offer the project's assignable users; the list is rebuilt each
                    // time this type is picked.
                    if (fieldMeta.FieldType == "user")
                    {
                        fieldMeta.AllowedValues.Clear();
                        fieldMeta.AllowedValues.AddRange(Users);
                    }
                    
                    if (fieldMeta.IsRequired && !fieldMeta.HasDefault)
                    {
                        // The asterisk is written into the shared metadata object only once.
                        if (!fieldMeta.Name.StartsWith("*"))
                            fieldMeta.Name = "*" + fieldMeta.Name;
                        // insertIndex keeps required fields in order ahead of optional ones:
                        // optional A, required B, required C gives [A], then [B, A], then [B, C,
                        // A].
                        IssueFields.Insert(insertIndex++, fieldMeta);
                    }
                    else
                    {
                        IssueFields.Add(fieldMeta);
                    }
                }
                
                // Only the first type with a matching id is used.
                break;
            }
            
            NotifyPropertyChanged("HasFields");
            NotifyPropertyChanged("IssueFields");
        }

        #region Private Methods

        private async Task LoadUsersAsync()
        {
            using (new RAIIGuard(
                BeginAsyncTask,
                EndAsyncTask))
            {
                // get assignable users for the project (we don't want everyone in jira, some users have permissions for specific projects)
                var jsonUsers = await m_jiraClient.GetUsersAsync(string.Empty, SelectedProjectId);
                // Cleared after the await, so the old list stays visible while the request runs; a
                // null reply leaves it empty.
                Users.Clear();

                if (jsonUsers != null)
                {
                    foreach (JToken jsonUser in jsonUsers)
                    {
                        // A missing accountId or displayName becomes an empty string rather than
                        // null, so FindUser's name comparison has a value to work with.
                        var id = jsonUser["accountId"]?.ToString() ?? string.Empty;
                        var name = jsonUser["displayName"]?.ToString() ?? string.Empty;
                        
                        Users.Add(new JiraItem { id = id, name = name });
                    }
                    
                    // Users is replaced by a new collection ordered by display name, and
                    // LoadIssueFields copies from whichever instance is current.
                    Users = new ObservableCollection<JiraItem>(Users.OrderBy(u => u.name));
                }
            }
        }

        /// <summary>
        /// Appends to Projects without clearing it, so it expects to run once, from InitAsync.
        /// </summary>
        private async Task LoadProjectsAsync()
        {
            using (new RAIIGuard(
                       BeginAsyncTask,
                       EndAsyncTask))
            {
                IsLoading = true;

                NotifyPropertyChanged("IsLoading");
                NotifyPropertyChanged("IsProjectsLoaded");

                var restJobsAsync = await m_jiraClient.SearchProjectsAsync();
                if (restJobsAsync != null)
                {
                    foreach (var project in restJobsAsync)
                    {
                        Projects.Add(project);
                    }
                }

                IsLoading = false;
                IsProjectsLoaded = true;

                NotifyPropertyChanged("IsLoading");
                NotifyPropertyChanged("IsProjectsLoaded");
                NotifyPropertyChanged("Projects");
                NotifyPropertyChanged("SelectedProjectId");
            }
        }
        #endregion
    }
}
