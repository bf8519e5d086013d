using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Elnerex.MindManager.Host;
using Elnerex.Tests.Host;
using Extensibility;
using Microsoft.Win32;
using MindManagerViewer;
using Xunit;

namespace Elnerex.Tests.P019
{
    /// <summary>
    /// The viewer add-in's jobs: through MapHost (its own process and registry) for what a user does in the map,
    /// and in this process for the IViewer calls other add-ins make on the pane.
    /// </summary>
    [Collection("P019 viewer")]
    public class ViewerJobsTests : IDisposable
    {
        private const string AddIn = "Mm8Browser.dll";
        private readonly HttpListener _server = new HttpListener();
        private readonly string _site;
        private readonly string _dir = MapHostRunner.TempDir();

        public ViewerJobsTests()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0); // a free port
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _site = "http://127.0.0.1:" + port + "/";
            _server.Prefixes.Add(_site);
            _server.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            File.WriteAllText(Path.Combine(_dir, "notes.txt"), "Notes kept in a local file.");
            File.WriteAllText(Path.Combine(_dir, "report.txt"), "Quarterly report");
            File.WriteAllText(Path.Combine(_dir, "data.csv"), "name,value");
            File.WriteAllText(Path.Combine(_dir, "map.txt"), "Viewer test\n  Web page\n    | hyperlink: " + _site + "page.html\n" +
                "  Local file\n    | hyperlink: " + Path.Combine(_dir, "notes.txt") + "\n" +
                "  Report\n    | attachment: report.txt\n    | attachment: data.csv\n  Plain topic\n");
        }

        public void Dispose() => _server.Close();

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = _server.GetContext();
                    string name = context.Request.Url.AbsolutePath.Trim('/');
                    byte[] page = Encoding.UTF8.GetBytes("<html><head><title>" + name + "</title></head><body>" + name + "</body></html>");
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
            }
            catch (Exception) { } // the listener closed
        }

        /// <summary>MapHost for a user of its own (home folder, Mono's user registry); answers what it printed and the pages the pane loaded (its visited list).</summary>
        private string RunHost(string home, out string visited, params string[] args)
        {
            var environment = new Dictionary<string, string> { { "HOME", home } };
            string output = MapHostRunner.Run(AddIn, environment, new[] { "--open", Path.Combine(_dir, "map.txt") }.Concat(args).ToArray());
            string list = Path.Combine(home, ".mono/registry/CurrentUser/software/elnerex/mindmanager/23/addins/elnerex.mm8browser.addin.23/recentfilelist");
            visited = Directory.Exists(list) ? string.Join("\n", Directory.GetFiles(list, "values.xml", SearchOption.AllDirectories).Select(File.ReadAllText)) : "";
            return output;
        }

        [Fact]
        public void SelectingATopicAndOpeningItsLinkInTheBrowserLoadsTheWebPageAndTheFileLink()
        {
            string user = Path.Combine(_dir, "user");
            RunHost(user, out string visited, "--select", "Web page", "--click", "Open in &Browser...", "--open-link", "Local file");

            Assert.Contains(_site + "page.html", visited);
            Assert.Contains(Path.Combine(_dir, "notes.txt"), visited);
        }

        [Fact]
        public void TheAttachmentCommandOpensTheSelectedTopicsAttachmentOutsideAndClickingItShowsItInThePane()
        {
            string output = RunHost(Path.Combine(_dir, "user"), out string visited,
                "--select", "Report", "--open-attachment", "Report", "--click", "Open in Ex&ternal Application : data.csv");

            Assert.Contains("attachment 'data.csv' opened outside the host", output);
            Assert.DoesNotContain("attachment 'report.txt' opened outside", output);
        }

        [Fact]
        public void TurningBrowserForLinksOffLeavesLinksToTheHostInLaterSessions()
        {
            string user = Path.Combine(_dir, "user");
            RunHost(user, out _, "--click", "Browser for Links");
            string output = RunHost(user, out string visited, "--open-link", "Web page");

            Assert.Contains("hyperlink '" + _site + "page.html' opened outside the host", output);
            Assert.Equal("", visited);
        }

        // --- IViewer, as other add-ins call it on the pane (in this process, with the host stand-in) ---

        /// <summary>Mono's Windows Forms keeps to the thread that first used it: every in-process job runs on the tests' one UI thread.</summary>
        private static readonly Lazy<Control> UiForm = new Lazy<Control>(() => Host.UiThread.Control);

        private static void OnUiThread(Action job)
        {
            Exception failure = null;
            UiForm.Value.Invoke((MethodInvoker)(() => { try { job(); } catch (Exception e) { failure = e; } }));
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        private static Connect Connect(out HostApplication application, string dir)
        {
            application = new HostApplication(new Form(), MapHostRunner.Dir) { LocalDirectory = dir };
            var connect = new Connect();
            Array custom = new object[0];
            connect.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            return connect;
        }

        private static void Disconnect(Connect connect)
        {
            Array custom = new object[0];
            connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        [Fact]
        public void ThePaneOpensAndClosesAndViewsAndEditsDocuments()
        {
            OnUiThread(() =>
            {
                Connect viewer = Connect(out _, _dir);
                bool warning = viewer.IsIEWarningEnabled();
                viewer.DisableIEWarning();
                try
                {
                    Assert.False(viewer.IsViewerPaneOpen);
                    viewer.OpenViewerPane();
                    Assert.True(viewer.IsViewerPaneOpen);

                    int loaded = 0;
                    viewer.BrowserUrlLoaded += () => loaded++;
                    viewer.ViewDocument(_site + "view.html");
                    Assert.Equal(_site + "view.html", viewer.BrowserURL);
                    viewer.EditDocument(Path.Combine(_dir, "report.txt"));
                    Assert.Equal(Path.Combine(_dir, "report.txt"), viewer.BrowserURL);
                    Assert.Equal(2, loaded);

                    viewer.CloseDocument();
                    Assert.False(viewer.IsViewerPaneOpen);
                }
                finally
                {
                    if (warning) viewer.EnableIEWarning();
                    Disconnect(viewer);
                }
            });
        }

        [Fact]
        public void HomeOpensTheHomePageFromTheSettingsPaneAndStopAndRefreshKeepIt()
        {
            OnUiThread(() =>
            {
                Connect viewer = Connect(out HostApplication application, _dir);
                string home = RegistryHelper.HomePage;
                bool warning = viewer.IsIEWarningEnabled();
                viewer.DisableIEWarning();
                try
                {
                    HostOptionPane page = application.HostOptionPanes.Items.Single(p => p.Window.Text == "Viewer Settings");
                    string shown = null;
                    // The user reads the page (what InitializeData filled in), types the home page and confirms.
                    var user = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
                    user.Tick += (s, e) =>
                    {
                        if (!page.Window.Visible) return;
                        TextBox box = page.Window.Controls.Find("txtHomePage", true).OfType<TextBox>().Single();
                        shown = box.Text;
                        box.Text = _site + "home.html";
                        page.Window.DialogResult = DialogResult.OK;
                    };
                    page.Show();
                    page.Show();
                    user.Dispose();
                    Assert.Equal(_site + "home.html", shown);

                    viewer.OpenViewerPane();
                    viewer.OpenHomeURL();
                    viewer.StopBrowsing();
                    viewer.RefreshPage();
                    Assert.Equal(_site + "home.html", viewer.BrowserURL);
                }
                finally
                {
                    RegistryHelper.HomePage = home;
                    if (warning) viewer.EnableIEWarning();
                    Disconnect(viewer);
                }
            });
        }

        [Fact]
        public void TheIEWarningIsOffForTheSessionOnOkAndForLaterSessionsOnlyWithItsCheckbox()
        {
            OnUiThread(() =>
            {
                Connect viewer = Connect(out _, _dir);
                try
                {
                    viewer.EnableIEWarning();
                    Assert.True(viewer.IsIEWarningEnabled());
                    using (var warning = new IEWarning())
                    {
                        warning.Show();
                        warning.Controls.OfType<Button>().Single().PerformClick();
                    }
                    Assert.False(viewer.IsIEWarningEnabled());
                    using (RegistryKey options = Registry.CurrentUser.OpenSubKey(AllForms.REG_OPTIONS_PATH))
                    {
                        Assert.Equal(1, options.GetValue("IEWarning"));
                    }
                    viewer.DisableIEWarning();
                    using (RegistryKey options = Registry.CurrentUser.OpenSubKey(AllForms.REG_OPTIONS_PATH))
                    {
                        Assert.Equal(0, options.GetValue("IEWarning"));
                    }
                }
                finally
                {
                    viewer.EnableIEWarning();
                    Disconnect(viewer);
                }
            });
        }

        [Fact]
        public void ATopicWithNoLinkOpensNothingAndShowsNoAttachmentCommands()
        {
            OnUiThread(() =>
            {
                Connect viewer = Connect(out HostApplication application, _dir);
                try
                {
                    HostDocument map = MapFormats.OpenOutline(application, Path.Combine(_dir, "map.txt"));
                    HostTopic plain = map.HostCentralTopic.Children.Single(t => t.Text == "Plain topic");
                    map.HostSelection.Items.Add(plain);
                    application.HostEvents.Raise(Elnerex.MindManager.Interop.MmEventFlag.mmEventFlagSelectionChanged, map);

                    viewer.SelectHyperlink(plain);

                    Assert.False(viewer.IsViewerPaneOpen);
                    Assert.Equal("", viewer.BrowserURL);
                    Assert.DoesNotContain(application.HostCommands.Items, c => c.InternalName.StartsWith("OpenAttachmentOutsideMM") && c.VisibleInDynamicMenu);
                }
                finally
                {
                    Disconnect(viewer);
                }
            });
        }

        [Theory]
        [InlineData(BrowserLinkType.HyperLink, "http://127.0.0.1/page.html", "http://127.0.0.1/page.html")]
        [InlineData(BrowserLinkType.HyperLink, "C:\\docs\\plan.pdf", "C:\\docs\\plan.pdf")]
        [InlineData(BrowserLinkType.HyperLink, "C:\\maps\\plan.mmap", null)]
        [InlineData(BrowserLinkType.Attachment, "/tmp/a/report.docx", "report.docx")]
        public void ALinkIsNamedByItsAddressAnAttachmentByItsFileAndMapsAreLeftToTheHost(BrowserLinkType type, string url, string name)
        {
            Assert.Equal(name, BrowserLinksList.GetBrowserLinkNameFromURL(type, url));
        }
    }
}
