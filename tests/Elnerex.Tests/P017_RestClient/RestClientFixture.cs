using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.IO.Utilities;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Xunit;

namespace Elnerex.Tests.P017
{
    [CollectionDefinition("P017")]
    public class P017Collection : ICollectionFixture<RestClientFixture> { }

    /// <summary>
    /// One REST services stand-in for every 017 test, and the thread with a message loop that the
    /// clients' queue timer and callbacks run on (the clients are shared instances bound to it).
    /// </summary>
    public class RestClientFixture : IDisposable
    {
        private static readonly Lazy<RestServicesServer> _server = new Lazy<RestServicesServer>(() => new RestServicesServer().Start());
        private static Control _ui;

        static RestClientFixture()
        {
            _ui = Host.UiThread.Control;
            _ui.Invoke((Action)(() => WildcatRestClient.GetRestClient()));
        }

        public RestServicesServer Server => _server.Value;

        public T OnUi<T>(Func<T> work)
        {
            return (T)_ui.Invoke(work);
        }

        /// <summary>
        /// Queues the request made from the callbacks on the client and waits for its outcome.
        /// </summary>
        public Outcome Send(RestClient client, Func<RestRequestCallbacks, RestRequest> makeRequest)
        {
            var callbacks = new Outcome();
            Assert.True(OnUi(() => client.QueueRequest(makeRequest(callbacks))));
            Assert.True(callbacks.Done.Task.Wait(TimeSpan.FromSeconds(30)), "no answer");
            return callbacks;
        }

        public Elnerex.Wildcat.RestClient.Wildcat.WildcatConnectResponseData SignIn()
        {
            var client = WildcatRestClient.GetRestClient();
            var callbacks = new Outcome();
            OnUi(() => client.Connect(Server.BaseUrl, RestServicesServer.UserId, RestServicesServer.Password, callbacks));
            if (!(callbacks.Done.Task.Wait(TimeSpan.FromSeconds(30)) && callbacks.Done.Task.Result))
            {
                // Another client started since (the request events are static, so the last client to start keeps them):
                // end this client's session and sign in again, as a user would.
                OnUi(() => { client.Terminate(); return true; });
                callbacks = new Outcome();
                OnUi(() => client.Connect(Server.BaseUrl, RestServicesServer.UserId, RestServicesServer.Password, callbacks));
                Assert.True(callbacks.Done.Task.Wait(TimeSpan.FromSeconds(30)) && callbacks.Done.Task.Result, "sign-in failed");
            }
            return callbacks.Get<Elnerex.Wildcat.RestClient.Wildcat.WildcatConnectResponseData>();
        }

        public void Dispose()
        {
            // The REST client turns Windows Forms' context auto-install off for the whole process; the other parts' tests need it.
            WindowsFormsSynchronizationContext.AutoInstall = true;
        }

        public class Outcome : RestRequestCallbacks
        {
            public TaskCompletionSource<bool> Done { get; } = new TaskCompletionSource<bool>();
            public IRestRequestError Error { get; private set; }
            public int Retries { get; private set; }
            public IRestRequestError RetryError { get; private set; }

            public override void OnRequestCompleted()
            {
                Done.TrySetResult(true);
            }

            public override void OnRequestFailed(IRestRequestError restError, bool retrying = false)
            {
                if (retrying)
                {
                    RetryError = restError;
                    Retries++;
                    return;
                }
                Error = restError;
                Done.TrySetResult(false);
            }

            public T Get<T>()
            {
                Assert.True(Done.Task.Result, "request failed: " + Error?.HttpStatusCode + " " + Error?.Exception);
                return (T)Result;
            }
        }
    }
}
