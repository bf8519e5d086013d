using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Elnerex.IO.Utilities;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient.RemoteData;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class RemoteDataTests
    {
        private readonly RestClientFixture _f;

        public RemoteDataTests(RestClientFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void RemoteDataQueryIsRefreshedAndAnItemReadAndEdited()
        {
            // The refresh token the sign-in page leaves behind (sign-in itself is a web page).
            MmRegistryUtilities.WriteSecureMmRegistrySetting("RemoteDataClientJira", "<REGISTRY_ENTROPY_PLACEHOLDER>", RestServicesServer.RemoteDataRefreshToken);
            var client = new RemoteDataClientImpl("Jira", _f.Server.BaseUrl + "remotedata/");

            var query = new JObject { ["id"] = "q1", ["data"] = new JObject { ["project"] = "PRJ" } };
            var result = (JObject)client.RefreshQueryAsync(query).Result;
            Assert.Equal(new[] { "PRJ-1", "PRJ-2" }, result["items"].Select(i => (string)i["id"]));
            Assert.True(client.IsLoggedIn);

            Assert.True((bool)client.EditItemAsync(new JObject { ["id"] = "PRJ-2", ["text"] = "Approve the plan" }).Result);
            Assert.Equal("Approve the plan", (string)client.RefreshItemAsync("PRJ-2", query).Result["text"]);
            Assert.Equal(2, ((JArray)client.GetUsersAsync(new JObject()).Result).Count);
        }

        [Fact]
        public void LoginCompletesOnlyWithTheStateTheLoginPageWasGiven()
        {
            // A login page that completes at once: "good" hands back the state it was given, "bare" none.
            var probe = new TcpListener(IPAddress.Loopback, 0); // a free port
            probe.Start();
            string site = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string path = context.Request.Url.AbsolutePath;
                        if (!path.EndsWith("/loginComplete"))
                        {
                            context.Response.StatusCode = 302;
                            context.Response.RedirectLocation = path + "/loginComplete?id_token=id-Jira&source_id=Jira" +
                                (path.EndsWith("good") ? "&state=" + context.Request.QueryString["state"] : "");
                        }
                        context.Response.Close();
                    }
                }
                catch (Exception) { } // the listener closed
            }) { IsBackground = true }.Start();
            try
            {
                var good = _f.OnUi(() => { var form = new RemoteDataLoginForm(site + "good"); form.ShowDialog(); return form; });
                var bare = _f.OnUi(() => { var form = new RemoteDataLoginForm(site + "bare"); form.ShowDialog(); return form; });

                Assert.Equal(DialogResult.OK, good.DialogResult);
                Assert.Equal("id-Jira", good.IdToken);
                Assert.NotEqual(DialogResult.OK, bare.DialogResult);
                Assert.Null(bare.IdToken);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task FieldOptionsOfARemoteDataSourceAreNone()
        {
            var client = new RemoteDataClientImpl("Jira", _f.Server.BaseUrl + "remotedata/");
            Assert.Null(await client.GetFieldOptionsAsync(new JObject { ["id"] = "priority" }));
        }
    }
}
