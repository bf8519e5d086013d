// Stands in for the machine's mail (SMTP) server, on 127.0.0.1: takes the mail SmtpClient sends (EHLO/HELO,
// MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT) and keeps each message as an .eml file (the message as sent,
// with its envelope recipients in X-Receiver headers) in its mail folder instead of delivering it. As a server
// does, it refuses DATA (503) when no RCPT TO was given.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Elnerex.Stubs.MailServer
{
    public class SmtpServer
    {
        private readonly TcpListener _listener;

        public SmtpServer(int port, string mailFolder)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            MailFolder = Directory.CreateDirectory(mailFolder).FullName;
        }

        public string MailFolder { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Talk(client)) { IsBackground = true }.Start();
            }
        }

        private void Talk(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                var recipients = new StringBuilder();
                writer.WriteLine("220 127.0.0.1 mail stand-in ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    if (command == "EHLO" || command == "HELO") writer.WriteLine("250 127.0.0.1");
                    else if (command == "MAIL") { recipients.Clear(); writer.WriteLine("250 OK"); }
                    else if (command == "RCPT") { recipients.Append("X-Receiver: ").Append(Address(line)).Append("\r\n"); writer.WriteLine("250 OK"); }
                    else if (command == "DATA" && recipients.Length == 0) writer.WriteLine("503 5.5.1 Need RCPT (recipient)");
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var message = new StringBuilder(recipients.ToString());
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                        }
                        string file = Path.Combine(MailFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss-") + Guid.NewGuid().ToString("N") + ".eml");
                        File.WriteAllText(file, message.ToString(), Encoding.ASCII);
                        Console.WriteLine("mail server: kept {0}", file);
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "RSET" || command == "NOOP") { recipients.Clear(); writer.WriteLine("250 OK"); }
                    else if (command == "QUIT") { writer.WriteLine("221 Bye"); return; }
                    else writer.WriteLine("502 Command not implemented");
                }
            }
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.LastIndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }
    }
}
