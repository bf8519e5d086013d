using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Elnerex.CheckUpdate.Client;
using Elnerex.Stubs.CheckUpdateService;
using Xunit;

namespace Elnerex.Tests.P007
{
    public class CheckUpdateClientTests
    {
        private sealed class Host : ICheckUpdateClientHost
        {
            public readonly TaskCompletionSource<Tuple<string, bool>> Answer = new TaskCompletionSource<Tuple<string, bool>>();
            public void OnUpdateCheckComplete(string productID, bool isUpdateAvailable) => Answer.TrySetResult(Tuple.Create(productID, isUpdateAvailable));
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>What the host does: hand the client a host, ask, and wait for OnUpdateCheckComplete.</summary>
        private static bool Check(string url, string productID)
        {
            var host = new Host();
            ICheckUpdateClient client = new CheckUpdateClient();
            client.SetHost(host);
            client.CheckProductUpdateAvailable(url, Guid.NewGuid().ToString(), productID);
            Assert.True(host.Answer.Task.Wait(TimeSpan.FromSeconds(60)));
            client.Uninitialize();
            Assert.Equal(productID, host.Answer.Task.Result.Item1);
            return host.Answer.Task.Result.Item2;
        }

        [Fact]
        public void UpdateCheckAnswersWhetherANewerVersionIsAvailable()
        {
            var server = new CheckUpdateServer(FreePort());
            server.SetLatestVersion("Elnerex MindManager", "15.1.0");
            server.Start();
            try
            {
                Assert.True(Check(server.Address.ToString(), "Elnerex MindManager 15.0.160"));
                Assert.False(Check(server.Address.ToString(), "Elnerex MindManager 15.1.0"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnUnreachableServiceCountsAsNoUpdate()
        {
            Assert.False(Check("http://127.0.0.1:" + FreePort() + "/CheckUpdateService.asmx", "Elnerex MindManager 15.0.160"));
        }
    }
}
