using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.Stubs.HtmlViewerTemplateService;
using Elnerex.Stubs.MailServer;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P012
{
    public class HtmlViewerJobsTests
    {
        private const string AddIn = "Elnerex.MmHtmlViewer.dll";
        private const string Dialogs = "HTML5 Interactive Map";
        private const string Map = "Launch plan\n  Design\n    Sketches\n      Paper\n    Review\n  Build\n    Backend\n";
        private static readonly string LocalTemplate = Path.Combine(MapHostRunner.Dir, "MmHtmlViewerTemplate.html");

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The template service on a free port, serving the template at the version.</summary>
        private static TemplateServer StartService(string template, string version)
        {
            var server = new TemplateServer(FreePort(), template, new Version(version));
            server.Start();
            return server;
        }

        /// <summary>
        /// Runs MapHost (its own HOME: the user's registry and local folder) while xdotool works each visible
        /// window with the title as a user: the xdotool actions ("{0}" the window) after a short look.
        /// </summary>
        private static string Run(string dir, string title, string actions, params string[] args)
        {
            File.WriteAllText(Path.Combine(dir, "plan.txt"), Map);
            var done = new CancellationTokenSource();
            Task driver = Task.Run(() =>
            {
                while (!done.IsCancellationRequested)
                {
                    foreach (string window in Xdotool("search --maxdepth 1 --onlyvisible --name \"" + title + "\"").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Thread.Sleep(1000);
                        Xdotool("windowfocus --sync " + window + " " + string.Format(actions, window));
                    }
                    Thread.Sleep(300);
                }
            });
            string output = MapHostRunner.Run(AddIn, new Dictionary<string, string> { { "HOME", Path.Combine(dir, "home") } }, args);
            done.Cancel();
            driver.Wait(20000);
            return output.Replace("\r", "");
        }

        private static string Xdotool(string arguments)
        {
            var start = new ProcessStartInfo("timeout", "20 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        private static string Export(string dir, string cloudUrl, string command, string html)
        {
            return Run(dir, Dialogs, "key Return", "--open", Path.Combine(dir, "plan.txt"), "--cloud-url", cloudUrl, "--click", command, "--answer-file", html);
        }

        /// <summary>The map file the page carries (base64 in the template's mmap script).</summary>
        private static string EmbeddedMap(string html)
        {
            string base64 = Regex.Match(html, "<script id=\"mmap\" type=\"text/plain\">([^<]*)</script>").Groups[1].Value;
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64)).TrimStart('\uFEFF').Replace("\r", "");
        }

        private static string LocalFolder(string dir) => Path.Combine(dir, "home", ".local", "share", "MindManager", "23");

        [Fact]
        public void ExportWritesThePageWithTheMapBehindTheLicenceCheck()
        {
            string dir = MapHostRunner.TempDir();
            TemplateServer service = StartService(LocalTemplate, "23.0.0");
            string html = Path.Combine(dir, "plan.html");
            string output = Export(dir, service.Address.ToString(), "HTML5 Interactive Map...", html);
            service.Stop();

            Assert.Contains("command 'HTML5 Interactive Map...' is disabled by the add-in's check", output);
            Assert.Contains("save as 'HTML5 Interactive Map': succeeded", output);
            string page = File.ReadAllText(html);
            Assert.Contains("<title>plan.mmap</title>", page);
            Assert.StartsWith(Map, EmbeddedMap(page));
            Assert.Equal(0, service.Downloads);
        }

        [Fact]
        public void ShareWritesThePageWhereTheUserSavesIt()
        {
            string dir = MapHostRunner.TempDir();
            TemplateServer service = StartService(LocalTemplate, "23.0.0");
            string html = Path.Combine(dir, "shared.html");
            string output = Export(dir, service.Address.ToString(), "Share as HTML5 Interactive Map", html);
            service.Stop();

            Assert.Contains("host dialog 'Export as HTML5 Interactive Map' (mmFileDialogSaveAs), filters [*.html]", output);
            Assert.StartsWith(Map, EmbeddedMap(File.ReadAllText(html)));
        }

        [Fact]
        public void MailSendsThePageAsAttachmentThroughTheMailDialog()
        {
            string dir = MapHostRunner.TempDir();
            TemplateServer service = StartService(LocalTemplate, "23.0.0");
            var mail = new SmtpServer(8725, Path.Combine(dir, "mail"));
            mail.Start();
            try
            {
                Run(dir, "plan.html", "key a l i c e at e x a m p l e period c o m Return", "--open", Path.Combine(dir, "plan.txt"),
                    "--cloud-url", service.Address.ToString(), "--click", "Mail as HTML5 Interactive Map");
            }
            finally
            {
                mail.Stop();
                service.Stop();
            }

            string message = File.ReadAllText(Directory.GetFiles(mail.MailFolder, "*.eml").Single());
            Assert.Contains("X-Receiver: alice@example.com", message);
            Assert.Contains("Subject: plan.html", message);
            Assert.Contains("The attached map opens in any web browser.", message);
            Assert.Contains("content-disposition: attachment; filename=plan.html", message);
        }

        [Fact]
        public void MailWithNoRecipientShowsTheServersRefusalAndTheDialogStaysOpen()
        {
            string dir = MapHostRunner.TempDir();
            TemplateServer service = StartService(LocalTemplate, "23.0.0");
            var mail = new SmtpServer(8725, Path.Combine(dir, "mail"));
            mail.Start();
            string output;
            try
            {
                // Send with To, Cc and Bcc empty; the dialog is still there to be cancelled.
                output = Run(dir, "plan.html", "key Return sleep 3 mousemove --window {0} 429 323 click 1", "--open", Path.Combine(dir, "plan.txt"),
                    "--cloud-url", service.Address.ToString(), "--click", "Mail as HTML5 Interactive Map");
            }
            finally
            {
                mail.Stop();
                service.Stop();
            }

            Assert.Contains("message box 'HTML5 Interactive Map': 503", output);
            Assert.Empty(Directory.GetFiles(mail.MailFolder, "*.eml"));
        }

        [Fact]
        public void OptionsChosenInThePaneAreSavedAndGoIntoTheNextExport()
        {
            string dir = MapHostRunner.TempDir();
            // Use custom options, clear "Show subtopic count", tick "Clicking topic opens link", OK.
            Run(dir, "HTML5 Export", "mousemove --window {0} 36 81 click 1 sleep 0.3 mousemove --window {0} 57 207 click 1 sleep 0.3 " +
                                     "mousemove --window {0} 57 255 click 1 sleep 0.3 key Return", "--options", "HTML5 Export");

            TemplateServer service = StartService(LocalTemplate, "23.0.0");
            string html = Path.Combine(dir, "plan.html");
            Export(dir, service.Address.ToString(), "HTML5 Interactive Map...", html);
            service.Stop();

            Assert.Contains("<script id=\"mmap-config\" type=\"application/json\">{\"contentInspector\":true,\"filterFade\":true," +
                            "\"subtopicCount\":false,\"topicLink\":true,\"autoFitContent\":true,\"disableFeedback\":true}</script>", File.ReadAllText(html));
        }

        [Fact]
        public void UpdateCheckDownloadsANewerTemplateAndFallsBackToTheLocalOneWhenTheServiceIsDown()
        {
            string dir = MapHostRunner.TempDir();
            string newer = Path.Combine(dir, "newer.html");
            File.WriteAllText(newer, File.ReadAllText(LocalTemplate).Replace("<body>", "<body><p>viewer 23.1</p>"));
            TemplateServer service = StartService(newer, "23.1.0");
            string html = Path.Combine(dir, "plan.html");
            Export(dir, service.Address.ToString(), "HTML5 Interactive Map...", html);
            service.Stop();

            Assert.Equal(1, service.Downloads);
            Assert.Equal("23.1.0", File.ReadAllText(Path.Combine(LocalFolder(dir), "MmHtmlViewerTemplateVersion.txt")));
            Assert.Contains("<p>viewer 23.1</p>", File.ReadAllText(html));

            // Service down: the update-failed dialog offers Use Local (its default button), the export goes on.
            string other = MapHostRunner.TempDir();
            string output = Export(other, service.Address.ToString(), "HTML5 Interactive Map...", html);
            Assert.Contains("save as 'HTML5 Interactive Map': succeeded", output);
            Assert.DoesNotContain("viewer 23.1", File.ReadAllText(html));
            Assert.False(File.Exists(Path.Combine(LocalFolder(other), "MmHtmlViewerTemplate.html")));
        }
    }
}
