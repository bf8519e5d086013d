/*
 * Wraps one HttpClient aimed at the REST base address and sends every request through SendAsync.
 * SendAsync adds the ID token as the Authorization header; on a 401 reply it refreshes the token
 * once with the stored refresh token and repeats the request. Me, Status, Logout,
 * GetIsLicenseValidAsync and the lazily created CaptureManager all take that path, so they share
 * the client and the current token. The token can change during any request, and IdTokenChanged is
 * raised each time it is set, which lets the owner store the new value. After Dispose the client
 * is gone, so the instance must not be used again.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elnerex.Cloud
{
    public class CloudService : IDisposable
    {
        // Constructors

        public CloudService(Uri address, string refreshToken, string idToken)
        {
            Address = address;
            // Relative resolution keeps the address's last path segment only if the address ends
            // with a slash; otherwise that segment is replaced by api/v1/. The endpoint names in
            // Constants have no leading slash, so they resolve beneath this base.
            RestApiAddress = new Uri(Address, "api/v1/");
            RefreshToken = refreshToken;
            m_idToken = idToken;
            // Must run after RestApiAddress is set, because it copies that value into the client's
            // BaseAddress.
            InitHttpClient();
        }

        // Events

        public event EventHandler IdTokenChanged;

        // Fields

        public const string Version = "v1";

        // Properties

        public Uri Address { get; private set; }

        public Uri RestApiAddress { get; private set; }

        public string IdToken
        {
            get
            {
                return m_idToken;
            }
            set
            {
                m_idToken = value;
                // Raised on every assignment, with null event args. This includes the empty value
                // set by Logout and a refresh that returns the same token.
                IdTokenChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Read only when building the refresh and logout bodies. A refresh never replaces it; only
        /// Logout clears it.
        /// </summary>
        private string RefreshToken { get; set; } = null;

        public CaptureManager CaptureManager
        {
            get
            {
                // Created on first access and then reused, so every caller shares one manager
                // bound to this service.
                if (m_captureService == null)
                {
                    m_captureService = new CaptureManager(this);
                }

                return m_captureService;
            }
        }

        // Methods

        public async Task<CloudUser> Me(CancellationToken cancelationToken = new CancellationToken())
        {
            CloudUser res = null;
            using (HttpResponseMessage response = await SendAsync(Constants.EndPointMe, HttpMethod.Get, null, cancelationToken).ConfigureAwait(false))
            {
                // A non-success reply throws HttpRequestExtendedException carrying the body and a
                // cloud status code, so the parse below only sees successful replies.
                await response.EnsureSuccessStatusCodeAsync(true).ConfigureAwait(false);
                string jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                try
                {
                    res = JsonConvert.DeserializeObject<CloudUser>(jsonString);
                }
                catch (JsonReaderException)
                {
                    // Here, we try to simulate the properties which can later be retrieved by the caller.
                    HttpResponseMessage invalidResponse = new HttpResponseMessage(HttpStatusCode.BadRequest);
                    // A body that is not valid JSON surfaces as an HttpRequestException whose
                    // message is the reason phrase of a 400 reply, the same form CaptureManager
                    // uses for unreadable capture replies.
                    throw new HttpRequestException(invalidResponse.ReasonPhrase);
                }
            }

            return res;
        }

        public async Task<HttpStatusCode> Status(CancellationToken cancelationToken = new CancellationToken())
        {
            using (var response = await SendAsync(Constants.EndPointStatus, HttpMethod.Get, null, cancelationToken).ConfigureAwait(false))
            {
                // Returns the code without checking for success. A 401 has already gone through
                // one token refresh, so a 401 here means the refresh failed or the new token was
                // also refused.
                return response.StatusCode;
            }
        }

        public async Task Logout(CancellationToken cancelationToken = new CancellationToken())
        {
            // The refresh token travels in the JSON body, while the ID token is sent in the
            // Authorization header that CreateRequest adds.
            ContentSource contentSource = new ContentSource(new JObject { { Constants.FieldRefreshToken, RefreshToken } });
            using (HttpResponseMessage response = await SendAsync(Constants.EndPointLogout, HttpMethod.Post, contentSource, cancelationToken).ConfigureAwait(false))
            {
                // Both tokens are cleared whatever the server replied, so later requests go out
                // without an Authorization header. Setting IdToken also raises IdTokenChanged.
                RefreshToken = IdToken = string.Empty;
            }
        }

        public async Task<bool> GetIsLicenseValidAsync(CancellationToken cancelationToken = new CancellationToken())
        {
            bool res = false;
            ContentSource source = new ContentSource(new JObject { { Constants.FieldProductVersion, Constants.ProductVersionSnapCollaboration } });
            using (HttpResponseMessage response = await SendAsync(Constants.EndPointSubscriptionInfo, HttpMethod.Post, source, cancelationToken).ConfigureAwait(false))
            {
                await response.EnsureSuccessStatusCodeAsync(true).ConfigureAwait(false);
                JObject jsonObj = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                // A reply with no eligible field, or a null one, counts as not eligible. A body
                // that is not a JSON object makes JObject.Parse throw.
                res = jsonObj[Constants.FieldEligible]?.ToObject<bool>() ?? false;
            }

            return res;
        }

        // Logic

        protected virtual void Dispose(bool disposing)
        {
            // Only managed disposal releases the client, and setting it to null makes a repeated
            // Dispose do nothing.
            if (disposing)
            {
                m_httpClient?.Dispose();
                m_httpClient = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        // Internal Methods

        internal async Task<HttpResponseMessage> SendAsync(string endPoint, HttpMethod httpMethod, ContentSource contentSource, CancellationToken cancelationToken = new CancellationToken())
        {
            HttpResponseMessage response;
            // Where the attachment starts, so that a retry sends it again from there.
            long dataStart = contentSource?.DataStream?.CanSeek == true ? contentSource.DataStream.Position : 0;
            using (HttpRequestMessage request = CreateRequest(endPoint, httpMethod, contentSource))
            {
                // This first reply is what the method returns, unless it is a 401 and the token
                // refresh succeeds.
                response = await m_httpClient.SendAsync(request, cancelationToken).ConfigureAwait(false);
                // Only one retry is made, and its reply is returned even if it is again a 401.
                // UpdateIdTokenAsync posts straight through the client, so the refresh itself
                // never comes back into this method.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Make this request again only if token is refreshed.
                    if (await UpdateIdTokenAsync(cancelationToken).ConfigureAwait(false) == HttpStatusCode.OK)
                    {
                        // A new request is built because an HttpRequestMessage cannot be sent
                        // twice. A caller-supplied stream has already been read at this point, so
                        // it is moved back to its start first.
                        if (contentSource?.DataStream?.CanSeek == true)
                        {
                            // Example: a stream passed in at position 100 is read to its end by
                            // the first send; setting it back to 100 makes the retry send the same
                            // bytes. A stream that cannot seek is left where it is.
                            contentSource.DataStream.Position = dataStart;
                        }

                        using (HttpRequestMessage secondRequest = CreateRequest(endPoint, httpMethod, contentSource))
                        {
                            response = await m_httpClient.SendAsync(secondRequest, cancelationToken).ConfigureAwait(false);
                        }
                    }
                }
            }

            // The caller owns the returned response and must dispose it, as each caller here does
            // with a using block.
            return response;
        }

        // Private Methods

        private async Task<HttpStatusCode> UpdateIdTokenAsync(CancellationToken cancelationToken = new CancellationToken())
        {
            JObject jObject = new JObject();
            // The body is a JSON object holding refresh_token with the stored token. It gets no
            // Authorization header, because this request does not go through CreateRequest.
            jObject.Add(Constants.FieldRefreshToken, JValue.CreateString(RefreshToken));
            using (StringContent content = ContentFactory.CreateStringContent(jObject))
            {
                HttpResponseMessage response = await m_httpClient.PostAsync(Constants.EndPointNewToken, content, cancelationToken).ConfigureAwait(false);
                // Only a 200 reply updates the token. Any other code is returned as it is, and
                // SendAsync then hands back the original 401.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    try
                    {
                        JObject newToken = JObject.Parse(jsonString);
                        // A 200 reply without an id_token field leaves the token unchanged but
                        // still returns OK, so SendAsync retries with the old token.
                        if (newToken != null && newToken[Constants.FieldIdToken] != null)
                        {
                            IdToken = newToken[Constants.FieldIdToken].Value<string>();
                        }
                    }
                    catch (JsonReaderException)
                    {
                        // Here, we try to simulate the properties which can later be retrieved by the caller.
                        HttpResponseMessage invalidResponse = new HttpResponseMessage(HttpStatusCode.BadRequest);
                        throw new HttpRequestException(invalidResponse.ReasonPhrase);
                    }
                }

                return response.StatusCode;
            }
        }

        private void InitHttpClient()
        {
            // Endpoint strings are relative, so every request resolves against this base, and the
            // Accept header asks for JSON on all of them.
            m_httpClient.BaseAddress = RestApiAddress;
            m_httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(Constants.MediaTypeJson));
        }

        private HttpRequestMessage CreateRequest(string endPoint, HttpMethod httpMethod, ContentSource contentSource = null)
        {
            RequestMessage request = new RequestMessage(httpMethod, endPoint, contentSource);
            // With no token, as after Logout, the request is sent without an Authorization header.
            // Otherwise the header is the ID-Token scheme followed by the token.
            if (!string.IsNullOrEmpty(IdToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(Constants.HeaderIdToken, IdToken);
            }

            return request;
        }

        // Fields

        private CaptureManager m_captureService;

        private string m_idToken;

        /// <summary>
        /// Created with the instance and shared by all requests, including the token refresh;
        /// Dispose sets it to null.
        /// </summary>
        private HttpClient m_httpClient = new HttpClient();
    }
}
