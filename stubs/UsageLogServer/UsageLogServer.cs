// Stands in for the usage-log server that 004's Sender uploads to, on 127.0.0.1. A first POST carries
// the client's challenge: the server answers it (LoggerSecurity handshake, XML nodes named by the
// library) and opens a session, kept in a cookie. A second POST with the file name header carries
// the client's response and the gzip-compressed log: when the response is right the log is
// unpacked and kept in the storage folder under its original name, else the upload is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Elnerex.Stubs.LoggerSecurity;

namespace Elnerex.Stubs.UsageLogServer
{
    public class UsageLogServer
    {
        private const string SessionCookie = "UsageLogSession";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        public UsageLogServer(int port, string storageFolder)
        {
            Address = new Uri(string.Format("http://127.0.0.1:{0}/UsageLogServer/UsageLogServer.srf", port));
            StorageFolder = storageFolder;
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public Uri Address { get; private set; }

        public string StorageFolder { get; private set; }

        public void Start()
        {
            Directory.CreateDirectory(StorageFolder);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context.Request, context.Response); }
                catch (Exception e) { Console.WriteLine(e.Message); context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            byte[] body;
            using (MemoryStream content = new MemoryStream())
            {
                request.InputStream.CopyTo(content);
                body = content.ToArray();
            }

            string fileName = request.Headers[LoggerSecurityServer.FileNameHeader];
            if (fileName == null)
            {
                // Handshake: answer the client's challenge and send ours.
                byte[] serverResponse, serverChallenge;
                string originalMessage = LoggerSecurityServer.ProcessClientChallenge(body, out serverResponse, out serverChallenge);
                string session = Guid.NewGuid().ToString("N");
                lock (_sessions) _sessions[session] = originalMessage;
                response.Cookies.Add(new Cookie(SessionCookie, session, "/"));
                string xml = string.Format("<Handshake><{0}>{1}</{0}><{2}>{3}</{2}></Handshake>",
                                           LoggerSecurityServer.ResponseNodeName, string.Join("|", serverResponse),
                                           LoggerSecurityServer.MessageNodeName, string.Join("|", serverChallenge));
                Write(response, 200, xml);
                return;
            }

            // Upload: the client's response, then the compressed log.
            Cookie cookie = request.Cookies[SessionCookie];
            string original = null;
            lock (_sessions)
            {
                if (cookie != null && _sessions.TryGetValue(cookie.Value, out original)) _sessions.Remove(cookie.Value);
            }
            byte[] clientResponse = body.Take(LoggerSecurityServer.MessageSize).ToArray();
            if (!LoggerSecurityServer.Authenticate(original, clientResponse))
            {
                Console.WriteLine("{0} refused {1}", DateTime.Now.ToString("s"), fileName);
                Write(response, 403, "Refused");
                return;
            }
            string target = Path.Combine(StorageFolder, Path.GetFileNameWithoutExtension(Path.GetFileName(fileName)) + ".txt");
            using (var zip = new GZipStream(new MemoryStream(body, LoggerSecurityServer.MessageSize, body.Length - LoggerSecurityServer.MessageSize), CompressionMode.Decompress))
            using (var file = File.Create(target))
            {
                zip.CopyTo(file);
            }
            Console.WriteLine("{0} kept {1}", DateTime.Now.ToString("s"), target);
            Write(response, 200, "OK");
        }

        private static void Write(HttpListenerResponse response, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "text/xml";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
