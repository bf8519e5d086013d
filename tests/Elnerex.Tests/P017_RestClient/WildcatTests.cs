using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient.Wildcat;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class WildcatTests
    {
        private readonly RestClientFixture _f;
        private readonly WildcatRestClient _client = WildcatRestClient.GetRestClient();

        public WildcatTests(RestClientFixture fixture)
        {
            _f = fixture;
            _f.SignIn();
        }

        private static string TempFile(string text)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SignInWithWrongPasswordIsRefusedAndSignOutEndsTheSession()
        {
            var wrong = new RestClientFixture.Outcome();
            _f.OnUi(() => _client.Connect(_f.Server.BaseUrl, RestServicesServer.UserId, "wrong", wrong));
            Assert.True(wrong.Done.Task.Wait(30000));
            Assert.False(wrong.Done.Task.Result);
            Assert.Equal(HttpStatusCode.Unauthorized, wrong.Error.HttpStatusCode);
            Assert.Equal(1001, wrong.Error.RestErrorCode);

            var signIn = new RestClientFixture.Outcome();
            _f.OnUi(() => _client.Connect(_f.Server.BaseUrl, RestServicesServer.UserId, RestServicesServer.Password, signIn));
            var session = signIn.Get<WildcatConnectResponseData>();
            Assert.Equal("Test User", session.User.DisplayName);
            Assert.Equal("owner", session.Accounts.Single().Value);

            var signOut = new RestClientFixture.Outcome();
            _f.OnUi(() => _client.Disconnect(signOut));
            Assert.True(signOut.Done.Task.Wait(30000) && signOut.Done.Task.Result);
            var afterSignOut = _f.Send(_client, cb => new WildcatGetUserRequest("u1", cb));
            Assert.Equal(HttpStatusCode.Unauthorized, afterSignOut.Error.HttpStatusCode);
        }

        [Fact]
        public void ItemsAreCreatedUploadedListedRenamedMovedCopiedDownloadedAndDeleted()
        {
            var folder = _f.Send(_client, cb => new WildcatCreateFolderRequest(RestServicesServer.RootFolderId, "Plans", cb)).Get<WildcatFolder>();
            var file = _f.Send(_client, cb => new WildcatUploadFileRequest(RestServicesServer.RootFolderId, TempFile("hello"), "a.mmap", cb)).Get<WildcatFile>();
            Assert.Equal(5, file.Size);

            var files = _f.Send(_client, cb => new WildcatGetFileListRequest(null, false, cb)).Get<List<WildcatFile>>();
            Assert.Contains(files, f => f.Id == file.Id && f.Name == "a.mmap");
            Assert.Contains(_f.Send(_client, cb => new WildcatGetFolderListRequest(null, false, cb)).Get<List<WildcatFolder>>(), f => f.Name == "Plans");

            Assert.Equal("b.mmap", _f.Send(_client, cb => new WildcatRenameFileRequest(file.Id, "b.mmap", cb)).Get<WildcatFile>().Name);
            var moved = _f.Send(_client, cb => new WildcatMoveFileRequest(file.Id, null, folder.Id, cb)).Get<WildcatFile>();
            Assert.Equal(folder.Id, moved.ParentId);
            var copy = _f.Send(_client, cb => new WildcatCopyFileRequest(file.Id, "c.mmap", RestServicesServer.RootFolderId, cb)).Get<WildcatFile>();
            Assert.Equal(1, _f.Send(_client, cb => new WildcatGetFolderRequest(folder.Id, false, cb)).Get<WildcatFolder>().FileCount);

            var updated = _f.Send(_client, cb => new WildcatUpdateContentRequest(copy.Id, TempFile("changed"), copy.SyncVersion, cb)).Get<WildcatFile>();
            Assert.Equal(copy.SyncVersion + 1, updated.SyncVersion);
            var target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.True(_f.Send(_client, cb => new WildcatDownloadFileRequest(copy.Id, target, cb)).Done.Task.Result);
            Assert.Equal("changed", File.ReadAllText(target));

            Assert.True(_f.Send(_client, cb => new WildcatDeleteFileRequest(copy.Id, cb)).Done.Task.Result);
            var missing = _f.Send(_client, cb => new WildcatGetFileRequest(copy.Id, cb));
            Assert.Equal(HttpStatusCode.NotFound, missing.Error.HttpStatusCode);
        }

        [Fact]
        public void TagsAreSetRemovedAndCleared()
        {
            var file = _f.Send(_client, cb => new WildcatUploadFileRequest(RestServicesServer.RootFolderId, TempFile("t"), "tags.mmap", cb)).Get<WildcatFile>();
            _f.Send(_client, cb => new WildcatSetTagsRequest(file.Id, new List<string> { "red", "blue" }, cb));
            _f.Send(_client, cb => new WildcatRemoveTagsRequest(file.Id, new List<string> { "red" }, cb));
            Assert.Equal(new[] { "blue" }, _f.Send(_client, cb => new WildcatGetTagsRequest(file.Id, cb)).Get<List<string>>());
            _f.Send(_client, cb => new WildcatRemoveAllTagsRequest(file.Id, cb));
            Assert.Empty(_f.Send(_client, cb => new WildcatGetTagsRequest(file.Id, cb)).Get<List<string>>());
        }

        [Fact]
        public void VersionsAreAddedReadDescribedPromotedAndDeleted()
        {
            var file = _f.Send(_client, cb => new WildcatUploadFileRequest(RestServicesServer.RootFolderId, TempFile("first"), "v.mmap", cb)).Get<WildcatFile>();
            var version = _f.Send(_client, cb => new WildcatCreateFileVersionRequest(file.Id, "say \"hi\"", cb)).Get<WildcatFileVersion>();
            Assert.Equal("say \\\"hi\\\"", version.VersionDescription);
            _f.Send(_client, cb => new WildcatUpdateContentRequest(file.Id, TempFile("second"), file.SyncVersion, cb)).Get<WildcatFile>();

            Assert.Equal("1", _f.Send(_client, cb => new WildcatGetFileVersionRequest(file.Id, version.VersionId, cb)).Get<WildcatFileVersion>().VersionNumber);
            Assert.Equal("new", _f.Send(_client, cb => new WildcatChangeVersionDescriptionRequest(file.Id, version.VersionId, "new", cb)).Get<WildcatFileVersion>().VersionDescription);
            var versionCopy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            _f.Send(_client, cb => new WildcatDownloadFileVersionRequest(version.VersionId, versionCopy, cb));
            Assert.Equal("first", File.ReadAllText(versionCopy));

            _f.Send(_client, cb => new WildcatPromoteFileVersionRequest(file.Id, version.VersionId, null, true, null, cb)).Get<WildcatFile>();
            Assert.Equal("first", System.Text.Encoding.UTF8.GetString(_f.Server.GetContent(file.Id)));
            Assert.True(_f.Send(_client, cb => new WildcatDeleteFileVersionRequest(version.VersionId, cb)).Done.Task.Result);
            Assert.Equal(HttpStatusCode.NotFound, _f.Send(_client, cb => new WildcatGetFileVersionRequest(file.Id, version.VersionId, cb)).Error.HttpStatusCode);
        }
    }
}
