using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elnerex.Cloud
{
    /// <summary>
    /// Entry point for capture, share and collaborator calls. It holds no state of its own: every
    /// request goes through the owning CloudService, so token renewal and disposal follow that
    /// service.
    /// </summary>
    public class CaptureManager
    {
        // Constructors

        internal CaptureManager(CloudService cloudService)
        {
            m_cloudService = cloudService;
        }

        // Methods

        /// <summary>
        /// Gets a captured item (that it, a map that has not been published).
        /// </summary>
        /// <param name="id">The identifier of the capture item.</param>
        /// <returns>A capture item with the corresponding id or null in the case it does not exist.</returns>
        public async Task<CaptureItem> GetItemAsync(string id, CancellationToken cancelationToken = new CancellationToken())
        {
            // The id is appended unescaped, so an id containing a slash or query characters
            // changes the path that is requested.
            using (HttpResponseMessage response = await m_cloudService.SendAsync("capture/" + id, HttpMethod.Get, null, cancelationToken).ConfigureAwait(false))
            {
                // A non-success status throws here instead of yielding null, so a missing item
                // surfaces as HttpRequestExtendedException carrying the status code.
                return await CreateCaptureItem(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends the specified capture item to the cloud. The item can contain a local file attachment,
        /// that can be substituted by a stream (which is then used).
        /// </summary>
        /// <param name="item">The capture item to be sent to the cloud.</param>
        /// <param name="stream">Optional attachment stream.</param>
        /// <returns>The capture item just sent.</returns>
        public async Task<CaptureItem> SendItemAsync(CaptureItem item, Stream stream = null, CancellationToken cancelationToken = new CancellationToken())
        {
            // The cast picks the private overload; without it the call would bind back to this
            // public overload and recurse.
            return await SendItemAsync(item, stream, (CollaborateItem)null, cancelationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the specified capture item to the specified recipient or team. The item can contain a local file attachment,
        /// that can be substituted by a stream (which is then used).
        /// </summary>
        /// <param name="item">The capture item to be sent.</param>
        /// <param name="recipient">The <see cref="CollaborateUser"/> or <see cref="CollaborateTeam"/> that is the target of this share.</param>
        /// <param name="stream">Optional attachment stream.</param>
        /// <returns>The capture item just sent.</returns>
        public async Task<CaptureItem> SendItemAsync(CaptureItem item, CollaborateItem recipient, Stream stream = null, CancellationToken cancelationToken = new CancellationToken())
        {
            return await SendItemAsync(item, stream, recipient, cancelationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the list of collaborate users which are related to the authenticated user.
        /// </summary>
        /// <param name="userType">Indicates what type of user (Senders and/or Recipients) should be returned.</param>
        public async Task<IEnumerable<CollaborateUser>> GetCollaborateUsersAsync(CollaborateUserType userType, CancellationToken cancelationToken = new CancellationToken())
        {
            // An empty list, not null, is returned when nothing is requested or the server sends
            // no entries.
            List<CollaborateUser> res = new List<CollaborateUser>();
            // None skips the network call entirely.
            if (userType != CollaborateUserType.None)
            {
                using (HttpResponseMessage response = await m_cloudService.SendAsync(Constants.EndPointCollaborateUsers, HttpMethod.Get, null, cancelationToken).ConfigureAwait(false))
                {
                    await response.EnsureSuccessStatusCodeAsync(true).ConfigureAwait(false);
                    JObject jsonObj = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    if (jsonObj != null && jsonObj.HasValues)
                    {
                        // HasValues filters out both a missing key and an empty array. Senders and
                        // recipients are appended in that order and are not deduplicated, so a
                        // user in both lists appears twice.
                        if (userType.HasFlag(CollaborateUserType.Senders) && jsonObj[Constants.FieldSenders]?.HasValues == true)
                        {
                            cancelationToken.ThrowIfCancellationRequested();
                            res.AddRange(jsonObj[Constants.FieldSenders].ToObject<List<CollaborateUser>>());
                        }

                        if (userType.HasFlag(CollaborateUserType.Recipients) && jsonObj[Constants.FieldRecipients]?.HasValues == true)
                        {
                            cancelationToken.ThrowIfCancellationRequested();
                            res.AddRange(jsonObj[Constants.FieldRecipients].ToObject<List<CollaborateUser>>());
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Gets the teams the user is currently the user is accepted or waiting approval.
        /// </summary>
        /// <param name="getAcceptedTeamsOnly">If true, will return only teams in which the user is an accepted member. If false, will also return teams the user is still not accepted (waiting to be accepted).</param>
        public async Task<IEnumerable<CollaborateTeam>> GetTeamsAsync(bool getAcceptedTeamsOnly = false, CancellationToken cancelationToken = new CancellationToken())
        {
            List<CollaborateTeam> res = new List<CollaborateTeam>();
            // Without the pending flag the server is asked for accepted teams only; with it,
            // pending teams are included as well.
            string endPoint = getAcceptedTeamsOnly ? Constants.EndPointCloudTeam : Constants.EndPointCloudTeam + "?pending=true";
            using (HttpResponseMessage response = await m_cloudService.SendAsync(endPoint, HttpMethod.Get, null, cancelationToken).ConfigureAwait(false))
            {
                await response.EnsureSuccessStatusCodeAsync(true).ConfigureAwait(false);
                JObject jsonObj = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                // A missing or empty "teams" array leaves the empty list in place.
                if (jsonObj?[Constants.FieldTeams]?.HasValues == true)
                {
                    cancelationToken.ThrowIfCancellationRequested();
                    res = jsonObj[Constants.FieldTeams].ToObject<List<CollaborateTeam>>();
                }
            }

            return res;
        }

        // Helper Methods

        private async Task<CaptureItem> CreateCaptureItem(HttpResponseMessage response)
        {
            // Errors are raised before parsing, so the JSON catch below only sees bodies from
            // successful responses.
            await response.EnsureSuccessStatusCodeAsync(true).ConfigureAwait(false);
            string jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            CaptureItem res = null;
            try
            {
                // A body of "null" deserializes to null, which is passed back to the caller.
                res = JsonConvert.DeserializeObject<CaptureItem>(jsonString);
            }
            catch (JsonReaderException)
            {
                // Here, we try to simulate the properties which can later be retrieved by the caller.
                HttpResponseMessage invalidResponse = new HttpResponseMessage(HttpStatusCode.BadRequest);
                // Malformed JSON is reported as a plain HttpRequestException with the standard
                // BadRequest reason phrase, not with the server's content.
                throw new HttpRequestException(invalidResponse.ReasonPhrase);
            }

            return res;
        }

        private async Task<CaptureItem> SendItemAsync(CaptureItem item, Stream stream = null, CollaborateItem recipient = null, CancellationToken cancelationToken = new CancellationToken())
        {
            // The stream is not disposed here; the caller keeps ownership of it.
            ContentSource contentSource = new ContentSource(item, stream, recipient);
            using (HttpResponseMessage response = await m_cloudService.SendAsync(Constants.EndPointCapture, HttpMethod.Post, contentSource, cancelationToken).ConfigureAwait(false))
            {
                return await CreateCaptureItem(response).ConfigureAwait(false);
            }
        }

        // Fields

        private CloudService m_cloudService;
    }
}
