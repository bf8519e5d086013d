// Stand-in for the usage-log server (see UsageLogServer.cs): runs it on 127.0.0.1 until stopped.
// mono Elnerex.UsageLogServer.exe [--port N] [--store FOLDER] [--register]
//   --register writes the UsageLogServerUri registry value that 003's SettingsManager reads, pointing it here.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Elnerex.Stubs.UsageLogServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            int port = i >= 0 ? int.Parse(args[i + 1]) : 8767;
            i = Array.IndexOf(args, "--store");
            var server = new UsageLogServer(port, i >= 0 ? args[i + 1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadedLogs"));
            server.Start();
            if (args.Contains("--register"))
            {
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Elnerex\MindManager\15\Settings", "UsageLogServerUri", server.Address.ToString());
            }
            Console.WriteLine("Usage-log server at {0}, keeping logs in {1}", server.Address, server.StorageFolder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
