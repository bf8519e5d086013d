using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    /// <summary>
    /// A source of remote data for topics: sign-in, queries whose results become topics, and the
    /// refresh and edit of single items. Queries, items and mappings travel as JSON objects.
    /// </summary>
    public interface IRemoteDataClient
    {
        string Name { get; }
        IntPtr HostWnd { get; set; }
        bool IsLoggedIn { get; }
        string AccountName { get; }

        void ShowLoginUi();
        void Logout();

        JObject AddQuery();
        JObject EditQuery(JObject queryObject);
        JArray CreateItems(JArray topicData);

        Task<JToken> EditItemAsync(JObject itemData);
        Task<JToken> RefreshQueryAsync(JObject queryObject);
        Task<JToken> RefreshItemAsync(string itemId, JObject queryObject);
        Task<JToken> DownloadIconAsync(string iconUrl, string path, bool autoCleanup);
        Task<JToken> GetUsersAsync(JObject identifier);
        Task<JToken> GetFieldOptionsAsync(JObject fieldIdentifier);
    }
}
