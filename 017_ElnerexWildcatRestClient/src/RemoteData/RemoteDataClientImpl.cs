/*
 * Talks to a remote data web service for one named source. It keeps an id token and source id,
 * builds an authenticated HttpClient from them, and serves query, item, user and icon requests.
 * Sign-in comes either from a refresh token held in the secure registry setting, which is
 * exchanged for an id token, or from a login dialog. Each async request first calls InitAsync,
 * which tries the exchange and then the dialog, and returns null if no client results. Queries are
 * created and edited in a web form dialog whose returned query string becomes a JObject.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Win32;
using Elnerex.IO;
using Elnerex.IO.Log;
using Elnerex.IO.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    public class RemoteDataClientImpl : IRemoteDataClient
    {
        public string Name { get; private set; }

        public IntPtr HostWnd { get; set; }

        /// <summary>
        /// The token exchange is started without being awaited, so this catch only sees exceptions
        /// thrown before its first await.
        /// </summary>
        public RemoteDataClientImpl(string name, string baseUrl)
        {
            Name = name;
            _baseUrl = baseUrl;
            try
            {
                ExchangeTokenAsync();
            }
            catch (Exception)
            {
                //ignore    
            }
        }

        /// <summary>
        /// Only an OK result with a non-empty id token marks the client logged in. A refresh token,
        /// if returned, is saved so a later session can exchange it without the dialog.
        /// </summary>
        public void ShowLoginUi()
        {
            var form = new RemoteDataLoginForm(AuthUrl);
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(form.IdToken))
                {
                    IdToken = form.IdToken;
                    SourceId = form.SourceId;
                    IsLoggedIn = true;

                    if (!string.IsNullOrEmpty(form.RefreshToken))
                        MmRegistryUtilities.WriteSecureMmRegistrySetting(RegKeyName, RegKeyEntropy, form.RefreshToken);
                }
            }
        }

        /// <summary>
        /// Dropping the client makes the next request go through InitAsync again. The stored
        /// refresh token value is overwritten with an empty string, while SourceId is left as it
        /// is.
        /// </summary>
        public void Logout()
        {
            IdToken = "";
            _httpClient = null;
            Registry.SetValue(MmRegistryUtilities.MmRegistrySettingsLocation, RegKeyName, "");
            IsLoggedIn = false;
        }

        public bool IsLoggedIn { get; private set; }
        public string AccountName { get; }

        /// <summary>
        /// With no existing query, the form opens on the bare QueryUrl.
        /// </summary>
        public JObject AddQuery()
        {
            return EditQuery(null);
        }

        /// <summary>
        /// Existing id, mappings and data are passed to the form as extra URL parameters. Returns
        /// null when the dialog is not closed with OK.
        /// </summary>
        public JObject EditQuery(JObject queryObject)
        {
            JObject result = null;
            string queryUrl = QueryUrl;
            // These parameters start with "&" because QueryUrl already carries its own
            // "?id_token=...".
            if(queryObject != null)
            {
                string id = (string)queryObject["id"]?.ToString() ?? "";
                if (!string.IsNullOrEmpty(id))
                    queryUrl += "&id=" + id;

                // Mappings and data go in as compact single-line JSON, so {"a":"b"} is appended as
                // &mappings={"a":"b"}.
                if (queryObject["mappings"] != null)
                    queryUrl += "&mappings=" + JsonConvert.SerializeObject(queryObject["mappings"], Formatting.None);

                if (queryObject["data"] != null)
                    queryUrl += "&data=" + JsonConvert.SerializeObject(queryObject["data"], Formatting.None);
            }

            var form = new RemoteDataQueryForm(queryUrl);
            if(form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                result = new JObject();
                // The form hands back a query string, and id and name are copied only when
                // non-empty.
                var paramCollection = System.Web.HttpUtility.ParseQueryString(form.QueryParameters);
                string resultId = paramCollection.Get("id");
                if(!string.IsNullOrEmpty(resultId))
                    result["id"] = resultId;

                string resultName = paramCollection.Get("name");
                if (!string.IsNullOrEmpty(resultName))
                    result["name"] = resultName;

                // If parsing fails, the error is traced and the result keeps the keys set so far,
                // for example id, name and data when only mappings failed.
                try
                {
                    string resultData = paramCollection.Get("data");
                    if (!string.IsNullOrEmpty(resultData))
                    {
                        var resultDataObj = JObject.Parse(resultData);
                        result["data"] = resultDataObj;
                    }

                    string resultMappings = paramCollection.Get("mappings");
                    if (!string.IsNullOrEmpty(resultMappings))
                    {
                        var resultMappingsObj = JObject.Parse(resultMappings);
                        result["mappings"] = resultMappingsObj;
                    }
                }
                catch(Exception e)
                {
                    System.Diagnostics.Trace.TraceError(e.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public JArray CreateItems(JArray topicData) //not supported and not needed with the remote data web UI
        {
            return null;
        }

        /// <summary>
        /// Posts the item JSON to "item" relative to BaseUrl and gives true on a success status.
        /// Returns null when no client could be built.
        /// </summary>
        public async Task<JToken> EditItemAsync(JObject itemData)
        {
            try
            {
                await InitAsync();
                if (_httpClient == null)
                    return null;
                var response = await _httpClient.PostAsync("item", itemData.ToHttpContent());
                // A non-success status throws here, which sends it to HandleError.
                response.EnsureSuccessStatusCode();
                return new JValue(true);
            }
            catch (Exception e)
            {
                HandleError("unable to edit item", e);
            }
            return new JValue(false);
        }

        public async Task<JToken> RefreshQueryAsync(JObject queryObject)
        {
            try
            {
                // A missing id becomes an empty string, and missing or non-object data or mappings
                // become {}.
                string id = (string)queryObject["id"]?.ToString() ?? "";
                JObject queryData = (queryObject["data"] as JObject) ?? new JObject();
                JObject queryMappings = (queryObject["mappings"] as JObject) ?? new JObject();

                // JToken.ToString() writes indented JSON, unlike the compact form EditQuery uses.
                // Both strings are placed into the query string as they are.
                string qdataStr = queryData.ToString();
                string qmappingsStr = queryMappings.ToString();
                string refreshQueryUrl = $"query?id={id}&data={qdataStr}&mappings={qmappingsStr}";

                await InitAsync();
                if (_httpClient == null)
                    return null;
                var response = await _httpClient.GetAsync(refreshQueryUrl);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsJObjectAsync();
            }
            catch (Exception e)
            {
                HandleError("unable to refresh query", e);
            }
            return null;
        }
        
        public async Task<JToken> RefreshItemAsync(string itemId, JObject queryObject)
        {
            try
            {
                // queryObject may be null. The mappings parameter is added only when mappings is a
                // JObject.
                JObject queryMappings = (queryObject?["mappings"] as JObject);
                string qmappingsStr = queryMappings?.ToString() ?? "";

                string refreshItemUrl = $"item?id={itemId}";
                if(queryMappings != null)
                    refreshItemUrl += $"&mappings={qmappingsStr}";

                await InitAsync();
                if (_httpClient == null)
                    return null;
                var response = await _httpClient.GetAsync(refreshItemUrl);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsJObjectAsync();
            }
            catch (Exception e)
            {
                HandleError("unable to refresh item", e);
            }
            return null;
        }

        public async Task<JToken> DownloadIconAsync(string iconUrl, string path, bool autoCleanup)
        {
            try
            {
                await InitAsync();
                if (_httpClient == null)
                    return null;
                // Whether the URL contains "avatar" is passed on to the downloader as a flag.
                bool isAvatarUrl = iconUrl.Contains("avatar");
                await GenericFileDownloader.DownloadFileAsync(_httpClient, iconUrl, path, isAvatarUrl, autoCleanup);
                return new JValue(true);
            }
            catch (Exception ) { }
            return new JValue(false);
        }

        public async Task<JToken> GetUsersAsync(JObject identifier)
        {
            try
            {
                string usersUrl = "users";
                // identifier itself must not be null. itemId is optional and, when present, adds
                // ?itemId=.
                string itemId = (string)identifier["itemId"]?.ToString();
                if(!string.IsNullOrEmpty(itemId))
                    usersUrl += $"?itemId={itemId}";

                await InitAsync();
                if (_httpClient == null)
                    return null;
                var response = await _httpClient.GetAsync(usersUrl);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsJArrayAsync();
            }
            catch (Exception e)
            {
                HandleError("unable to get users", e);
            }
            return null;
        }

        /// <summary>
        /// Returns a completed task holding null.
        /// </summary>
        public Task<JToken> GetFieldOptionsAsync(JObject fieldIdentifier)
        {
            return Task.FromResult<JToken>(null);
        }

        /// <summary>
        /// Reads the saved refresh token and, if there is one, marks the client logged in before
        /// any network call. It then asks AuthUrl/tokenExchange for id_token and source_id, using
        /// empty strings when they are absent, and builds the main client. A separate HttpClient is
        /// used because the main one needs the token first.
        /// </summary>
        async Task<bool> ExchangeTokenAsync()
        {
            bool success = false;
            string refreshToken = MmRegistryUtilities.ReadSecureMmRegistrySetting(RegKeyName, RegKeyEntropy);
            if(!string.IsNullOrEmpty(refreshToken))
            {
                IsLoggedIn = true;
                try
                {
                    var client = new System.Net.Http.HttpClient();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    string tokenExchangeUrl = AuthUrl + "/tokenExchange?refresh_token=" + refreshToken;
                    var response = await client.GetAsync(tokenExchangeUrl);
                    response.EnsureSuccessStatusCode();
                    var json = await response.Content.ReadAsJObjectAsync();
                    string idToken = (string)json["id_token"]?.ToString() ?? string.Empty;
                    string sourceId = (string)json["source_id"]?.ToString() ?? string.Empty;
                    IdToken = idToken;
                    SourceId = sourceId;
                    InitHttpClient();
                }
                catch(Exception e)
                {
                    HandleError("unable to exchange token", e);
                }
            }
            return success;
        }

        /// <summary>
        /// Does nothing once a client exists. Otherwise it tries the refresh-token exchange first
        /// and falls back to the login dialog. Callers check _httpClient themselves rather than the
        /// returned bool.
        /// </summary>
        async Task<bool> InitAsync()
        {
            if(_httpClient == null)
            {
                try
                {
                    await ExchangeTokenAsync();
                }
                catch(Exception)
                {
                    //ignore
                }

                if(_httpClient == null)
                { 
                    // The login dialog sets the token but does not build the client, so
                    // the client is built here once a sign-in has set a token.
                    ShowLoginUi();
                    if (!string.IsNullOrEmpty(IdToken))
                        InitHttpClient();
                }
            }
            return _httpClient != null;
        }

        /// <summary>
        /// Replaces any existing client. The Bearer token and RemoteSourceId header are fixed when
        /// the client is built, so a new token needs a new client.
        /// </summary>
        void InitHttpClient()
        {
            _httpClient = new System.Net.Http.HttpClient();
            _httpClient.BaseAddress = new Uri(BaseUrl);
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", IdToken);
            _httpClient.DefaultRequestHeaders.Add("RemoteSourceId", SourceId);
        }

        /// <summary>
        /// One registry value per source, so Name "Jira" gives "RemoteDataClientJira".
        /// </summary>
        string RegKeyName => "RemoteDataClient" + Name;
        string RegKeyEntropy => "<REGISTRY_ENTROPY_PLACEHOLDER>";

        /// <summary>
        /// _baseUrl is concatenated directly, so it must end with a separator. For example, "base/"
        /// and Name "Jira" give "base/jira/", and AuthUrl becomes "base/jira/loginView".
        /// </summary>
        string BaseUrl => _baseUrl + Name.ToLower() + "/";
        string AuthUrl => BaseUrl + "loginView";
        /// <summary>
        /// Tokens are read when the property is used, so a URL built before sign-in carries empty
        /// or old values.
        /// </summary>
        string QueryUrl => BaseUrl + "queryView?id_token=" + IdToken + "&source_id=" + SourceId;

        /// <summary>
        /// Logs at error level and throws the same exception on to the caller. Code after a catch
        /// that calls this only runs if the throw does not happen.
        /// </summary>
        void HandleError(string context, Exception e)
        {
            ClientLogManager.LogWriter.LogException(e, LogLevel.Error);
            throw e;
        }

        string IdToken { get; set; }
        string SourceId { get; set; }

        /// <summary>
        /// Null until a token is available. Every request returns null while it stays null.
        /// </summary>
        System.Net.Http.HttpClient _httpClient;

        /// <summary>
        /// Root URL passed to the constructor, onto which the lower-cased source name is appended.
        /// </summary>
        string _baseUrl;
    }
}
