using System.Net;
using Elnerex.Wildcat.RestClient.Wildcat;

namespace Elnerex.Wildcat.RestClient.WildcatRest
{
    /// <summary>
    /// The client that sends the Wildcat file store requests: one shared instance, pointed at the
    /// service by Connect's base URL. The session is kept by the service's cookie between sign-in
    /// and sign-out.
    /// </summary>
    public sealed class WildcatRestClient : RestClient
    {
        private static readonly WildcatRestClient _wildcatClient = new WildcatRestClient();

        private WildcatRestClient()
        {
        }

        public static WildcatRestClient GetRestClient()
        {
            return _wildcatClient;
        }

        /// <summary>
        /// Starts a session against baseUrl and queues the sign-in; the callbacks' Result is then a
        /// WildcatConnectResponseData.
        /// </summary>
        public bool Connect(string baseUrl, string userId, string password, RestRequestCallbacks callbacks)
        {
            Initialize(baseUrl);
            return QueueRequest(new WildcatConnectRequest(userId, password, callbacks));
        }

        /// <summary>
        /// Queues the sign-out; the session ends with Terminate once it has completed.
        /// </summary>
        public bool Disconnect(RestRequestCallbacks callbacks)
        {
            return QueueRequest(new WildcatDisconnectRequest(callbacks));
        }

        public new void Terminate()
        {
            ClearRequestQueues();
            base.Terminate();
        }

        /// <summary>
        /// A request that failed on the network (see AllowResendingRequests) is queued again while
        /// it has resend attempts left; the callbacks hear of each such failure with retrying set.
        /// </summary>
        internal override void ProcessFailedRequest(RestRequestCallbacks callbacks)
        {
            RestRequest request = callbacks.RestRequest;
            IRestRequestError error = request.RestError;
            if (request.ResendAttempts < request.MaximumResendAttempts &&
                (error?.Exception as WebException).AllowResendingRequests())
            {
                request.ResendAttempts++;
                request.ClearResponseResults();
                PostCallback(_ => callbacks.OnRequestFailed(error, true));
                QueueManager.QueueRequest(request);
                return;
            }

            base.ProcessFailedRequest(callbacks);
        }
    }
}
