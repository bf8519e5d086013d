// Stand-in for the update-check SOAP service (see CheckUpdateServer.cs): runs it on 127.0.0.1 until stopped.
// mono Elnerex.CheckUpdateService.exe [--port N] [--products FILE]   (FILE: lines "product latestVersion")
using System;
using System.IO;
using System.Threading;

namespace Elnerex.Stubs.CheckUpdateService
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            var server = new CheckUpdateServer(i >= 0 ? int.Parse(args[i + 1]) : 8766);
            i = Array.IndexOf(args, "--products");
            server.LoadProducts(i >= 0 ? args[i + 1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "products.txt"));
            server.Start();
            Console.WriteLine("Update-check service at {0}", server.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
