using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.CaptureTool.Pages;
using Elnerex.CloudService;
using Elnerex.Tests.P011;
using Xunit;
using ToolCaptureManager = Elnerex.CaptureTool.CaptureManager;

namespace Elnerex.Tests.P010
{
    /// <summary>The capture tool's CaptureManager and CapturePage against the replacement cloud service (started in-process).</summary>
    public class CaptureToolTests : IClassFixture<CloudFixture>
    {
        private readonly CloudFixture m_cloud;
        public CaptureToolTests(CloudFixture cloud) { m_cloud = cloud; }

        private async Task<ToolCaptureManager> SignedIn()
        {
            var manager = new ToolCaptureManager(m_cloud.Server.Address);
            Assert.True(await manager.ChangeSession(m_cloud.Server.SignIn(m_cloud.Alice).refreshToken));
            return manager;
        }

        private static T Field<T>(CapturePage page, string name) => (T)typeof(CapturePage).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);

        /// <summary>Fills the page as a user does: picks the capture type and types into its boxes.</summary>
        private static CapturePage Page(ToolCaptureManager manager, CaptureType type, string text, string link = null, string file = null)
        {
            var page = new CapturePage { CaptureManager = manager };
            Field<ComboBox>(page, "m_captureTypeComboBox").SelectedIndex = (int)type;
            Field<TextBox>(page, "m_topicTextBox").Text = text;
            if (link != null) Field<TextBox>(page, "m_topicLinkTextBox").Text = link;
            if (file != null) typeof(CapturePage).GetProperty("TopicAttachmentPath").SetValue(page, file);
            return page;
        }

        /// <summary>The tests' one UI thread with its message loop, as the program runs its pages.</summary>
        private static readonly Lazy<SynchronizationContext> s_ui = new Lazy<SynchronizationContext>(() => Host.UiThread.Context);

        private static void Ui(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            s_ui.Value.Post(_ => body().ContinueWith(t => { if (t.Exception != null) done.SetException(t.Exception.InnerException); else done.SetResult(true); }, TaskScheduler.Default), null);
            Assert.True(done.Task.Wait(60000), "the UI thread did not finish");
        }

        private CloudServer.Capture Last() => m_cloud.Server.Captures.Last();

        [Fact]
        public void SignInOpensASessionForTheUser() => Ui(async () =>
        {
            using (var manager = await SignedIn())
            {
                Assert.True(manager.IsConnected);
                Assert.Equal("alice", manager.CurrentUser.Name);
                Assert.False(string.IsNullOrEmpty(manager.IdToken));
            }
        });

        [Fact]
        public void TextCaptureIsSentToMyQueue() => Ui(async () =>
        {
            using (var manager = await SignedIn())
            {
                Assert.True(await manager.SendAsync(Page(manager, CaptureType.Text, "Buy milk")));
                Assert.Equal(("text", "Buy milk", m_cloud.Alice.Id), (Last().Type, Last().Text, Last().SentTo));
            }
        });

        [Fact]
        public void LinkTypedWithoutSchemeIsPrefixedAndSent() => Ui(async () =>
        {
            using (var manager = await SignedIn())
            {
                var page = Page(manager, CaptureType.Link, "Docs", "example.com/docs");
                Assert.Equal("http://example.com/docs", page.TopicLink);
                Assert.True(await manager.SendAsync(page));
                Assert.Equal(("link", "http://example.com/docs"), (Last().Type, Last().Link));
            }
        });

        [Fact]
        public void FileCaptureIsUploadedAndAnImageIsSentAsImage() => Ui(async () =>
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p010-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "plan.txt"), "the plan");
            File.WriteAllBytes(Path.Combine(dir, "photo.PNG"), new byte[] { 1, 2, 3 });
            using (var manager = await SignedIn())
            {
                Assert.True(await manager.SendAsync(Page(manager, CaptureType.Attachment, "Plan", file: Path.Combine(dir, "plan.txt"))));
                Assert.Equal(("attachment", "plan.txt", "the plan"), (Last().Type, Last().Attachment, System.Text.Encoding.UTF8.GetString(Last().Data)));
                Assert.True(await manager.SendAsync(Page(manager, CaptureType.Attachment, "Photo", file: Path.Combine(dir, "photo.PNG"))));
                Assert.Equal(("image", "photo.PNG"), (Last().Type, Last().Attachment));
            }
        });

        [Fact]
        public void AnImageIsSentAsImageUnderATurkishCulture() => Ui(async () =>
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p010-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllBytes(Path.Combine(dir, "photo.GIF"), new byte[] { 1, 2, 3 });
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
                using (var manager = await SignedIn())
                {
                    Assert.True(await manager.SendAsync(Page(manager, CaptureType.Attachment, "Photo", file: Path.Combine(dir, "photo.GIF"))));
                    Assert.Equal(("image", "photo.GIF"), (Last().Type, Last().Attachment));
                }
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        });

        [Fact]
        public void RefusedSubscriptionLeavesOnlyMyQueueAsRecipient() => Ui(async () =>
        {
            using (var manager = await SignedIn())
            {
                Assert.False(await manager.GetIsLicenseValidAsync());
                Assert.Equal(new[] { "bob", "carol" }, (await manager.GetRecipientsAsync()).Select(u => u.Name));
                var page = Page(manager, CaptureType.Text, "x");
                await (Task)typeof(CapturePage).GetMethod("ReadRecipients", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                Assert.Equal(new object[] { "My Queue" }, Field<ComboBox>(page, "m_recipientsComboBox").Items.Cast<object>().Select(o => o.ToString()));
                Assert.Null(page.SelectedRecipient);
            }
        });

        [Fact]
        public void EmptyTextKeepsSendDisabledAndTheServerRefusesIt() => Ui(async () =>
        {
            using (var manager = await SignedIn())
            {
                var page = Page(manager, CaptureType.Text, "");
                Assert.False(Field<Button>(page, "m_sendButton").Enabled);
                Field<TextBox>(page, "m_topicTextBox").Text = "now filled";
                Assert.True(Field<Button>(page, "m_sendButton").Enabled);
                Field<TextBox>(page, "m_topicTextBox").Text = "";
                await Assert.ThrowsAsync<Elnerex.Cloud.HttpRequestExtendedException>(() => manager.SendAsync(page));
            }
        });

        [Fact]
        public void SignOutEndsTheSessionAndABadTokenOpensNone() => Ui(async () =>
        {
            var manager = await SignedIn();
            int changes = 0;
            manager.SessionChanged += (s, e) => changes++;
            await manager.Logout();
            Assert.False(manager.IsConnected);
            Assert.Equal(1, changes);
            Assert.False(await manager.ChangeSession("not-a-token"));
            Assert.False(manager.IsConnected);
        });

        private static string Xdotool(string arguments)
        {
            var start = new System.Diagnostics.ProcessStartInfo("timeout", "30 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void TheMenuButtonOpensTheMenuAndSignOutReturnsToTheSignInPage()
        {
            // The running program, signed in with a token on its command line, its cloud URL in its own registry.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p010-" + Guid.NewGuid().ToString("N"))).FullName;
            string settings = Directory.CreateDirectory(Path.Combine(dir, "registry", "LocalMachine", "software", "elnerex", "mindmanager", "0", "settings")).FullName;
            File.WriteAllText(Path.Combine(settings, "values.xml"), "<values><value name=\"ElnerexCloudUrl\" type=\"string\">" + m_cloud.Server.Address + "</value></values>");
            var start = new System.Diagnostics.ProcessStartInfo("mono", "Elnerex.CaptureTool.exe /UserToken:" + m_cloud.Server.SignIn(m_cloud.Alice).refreshToken)
            { UseShellExecute = false, WorkingDirectory = Host.MapHostRunner.Dir };
            start.EnvironmentVariables["HOME"] = dir;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "registry");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var tool = System.Diagnostics.Process.Start(start))
            {
                try
                {
                    Assert.NotEmpty(Xdotool("search --sync --onlyvisible --name \"^alice$\""));
                    string window = Xdotool("search --onlyvisible --name \"MindManager Snap\"").Split('\n')[0];
                    // The "..." button beside the user's name, then Sign Out, the menu's first item below it.
                    Xdotool("mousemove --window " + window + " 65 736 click 1 sleep 1.5 mousemove --window " + window + " 119 764 click 1");
                    Assert.NotEmpty(Xdotool("search --sync --onlyvisible --name \"^Please Sign In$\""));
                }
                finally
                {
                    tool.Kill();
                }
            }
        }
    }
}
