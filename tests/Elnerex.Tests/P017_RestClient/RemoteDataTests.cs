using System.Linq;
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
        public async System.Threading.Tasks.Task FieldOptionsOfARemoteDataSourceAreNone()
        {
            var client = new RemoteDataClientImpl("Jira", _f.Server.BaseUrl + "remotedata/");
            Assert.Null(await client.GetFieldOptionsAsync(new JObject { ["id"] = "priority" }));
        }
    }
}
