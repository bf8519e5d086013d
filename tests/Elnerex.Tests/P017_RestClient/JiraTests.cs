using System.Linq;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient.RemoteData;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class JiraTests
    {
        private readonly RestClientFixture _f;
        private readonly JiraRemoteDataClient _jira;

        public JiraTests(RestClientFixture fixture)
        {
            _f = fixture;
            // The refresh token an earlier sign-in left in the registry (sign-in itself is a web page).
            MmRegistryUtilities.WriteSecureMmRegistrySetting("RemoteDataSourceJira", "REGISTRY_ENCRYPTION_KEY_PLACEHOLDER", RestServicesServer.JiraRefreshToken);
            _jira = new JiraRemoteDataClient("Jira", _f.Server.BaseUrl + "jira", _f.Server.BaseUrl + "jira/oauth/token");
        }

        private static JObject FilterQuery(string resultStyle) => new JObject
        {
            ["id"] = "10000",
            ["data"] = new JObject { ["filterId"] = "10000", ["resultStyle"] = resultStyle }
        };

        [Fact]
        public async Task JiraQueryOfASavedFilterGivesItsIssuesAsTopics()
        {
            var result = (JObject)await _jira.RefreshQueryAsync(FilterQuery("subtopics"));
            Assert.Equal(new[] { "Write the plan", "Review the plan" }, result["items"].Select(i => (string)i["text"]));
            var first = result["items"][0];
            Assert.Equal("Ann", (string)first["resources"][0]["name"]);
            Assert.Equal(_f.Server.BaseUrl + "jira/browse/PRJ-1", (string)first["link"]);
            Assert.Equal("First note", (string)first["comments"][0]["text"]);
        }

        [Fact]
        public async Task JiraItemIsRefreshed()
        {
            var item = (JObject)await _jira.RefreshItemAsync("10002", FilterQuery("subtopics"));
            Assert.Equal("Review the plan", (string)item["text"]);
            Assert.Equal(3, (int)item["priority"]);
        }

        [Fact]
        public async Task JiraItemIsEditedThroughItsTopic()
        {
            var topic = (JObject)await _jira.RefreshItemAsync("10003", new JObject());
            topic["text"] = "Ship it today";
            topic["priority"] = 2;
            topic["resources"] = new JArray(new JObject { ["name"] = "Bob", ["id"] = "acc-bob" });
            Assert.True((bool)await _jira.EditItemAsync(topic));
            var edited = (JObject)await _jira.RefreshItemAsync("OPS-1", new JObject());
            Assert.Equal("Ship it today", (string)edited["text"]);
            Assert.Equal(2, (int)edited["priority"]);
            Assert.Equal("Bob", (string)edited["resources"][0]["name"]);
        }

        [Fact]
        public void AChangedDueDateOfATopicIsWrittenToTheIssue()
        {
            var original = new JiraIssue(new JObject { ["id"] = "10003", ["fields"] = new JObject { ["duedate"] = "2024-01-01" } });
            var topic = new JObject { ["id"] = "10003", ["dueDate"] = new JObject { ["id"] = "duedate", ["type"] = "date", ["value"] = new System.DateTime(2024, 5, 1) } };
            var issue = JiraMapping.TranslateTopic(topic, original);
            Assert.Equal(new System.DateTime(2024, 5, 1), issue.Fields["duedate"].GetValueAs<System.DateTime?>());
        }

        [Fact]
        public async Task ACountsQueryCarriesTheTotalAndAMissingIssueIsNoItem()
        {
            var query = FilterQuery("counts");
            var result = (JObject)await _jira.RefreshQueryAsync(query);
            Assert.Empty(result["items"]);
            Assert.Equal(2, (int)result["properties"][0]["value"]);
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => _jira.EditItemAsync(new JObject { ["id"] = "99999", ["text"] = "x" }));
        }
    }
}
