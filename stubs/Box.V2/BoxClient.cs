// Stands in for the Box.V2 SDK: client, configuration, OAuth session and sign-in calls, and the
// HTTP plumbing the managers share (bearer token, one token refresh on 401, errors as exceptions).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Exceptions;
using Box.V2.Managers;
using Box.V2.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Box.V2.Config
{
    public class BoxConfig
    {
        public BoxConfig(string clientId, string clientSecret, Uri redirectUri)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUri = redirectUri;
            BoxApiHostUri = new Uri(Environment.GetEnvironmentVariable("BOX_API_HOST_URI") ?? "https://api.box.com/");
        }

        public string ClientId { get; }
        public string ClientSecret { get; }
        public Uri RedirectUri { get; }
        public Uri BoxApiHostUri { get; set; }
        public Uri BoxApiUri => new Uri(BoxApiHostUri, "2.0/");
        public Uri BoxUploadUri => new Uri(BoxApiHostUri, "api/2.0/");
        public Uri BoxAuthTokenUri => new Uri(BoxApiHostUri, "oauth2/token");
        public Uri RevokeUri => new Uri(BoxApiHostUri, "oauth2/revoke");

        public Uri AuthCodeUri => new Uri(BoxApiHostUri, "oauth2/authorize?response_type=code&client_id=" + Uri.EscapeDataString(ClientId)
                                                      + "&redirect_uri=" + Uri.EscapeDataString(RedirectUri.ToString()));
    }
}

namespace Box.V2.Auth
{
    public class OAuthSession
    {
        public OAuthSession(string accessToken, string refreshToken, int expiresIn, string tokenType)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresIn = expiresIn;
            TokenType = tokenType;
        }

        public string AccessToken { get; }
        public string RefreshToken { get; }
        public int ExpiresIn { get; }
        public string TokenType { get; }
    }

    /// <summary>
    /// Holds the session; exchanges an access code or the refresh token for a new one.
    /// </summary>
    public class AuthRepository
    {
        private readonly BoxConfig _config;

        internal AuthRepository(BoxConfig config, OAuthSession session)
        {
            _config = config;
            Session = session;
        }

        public OAuthSession Session { get; private set; }

        public event EventHandler SessionAuthenticated;

        public Task<OAuthSession> AuthenticateAsync(string authCode)
        {
            return RequestTokenAsync(new Dictionary<string, string> { { "grant_type", "authorization_code" }, { "code", authCode } });
        }

        public Task<OAuthSession> RefreshAccessTokenAsync(string accessToken)
        {
            if (string.IsNullOrEmpty(Session?.RefreshToken))
            {
                throw new BoxSessionInvalidatedException();
            }
            return RequestTokenAsync(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", Session.RefreshToken } });
        }

        public async Task LogoutAsync()
        {
            var token = Session?.AccessToken;
            Session = null;
            using (var client = new HttpClient())
            {
                await client.PostAsync(_config.RevokeUri, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "client_id", _config.ClientId }, { "client_secret", _config.ClientSecret }, { "token", token ?? string.Empty }
                }));
            }
        }

        private async Task<OAuthSession> RequestTokenAsync(Dictionary<string, string> form)
        {
            form["client_id"] = _config.ClientId;
            form["client_secret"] = _config.ClientSecret;
            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(_config.BoxAuthTokenUri, new FormUrlEncodedContent(form));
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    if (form["grant_type"] == "refresh_token")
                    {
                        throw new BoxSessionInvalidatedException();
                    }
                    throw BoxRequest.ToException<OAuthSession>(response.StatusCode, text);
                }
                var json = JObject.Parse(text);
                Session = new OAuthSession((string)json["access_token"], (string)json["refresh_token"],
                                           (int?)json["expires_in"] ?? 3600, (string)json["token_type"] ?? "bearer");
                SessionAuthenticated?.Invoke(this, EventArgs.Empty);
                return Session;
            }
        }
    }
}

namespace Box.V2
{
    public class BoxClient
    {
        public BoxClient(BoxConfig config, OAuthSession session = null)
        {
            Config = config;
            Auth = new AuthRepository(config, session);
            var request = new BoxRequest(this);
            FilesManager = new BoxFilesManager(request);
            FoldersManager = new BoxFoldersManager(request);
            UsersManager = new BoxUsersManager(request);
        }

        public BoxConfig Config { get; }
        public AuthRepository Auth { get; }
        public BoxFilesManager FilesManager { get; }
        public BoxFoldersManager FoldersManager { get; }
        public BoxUsersManager UsersManager { get; }
    }

    /// <summary>
    /// Sends one API call with the session's token; a 401 refreshes the session once and retries.
    /// </summary>
    internal class BoxRequest
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new BoxItemConverter() }
        });

        private readonly BoxClient _client;

        internal BoxRequest(BoxClient client)
        {
            _client = client;
        }

        internal Uri Api(string path, IEnumerable<string> fields = null, string query = null)
        {
            var parts = new List<string>();
            if (fields != null) parts.Add("fields=" + Uri.EscapeDataString(string.Join(",", fields)));
            if (query != null) parts.Add(query);
            return new Uri(_client.Config.BoxApiUri, path + (parts.Count > 0 ? "?" + string.Join("&", parts) : string.Empty));
        }

        internal Uri Upload(string path, IEnumerable<string> fields = null)
        {
            return new Uri(_client.Config.BoxUploadUri, path + (fields != null ? "?fields=" + Uri.EscapeDataString(string.Join(",", fields)) : string.Empty));
        }

        internal static HttpContent Json(object body)
        {
            return new StringContent(JToken.FromObject(body, Serializer).ToString(), System.Text.Encoding.UTF8, "application/json");
        }

        internal async Task<T> SendAsync<T>(HttpMethod method, Uri uri, Func<HttpContent> content = null)
        {
            var response = await SendRawAsync<T>(method, uri, content);
            var text = await response.Content.ReadAsStringAsync();
            return typeof(T) == typeof(bool) ? (T)(object)true : JToken.Parse(text).ToObject<T>(Serializer);
        }

        internal async Task<HttpResponseMessage> SendRawAsync<T>(HttpMethod method, Uri uri, Func<HttpContent> content = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                var client = new HttpClient();
                var request = new HttpRequestMessage(method, uri) { Content = content?.Invoke() };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _client.Auth.Session?.AccessToken ?? string.Empty);
                var response = await client.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    return response;
                }
                if (response.StatusCode == HttpStatusCode.Unauthorized && attempt == 0)
                {
                    await _client.Auth.RefreshAccessTokenAsync(_client.Auth.Session?.AccessToken);
                    continue;
                }
                throw ToException<T>(response.StatusCode, await response.Content.ReadAsStringAsync());
            }
        }

        internal static Exception ToException<T>(HttpStatusCode status, string text)
        {
            BoxError error = null;
            try { error = JObject.Parse(text).ToObject<BoxError>(Serializer); } catch (JsonException) { }
            if (status == HttpStatusCode.Conflict)
            {
                return new BoxConflictException<T>(text, error, status);
            }
            return new BoxAPIException(text, error, status);
        }
    }
}
