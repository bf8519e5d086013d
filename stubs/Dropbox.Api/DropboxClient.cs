// Stands in for the Dropbox.Api SDK: the client (signs in with the refresh token, roots calls at a
// namespace), files/get_metadata, and the exceptions a call ends in (by HTTP status; a 409 carries
// the route's error union as ApiException<TError>).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Dropbox.Api.Common;
using Dropbox.Api.Files;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api
{
    public class DropboxClient : IDisposable
    {
        private readonly string _refreshToken, _appKey, _appSecret;
        private readonly HttpClient _http = new HttpClient();
        private readonly PathRoot _pathRoot;
        private string _accessToken;

        public DropboxClient(string oauth2RefreshToken, string appKey, string appSecret) : this(oauth2RefreshToken, appKey, appSecret, null)
        {
        }

        private DropboxClient(string refreshToken, string appKey, string appSecret, PathRoot pathRoot)
        {
            _refreshToken = refreshToken;
            _appKey = appKey;
            _appSecret = appSecret;
            _pathRoot = pathRoot;
            BaseUri = new Uri(Environment.GetEnvironmentVariable("DROPBOX_API_URI") ?? "https://api.dropboxapi.com/");
            Files = new FilesUserRoutes(this);
        }

        internal Uri BaseUri { get; }

        public FilesUserRoutes Files { get; }

        /// <summary>
        /// A client whose calls are rooted at the given namespace (the Dropbox-API-Path-Root header).
        /// </summary>
        public DropboxClient WithPathRoot(PathRoot pathRoot)
        {
            return new DropboxClient(_refreshToken, _appKey, _appSecret, pathRoot);
        }

        public void Dispose()
        {
            _http.Dispose();
        }

        internal async Task<JToken> RpcAsync<TError>(string route, JObject arg) where TError : DropboxUnion, new()
        {
            if (_accessToken == null)
            {
                await RefreshAccessTokenAsync();
            }
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(BaseUri, "2/" + route))
            {
                Content = new StringContent(arg.ToString(), Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            if (_pathRoot is PathRoot.NamespaceId ns)
            {
                request.Headers.Add("Dropbox-API-Path-Root", new JObject { [".tag"] = "namespace_id", ["namespace_id"] = ns.Value }.ToString(Newtonsoft.Json.Formatting.None));
            }
            var response = await _http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            int status = (int)response.StatusCode;
            switch (status)
            {
                case 200: return JToken.Parse(text);
                case 400: throw new BadInputException(text);
                case 401: throw new AuthException(text);
                case 403: throw new AccessException(text);
                case 409: throw new ApiException<TError>(DropboxUnion.Create<TError>(JObject.Parse(text)["error"]), text);
                case 429: throw new RateLimitException(text);
                case 503: throw new RetryException(status, text);
                default: throw new HttpException(status, text);
            }
        }

        private async Task RefreshAccessTokenAsync()
        {
            var response = await _http.PostAsync(new Uri(BaseUri, "oauth2/token"), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" }, { "refresh_token", _refreshToken }, { "client_id", _appKey }, { "client_secret", _appSecret }
            }));
            var text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new AuthException(text);
            }
            _accessToken = (string)JObject.Parse(text)["access_token"];
        }
    }

    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message)
        {
        }
    }

    public class HttpException : DropboxException
    {
        public HttpException(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }

    public class BadInputException : HttpException
    {
        public BadInputException(string message) : base(400, message) { }
    }

    public class RetryException : HttpException
    {
        public RetryException(int statusCode, string message) : base(statusCode, message) { }
    }

    public class AuthException : DropboxException
    {
        public AuthException(string message) : base(message) { }
    }

    public class AccessException : DropboxException
    {
        public AccessException(string message) : base(message) { }
    }

    public class RateLimitException : DropboxException
    {
        public RateLimitException(string message) : base(message) { }
    }

    public class ApiException<TError> : DropboxException
    {
        public ApiException(TError errorResponse, string message) : base(message)
        {
            ErrorResponse = errorResponse;
        }

        public TError ErrorResponse { get; }
    }

    /// <summary>
    /// A value of one of the API's unions as sent: {".tag": name, name: inner value}; a struct
    /// variant carries its fields beside the tag.
    /// </summary>
    public abstract class DropboxUnion
    {
        internal JToken Json { get; private set; }

        internal string Tag => Json?.Type == JTokenType.String ? (string)Json : (string)Json?[".tag"];

        protected bool Is(string tag) => Tag == tag;

        protected Variant<T> As<T>(string tag) where T : DropboxUnion, new()
        {
            return Is(tag) ? new Variant<T>(Create<T>(Json[tag] ?? Json)) : null;
        }

        internal static T Create<T>(JToken json) where T : DropboxUnion, new()
        {
            return new T { Json = json };
        }
    }

    public sealed class Variant<T>
    {
        internal Variant(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}

namespace Dropbox.Api.Common
{
    public abstract class PathRoot
    {
        public sealed class NamespaceId : PathRoot
        {
            public NamespaceId(string value)
            {
                Value = value;
            }

            public string Value { get; }
        }
    }
}
