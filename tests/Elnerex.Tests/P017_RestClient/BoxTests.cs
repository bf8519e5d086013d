using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.IO.Utilities;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient.RemoteFiles;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class BoxTests : IRemoteRequestHost
    {
        private readonly RestClientFixture _f;
        private readonly BoxPlace _box;

        public BoxTests(RestClientFixture fixture)
        {
            _f = fixture;
            Environment.SetEnvironmentVariable("BOX_API_HOST_URI", _f.Server.BaseUrl + "box/");
            // Tokens as a stored session hands them back (encoded, as the place's own properties give them).
            _box = new BoxPlace(Encode(RestServicesServer.BoxAccessToken), Encode(RestServicesServer.BoxRefreshToken));
        }

        public IWin32Window HostWindow => null;
        public CancellationToken GetCancellationToken() => CancellationToken.None;

        private static string Encode(string token) => MmRegistryUtilities.EncodeSecureMmRegistryValue(token, RemoteConstants.Entropy);

        private static string TempFile(string text)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public async Task BoxFolderIsListed()
        {
            var items = await _box.GetFolderItemsAsync("0", RemoteItem.EmjFields.None, this);
            var maps = Assert.IsType<RemoteFolder>(items.Single(i => i.Name == "Maps"));
            Assert.Equal("mj-box://1001", maps.Id);
            var plan = Assert.IsType<RemoteFile>((await _box.GetFolderItemsAsync(maps.Id, RemoteItem.EmjFields.None, this)).Single(i => i.Name == "Plan.mmap"));
            Assert.Equal(new[] { "0", "1001" }, plan.PathCollection.Select(p => p.Id));
            Assert.Equal("Box User", _box.CurrentUser.Name);
        }

        [Fact]
        public async Task BoxFileIsUploadedAndReplaced()
        {
            var name = "Upload " + Guid.NewGuid().ToString("N") + ".mmap";
            var file = await _box.CreateFileAsync(TempFile("first"), "mj-box://1001", name, this);
            Assert.Equal(name, file.Name);
            var updated = await _box.UploadFileAsync(TempFile("second!"), file.Id, this);
            Assert.Equal(7UL, updated.Size);
            Assert.Equal("second!", Encoding.UTF8.GetString(_f.Server.BoxContent(file.RawItemId)));
        }

        [Fact]
        public async Task BoxFileIsDownloaded()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.True(await _box.DownloadFileAsync(path, "mj-box://2001", this));
            Assert.Equal("plan", File.ReadAllText(path));
        }

        [Fact]
        public async Task BoxFileIsLockedAndUnlocked()
        {
            Assert.True(await _box.LockFileAsync("mj-box://2001", this));
            var locked = await _box.GetFileInfoAsync("mj-box://2001", RemoteItem.EmjFields.None, this);
            Assert.True(locked.Lock.IsLocked && locked.Lock.IsLockedByCurrentUser);
            Assert.True(await _box.UnlockFileAsync("mj-box://2001", this));
            Assert.False((await _box.GetFileInfoAsync("mj-box://2001", RemoteItem.EmjFields.None, this)).Lock.IsLocked);
        }

        [Fact]
        public async Task ARejectedAccessTokenIsRenewedAndAMissingItemOrATakenNameIsReported()
        {
            var place = new BoxPlace(Encode("expired"), Encode(RestServicesServer.BoxRefreshToken));
            string renewed = null;
            place.SessionChanged += (s, e) => renewed = place.AccessToken;
            Assert.True(await place.InitAsync(this));
            Assert.NotNull(renewed);
            var e1 = await Assert.ThrowsAnyAsync<Exception>(() => place.GetFileInfoAsync("mj-box://999", RemoteItem.EmjFields.None, this));
            Assert.Equal("not_found", e1.Message);
            Assert.Equal(new BoxErrorInfo("not_found").Description, place.GetErrorInfo(e1).Description);
            await Assert.ThrowsAsync<RemoteNameConflictException>(() => place.CreateFolderAsync("Maps", "0", this));
        }
    }
}
