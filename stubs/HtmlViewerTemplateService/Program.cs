// Stand-in for the cloud service's HTML5 viewer template endpoint (see TemplateServer.cs): runs it on 127.0.0.1
// until stopped. mono Elnerex.HtmlViewerTemplateService.exe [--port N] [--version V] [--template FILE]
//   defaults: port 8780 (MapHost's cloud URL option), version 23.1.0, the template beside it.
using System;
using System.IO;
using System.Threading;

namespace Elnerex.Stubs.HtmlViewerTemplateService
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            int port = i >= 0 ? int.Parse(args[i + 1]) : 8780;
            i = Array.IndexOf(args, "--version");
            var version = new Version(i >= 0 ? args[i + 1] : "23.1.0");
            i = Array.IndexOf(args, "--template");
            string template = i >= 0 ? Path.GetFullPath(args[i + 1]) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MmHtmlViewerTemplate.html");
            var server = new TemplateServer(port, template, version);
            server.Start();
            Console.WriteLine("HTML5 viewer template service at {0} (template {1})", server.Address, version);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
