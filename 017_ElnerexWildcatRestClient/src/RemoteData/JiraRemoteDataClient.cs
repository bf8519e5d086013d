using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// Remote data straight from a Jira site: queries are saved filters or a search the query
    /// dialog builds, their issues become topics through JiraMapping, and an edited topic is
    /// written back to its issue. Signs in with OAuth; the refresh token is kept per connection
    /// name (JiraSecurity). apiUrl is the site's REST root, tokenUrl the OAuth token address.
    /// </summary>
    public class JiraRemoteDataClient : IRemoteDataClient
    {
        private readonly string _apiUrl;
        private readonly string _tokenUrl;
        private JiraTokens _tokens;
        private HttpClient _httpClient;

        public JiraRemoteDataClient(string name, string apiUrl, string tokenUrl)
        {
            Name = name;
            _apiUrl = apiUrl.TrimEnd('/') + "/";
            _tokenUrl = tokenUrl;
            _tokens = JiraSecurity.DeserializeTokens(name);
        }

        public string Name { get; }
        public IntPtr HostWnd { get; set; }
        public bool IsLoggedIn => _tokens.HasRefreshToken || _tokens.IsAccessTokenValid;
        public string AccountName { get; private set; }

        /// <summary>
        /// Shows the sign-in page; the access code it returns is exchanged for tokens.
        /// </summary>
        public void ShowLoginUi()
        {
            using (var form = new JiraSignInForm())
            {
                form.ShowDialog();
                if (!string.IsNullOrEmpty(form.AccessCode))
                {
                    RequestTokensAsync(new Dictionary<string, string>
                    {
                        { "grant_type", "authorization_code" },
                        { "code", form.AccessCode },
                        { "redirect_uri", "http://localhost/oauth/redirect" }
                    }).Wait();
                }
            }
        }

        public void Logout()
        {
            _tokens = JiraSecurity.CleanConnection(Name);
            _httpClient = null;
        }

        // The query dialogs are WPF windows, which are not built here (see the README); a query
        // object comes from CreateQueryObject.
        public JObject AddQuery()
        {
            return null;
        }

        public JObject EditQuery(JObject queryObject)
        {
            return null;
        }

        public JArray CreateItems(JArray topicData)
        {
            return null;
        }

        /// <summary>
        /// The query the query dialog's choices describe: a saved filter, or a custom search by
        /// project, assignee and text, with the chosen field mappings and result style.
        /// </summary>
        internal static JObject CreateQueryObject(JiraQueryViewModel viewModel)
        {
            var data = new JObject
            {
                ["searchType"] = viewModel.SearchType,
                ["filterId"] = viewModel.SelectedFilterId ?? string.Empty,
                ["jql"] = viewModel.CustomJql,
                ["groupBy"] = viewModel.GroupById ?? string.Empty,
                ["resultStyle"] = viewModel.SelectedResultStyle
            };
            return new JObject
            {
                ["id"] = string.IsNullOrEmpty(viewModel.SelectedFilterId) ? viewModel.CustomJql : viewModel.SelectedFilterId,
                ["name"] = viewModel.SelectedFilterName ?? viewModel.CustomJql,
                ["data"] = data,
                ["mappings"] = JiraTopicFieldMapping.GetMappedFieldsAsObject(viewModel.AllFieldMappings ?? new List<JiraTopicFieldMapping>())
            };
        }

        /// <summary>
        /// Runs the query and returns {"items": [topics]}; with a counts style the result also
        /// carries the total as a property.
        /// </summary>
        public async Task<JToken> RefreshQueryAsync(JObject queryObject)
        {
            var data = queryObject["data"] as JObject ?? new JObject();
            var mappings = queryObject["mappings"] as JObject ?? new JObject();
            string jql = (string)data["jql"];
            string filterId = (string)data["filterId"];
            if (string.IsNullOrEmpty(jql) && !string.IsNullOrEmpty(filterId))
            {
                var filter = await GetJsonAsync("rest/api/3/filter/" + filterId) as JObject;
                jql = (string)filter?["jql"];
            }

            var search = await GetJsonAsync(new UrlQueryBuilder("rest/api/3/search")
                .AppendQueryItem("jql", Uri.EscapeDataString(jql ?? string.Empty))
                .AppendQueryItem("fields", "*all")
                .AppendQueryItem("expand", "names")) as JObject;
            var names = search?["names"] as JObject;
            var items = new JArray();
            var style = (string)data["resultStyle"] ?? JiraQueryViewModel.ResultStyleSubtopics;
            if (style != JiraQueryViewModel.ResultStyleCounts)
            {
                foreach (JObject issueObject in (search?["issues"] as JArray) ?? new JArray())
                {
                    if (names != null && issueObject["names"] == null)
                    {
                        issueObject["names"] = names;
                    }
                    items.Add(JiraMapping.TranslateIssue(new JiraIssue(issueObject), mappings, _apiUrl.TrimEnd('/')));
                }
            }
            var result = new JObject { ["items"] = items };
            if (style != JiraQueryViewModel.ResultStyleSubtopics)
            {
                JiraMapping.AddCountProperty(result, (int?)search?["total"] ?? 0);
            }
            return result;
        }

        public async Task<JToken> RefreshItemAsync(string itemId, JObject queryObject)
        {
            var mappings = queryObject?["mappings"] as JObject ?? new JObject();
            var issue = await GetIssueAsync(itemId);
            return issue == null ? null : JiraMapping.TranslateIssue(issue, mappings, _apiUrl.TrimEnd('/'));
        }

        /// <summary>
        /// Writes an edited topic back to its issue: summary, assignee, priority and every mapped
        /// field the topic carries.
        /// </summary>
        public async Task<JToken> EditItemAsync(JObject itemData)
        {
            var original = await GetIssueAsync(itemData["id"].ToString());
            if (original == null)
            {
                return new JValue(false);
            }
            JiraIssue issue = JiraMapping.TranslateTopic(itemData, original);
            var fields = new JObject();
            if (issue.Summary != null)
            {
                fields["summary"] = issue.Summary;
            }
            if (!string.IsNullOrEmpty(issue.AssigneeId))
            {
                fields["assignee"] = new JObject { ["accountId"] = issue.AssigneeId };
            }
            if (itemData.ContainsKey("priority"))
            {
                fields["priority"] = new JObject { ["id"] = issue.Priority.ToString() };
            }
            foreach (var field in issue.Fields.Values)
            {
                fields[field.Id] = field.Value;
            }
            var client = await GetHttpClientAsync();
            var response = await client.PutAsync("rest/api/3/issue/" + issue.Id, new JObject { ["fields"] = fields }.ToHttpContent());
            return new JValue(response.IsSuccessStatusCode);
        }

        public async Task<JToken> DownloadIconAsync(string iconUrl, string path, bool autoCleanup)
        {
            var client = await GetHttpClientAsync();
            return new JValue(await GenericFileDownloader.DownloadFileAsync(client, iconUrl, path, false, autoCleanup));
        }

        public Task<JToken> GetUsersAsync(JObject identifier)
        {
            return GetUsersAsync((string)identifier?["query"] ?? string.Empty, (string)identifier?["projectId"] ?? string.Empty)
                .ContinueWith(t => (JToken)t.Result);
        }

        public Task<JToken> GetFieldOptionsAsync(JObject fieldIdentifier)
        {
            return Task.FromResult<JToken>(null);
        }

        #region Calls of the dialogs' view models

        /// <summary>
        /// Users matching query; with a project, only those who can be assigned its issues.
        /// </summary>
        internal async Task<JArray> GetUsersAsync(string query, string projectId)
        {
            var url = string.IsNullOrEmpty(projectId)
                ? new UrlQueryBuilder("rest/api/3/user/search").AppendQueryItem("query", Uri.EscapeDataString(query))
                : new UrlQueryBuilder("rest/api/3/user/assignable/search").AppendQueryItem("project", projectId);
            return await GetJsonAsync(url) as JArray;
        }

        internal async Task<List<JiraItem>> SearchProjectsAsync()
        {
            var page = await GetJsonAsync("rest/api/3/project/search") as JObject;
            return ToItems(page?["values"] as JArray);
        }

        /// <summary>
        /// The user's own filters, or with a project the filters of that project.
        /// </summary>
        internal async Task<List<JiraItem>> SearchFiltersAsync(string projectId)
        {
            var url = new UrlQueryBuilder("rest/api/3/filter/search");
            if (!string.IsNullOrEmpty(projectId))
            {
                url.AppendQueryItem("projectId", projectId);
            }
            var page = await GetJsonAsync(url) as JObject;
            return ToItems(page?["values"] as JArray);
        }

        internal async Task<JArray> GetFieldsAsync()
        {
            return await GetJsonAsync("rest/api/3/field") as JArray;
        }

        internal async Task<JArray> GetFilterColumnsAsync(string filterId)
        {
            return await GetJsonAsync("rest/api/3/filter/" + filterId + "/columns") as JArray;
        }

        internal async Task<List<JiraIssueType>> GetIssueCreateMetadata(string projectId)
        {
            var meta = await GetJsonAsync(new UrlQueryBuilder("rest/api/3/issue/createmeta")
                .AppendQueryItem("projectIds", projectId)
                .AppendQueryItem("expand", "projects.issuetypes.fields")) as JObject;
            var project = (meta?["projects"] as JArray)?.FirstOrDefault() as JObject;
            return (project?["issuetypes"] as JArray)?.Select(t => new JiraIssueType(t as JObject)).ToList();
        }

        #endregion

        private async Task<JiraIssue> GetIssueAsync(string issueId)
        {
            var issueObject = await GetJsonAsync(new UrlQueryBuilder("rest/api/3/issue/" + issueId)
                .AppendQueryItem("fields", "*all")
                .AppendQueryItem("expand", "names")) as JObject;
            return issueObject == null ? null : new JiraIssue(issueObject);
        }

        private static List<JiraItem> ToItems(JArray values)
        {
            return values?.Select(v => new JiraItem { id = (string)v["id"], name = (string)v["name"] }).ToList();
        }

        private async Task<JToken> GetJsonAsync(string url)
        {
            var client = await GetHttpClientAsync();
            var response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// A client with a valid access token: the stored refresh token is exchanged first when the
        /// access token is missing or old; without any token the sign-in page is shown.
        /// </summary>
        private async Task<HttpClient> GetHttpClientAsync()
        {
            if (!_tokens.IsAccessTokenValid)
            {
                _httpClient = null;
                if (_tokens.HasRefreshToken)
                {
                    await RequestTokensAsync(new Dictionary<string, string>
                    {
                        { "grant_type", "refresh_token" },
                        { "refresh_token", _tokens.RefreshToken }
                    });
                }
                else
                {
                    ShowLoginUi();
                }
                if (!_tokens.IsAccessTokenValid)
                {
                    throw new UnauthorizedAccessException(Name);
                }
            }
            if (_httpClient == null)
            {
                _httpClient = new HttpClient { BaseAddress = new Uri(_apiUrl) };
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _tokens.AccessToken);
            }
            return _httpClient;
        }

        private async Task RequestTokensAsync(Dictionary<string, string> grant)
        {
            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(_tokenUrl, new FormUrlEncodedContent(grant));
                if (!response.IsSuccessStatusCode)
                {
                    _tokens = JiraSecurity.CleanConnection(Name);
                    return;
                }
                _tokens = JiraSecurity.ParseTokens(JObject.Parse(await response.Content.ReadAsStringAsync()));
                JiraSecurity.SerializeTokens(Name, _tokens);
            }
        }
    }
}
