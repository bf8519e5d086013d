using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient;
using Elnerex.Wildcat.RestClient.Wildcat;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class RulesTests
    {
        private readonly RestClientFixture _f;
        private readonly WildcatRestClient _client = WildcatRestClient.GetRestClient();

        public RulesTests(RestClientFixture fixture)
        {
            _f = fixture;
            _f.SignIn();
        }

        [Fact]
        public void ListQueryIsBuiltFromParentTypeAndDeletedFlagAndCustomHeadersGoOnce()
        {
            _f.Server.WatchedHeader = "X-Client";
            _f.OnUi(() => { _client.AddCustomHeader("X-Client", "test"); return true; });
            try
            {
                _f.Send(_client, cb => new WildcatGetFileListRequest(null, true, cb)).Get<object>();
                _f.Send(_client, cb => new WildcatGetFolderRequest("root", false, cb)).Get<object>();
            }
            finally
            {
                _f.OnUi(() => _client.RemoveCustomHeader("X-Client"));
            }
            Assert.Contains("GET /api/items?parentId=null&type=file&showDeleted=true", _f.Server.RequestLog);
            Assert.Contains("GET /api/items/root", _f.Server.RequestLog);
            Assert.Equal(new[] { "test" }, _f.Server.HeaderLog["GET /api/items?parentId=null&type=file&showDeleted=true"]);
        }

        [Fact]
        public void RequestFailingToConnectIsResentUntilTheServiceAnswers()
        {
            // A second store on a port that nobody listens on yet: the first attempt fails to
            // connect, the resend (after the base delay) reaches the store once it has started.
            var port = new RestServicesServer().Port;
            var late = new RestServicesServer(port);
            var userRequest = new RestClientFixture.Outcome();
            _f.OnUi(() =>
            {
                _client.SetRequestResendingParameters(1500, false);
                var request = new Elnerex.Wildcat.RestClient.Wildcat.WildcatGetUserRequest("u1", userRequest) { MaximumResendAttempts = 2 };
                _client.Terminate();
                _client.Connect("http://127.0.0.1:" + port + "/", RestServicesServer.UserId, RestServicesServer.Password, new RestClientFixture.Outcome());
                return _client.QueueRequest(request);
            });
            Thread.Sleep(500);
            late.Start();
            try
            {
                Assert.True(userRequest.Done.Task.Wait(30000));
                // Sent once more after the connection failure; the store then answers (without a
                // session: the sign-in queued beside it had no resend attempts).
                Assert.Equal(1, userRequest.Retries);
                Assert.IsType<WebException>(userRequest.RetryError.Exception);
                Assert.Equal(HttpStatusCode.Unauthorized, userRequest.Error.HttpStatusCode);
            }
            finally
            {
                _f.OnUi(() => { _client.Terminate(); _client.SetRequestResendingParameters(2000, true); return true; });
                late.Dispose();
            }
        }
    }
}
