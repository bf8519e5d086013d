using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.RestServices;
using Elnerex.Wildcat.RestClient;
using Elnerex.Wildcat.RestClient.RemoteSocket;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class SocketDownloadTests
    {
        private readonly RestClientFixture _f;

        public SocketDownloadTests(RestClientFixture fixture)
        {
            _f = fixture;
        }

        /// <summary>
        /// Starts the Socket.IO stand-in (stubs/SocketIoServer, node) on a free port.
        /// </summary>
        private static Process StartSocketServer(out int port)
        {
            port = new RestServicesServer().Port;
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "SocketIoServer")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            dir = Path.Combine(dir, "stubs", "SocketIoServer");
            var node = Process.Start(new ProcessStartInfo("node", "server.js " + port)
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true
            });
            Assert.StartsWith("listening", node.StandardOutput.ReadLine());
            return node;
        }

        [Fact]
        public async Task SocketConnectsEmitsWithAcknowledgementReceivesEventsAndDisconnects()
        {
            int port;
            var node = StartSocketServer(out port);
            try
            {
                using (var socket = new RemoteSocketClient("http://127.0.0.1:" + port))
                {
                    var received = new TaskCompletionSource<Response>();
                    socket.OnReceivedEvent += (s, e) =>
                    {
                        var response = ((ResponseEventArgs)e).Response;
                        if (response.EventName == "message") received.TrySetResult(response);
                    };
                    await socket.ConnectAsync();
                    Assert.True(socket.Connected);

                    var ack = await socket.EmitAsync("echo", "{\"a\":1}", true, CancellationToken.None);
                    Assert.Equal("{\"a\":1}", Encoding.UTF8.GetString(ack.Value.ToArray()));

                    await socket.EmitAsync("broadcast", "\"hi\"", false, CancellationToken.None);
                    Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
                    Assert.Equal("\"hi\"", Encoding.UTF8.GetString(received.Task.Result.Value.ToArray()));

                    await socket.DisconnectAsync();
                    Assert.False(socket.Connected);
                }
            }
            finally
            {
                node.Kill();
            }
        }

        [Fact]
        public void ConnectingToNoSocketServerFails()
        {
            using (var socket = new RemoteSocketClient("http://127.0.0.1:" + new RestServicesServer().Port))
            {
                socket.ConnectionTimeout = TimeSpan.FromSeconds(3);
                Assert.ThrowsAny<Exception>(() => socket.ConnectAsync().Wait(20000));
            }
        }

        [Fact]
        public void DownloadedSvgBecomesPng()
        {
            var svg = _f.Server.Publish("icon.svg", Encoding.UTF8.GetBytes("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"8\" height=\"6\"><rect width=\"8\" height=\"6\" fill=\"red\"/></svg>"));
            var target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            bool ok = _f.OnUi(() => GenericFileDownloader.DownloadFileAsync(new HttpClient(), svg, target, false, false)).Result;
            Assert.True(ok);
            using (var png = Image.FromFile(target))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, png.RawFormat);
                Assert.Equal(8, png.Width);
            }
        }
    }
}
