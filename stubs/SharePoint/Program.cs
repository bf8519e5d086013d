// Stands in for a SharePoint server: starts SharePointServer on 127.0.0.1.
// mono SharePointStub.exe [seed file, default site.xml beside the program] [port, default 8765]
using System;
using System.IO;
using System.Threading;

namespace SharePointStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            string seed = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.xml");
            int port = args.Length > 1 ? int.Parse(args[1]) : 8765;
            SharePointServer server = new SharePointServer(seed, port);
            server.Start();
            Console.WriteLine("SharePoint stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
