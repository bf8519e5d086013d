// Stand-in for the machine's mail server (see SmtpServer.cs): runs it on 127.0.0.1 until stopped.
// mono Elnerex.MailServer.exe [--port N] [--folder DIR]   defaults: port 8725 (MapHost.exe.config), /tmp/maphost-mail
using System;
using System.Threading;

namespace Elnerex.Stubs.MailServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            int port = i >= 0 ? int.Parse(args[i + 1]) : 8725;
            i = Array.IndexOf(args, "--folder");
            var server = new SmtpServer(port, i >= 0 ? args[i + 1] : "/tmp/maphost-mail");
            server.Start();
            Console.WriteLine("mail server at 127.0.0.1:{0}, keeping mail in {1}", port, server.MailFolder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
