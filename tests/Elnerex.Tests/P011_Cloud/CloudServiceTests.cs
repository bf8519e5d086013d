using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Elnerex.Cloud;
using Elnerex.CloudService;
using Xunit;

namespace Elnerex.Tests.P011
{
    /// <summary>The replacement cloud service, started in-process: alice shares with bob (accepted) and carol (pending) and belongs to bob's team.</summary>
    public sealed class CloudFixture : IDisposable
    {
        public readonly CloudServer Server = new CloudServer();
        public readonly CloudServer.User Alice, Bob;
        public readonly CloudServer.Team Team, PendingTeam;

        public CloudFixture()
        {
            Alice = Server.AddUser("alice@example.com", "alice");
            Bob = Server.AddUser("bob@example.com", "bob");
            var carol = Server.AddUser("carol@example.com", "carol");
            Server.AddShare(Alice, Bob, "accepted");
            Server.AddShare(Alice, carol, "pending");
            Server.AddShare(Bob, Alice, "accepted");
            Team = Server.AddTeam("Design", Bob);
            Team.Members[Alice.Id] = "accepted";
            PendingTeam = Server.AddTeam("Sales", carol);
            PendingTeam.Members[Alice.Id] = "pending";
            Server.Start();
        }

        /// <summary>A signed-in service holding only the refresh token, as after the sign-in page.</summary>
        public Elnerex.Cloud.CloudService SignIn(CloudServer.User user) => new Elnerex.Cloud.CloudService(Server.Address, Server.SignIn(user).refreshToken, null);

        public void Dispose() => Server.Dispose();
    }

    public class CloudServiceTests : IClassFixture<CloudFixture>
    {
        private readonly CloudFixture m_cloud;
        public CloudServiceTests(CloudFixture cloud) { m_cloud = cloud; }

        [Fact]
        public async Task SignInRenewsTheIdTokenAndReadsTheUser()
        {
            using (var service = m_cloud.SignIn(m_cloud.Alice))
            {
                bool renewed = false;
                service.IdTokenChanged += (s, e) => renewed = true;
                CloudUser me = await service.Me();
                Assert.Equal("alice", me.Name);
                Assert.Equal("alice@example.com", me.Email);
                Assert.True(renewed);
                Assert.Equal(HttpStatusCode.OK, await service.Status());
            }
        }

        [Fact]
        public async Task TextCaptureGoesToMyQueueAndCanBeReadBack()
        {
            using (var service = m_cloud.SignIn(m_cloud.Alice))
            {
                var sent = await service.CaptureManager.SendItemAsync(new CaptureItem("text", "test", "Buy milk", "two litres", null, null));
                Assert.NotNull(sent.Created);
                var read = await service.CaptureManager.GetItemAsync(sent.Id);
                Assert.Equal("Buy milk", read.Text);
                Assert.Equal("two litres", read.Note);
                Assert.Equal(m_cloud.Alice.Id, m_cloud.Server.Captures.Single(c => c.Id == sent.Id).SentTo);
            }
        }

        [Fact]
        public async Task LinkCaptureGoesToAnAcceptedCollaborator()
        {
            using (var service = m_cloud.SignIn(m_cloud.Alice))
            {
                var bob = (await service.CaptureManager.GetCollaborateUsersAsync(CollaborateUserType.Recipients)).Single(u => u.Accepted);
                var sent = await service.CaptureManager.SendItemAsync(new CaptureItem("link", "test", "Docs", null, "http://example.com/docs", null), bob);
                Assert.Equal("http://example.com/docs", sent.Link);
                Assert.Equal(m_cloud.Bob.Id, m_cloud.Server.Captures.Single(c => c.Id == sent.Id).SentTo);
            }
        }

        [Fact]
        public async Task FileCaptureGoesToATeamWithItsAttachment()
        {
            string path = Path.Combine(Path.GetTempPath(), "plan é.txt");
            File.WriteAllText(path, "the plan");
            using (var service = m_cloud.SignIn(m_cloud.Alice))
            using (var stream = File.OpenRead(path))
            {
                var team = (await service.CaptureManager.GetTeamsAsync(true)).Single();
                var sent = await service.CaptureManager.SendItemAsync(new CaptureItem("attachment", "test", "Plan", null, null, null), team, stream);
                var stored = m_cloud.Server.Captures.Single(c => c.Id == sent.Id);
                Assert.Equal(m_cloud.Team.Id, stored.SentTo);
                Assert.Equal("plan é.txt", stored.Attachment);
                Assert.Equal("the plan", System.Text.Encoding.UTF8.GetString(stored.Data));
            }
        }

        [Fact]
        public async Task FileCaptureWithAnExpiredIdTokenKeepsItsAttachment()
        {
            string path = Path.Combine(Path.GetTempPath(), "expired plan.txt");
            File.WriteAllText(path, "the plan");
            using (var service = new Elnerex.Cloud.CloudService(m_cloud.Server.Address, m_cloud.Server.SignIn(m_cloud.Alice).refreshToken, "expired"))
            using (var stream = File.OpenRead(path))
            {
                var sent = await service.CaptureManager.SendItemAsync(new CaptureItem("attachment", "test", "Plan", null, null, null), stream);
                Assert.Equal("the plan", System.Text.Encoding.UTF8.GetString(m_cloud.Server.Captures.Single(c => c.Id == sent.Id).Data));
            }
        }

        [Fact]
        public async Task LogoutClearsTheTokensAndEndsTheSession()
        {
            var service = m_cloud.SignIn(m_cloud.Alice);
            await service.Me();
            await service.Logout();
            Assert.Equal(string.Empty, service.IdToken);
            var ex = await Assert.ThrowsAsync<HttpRequestExtendedException>(() => service.Me());
            Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        }

        [Fact]
        public async Task SubscriptionCheckIsRefused()
        {
            using (var service = m_cloud.SignIn(m_cloud.Alice))
                Assert.False(await service.GetIsLicenseValidAsync());
        }

        [Fact]
        public async Task CollaboratorsAndTeamsFollowTheRequestedKinds()
        {
            using (var service = m_cloud.SignIn(m_cloud.Alice))
            {
                var cm = service.CaptureManager;
                Assert.Empty(await cm.GetCollaborateUsersAsync(CollaborateUserType.None));
                Assert.Equal(new[] { "bob" }, (await cm.GetCollaborateUsersAsync(CollaborateUserType.Senders)).Select(u => u.Name));
                Assert.Equal(new[] { "bob", "bob", "carol" }, (await cm.GetCollaborateUsersAsync(CollaborateUserType.SendersAndRecipients)).Select(u => u.Name));
                Assert.Equal(new[] { "Design" }, (await cm.GetTeamsAsync(true)).Select(t => t.Name));
                var all = (await cm.GetTeamsAsync(false)).ToList();
                Assert.Equal(new[] { "Design", "Sales" }, all.Select(t => t.Name));
                Assert.False(all[1].Accepted);
            }
        }

        [Fact]
        public async Task RefusedCapturesRaiseTheStatusTheServerGave()
        {
            using (var service = m_cloud.SignIn(m_cloud.Alice))
            {
                await service.Me(); // signed in first, as the capture tool does
                var big = new MemoryStream(new byte[10 * 1024 * 1024 + 1]);
                var tooLarge = await Assert.ThrowsAsync<HttpRequestExtendedException>(() => service.CaptureManager.SendItemAsync(new CaptureItem("attachment", "test", "Big", null, null, "big.bin"), big));
                Assert.Equal(HttpStatusCode.RequestEntityTooLarge, tooLarge.StatusCode);
                var missing = await Assert.ThrowsAsync<HttpRequestExtendedException>(() => service.CaptureManager.GetItemAsync("c-none"));
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
                Assert.Contains("not found", missing.ServerResponse);
            }
        }
    }
}
