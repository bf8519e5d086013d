// Stands in for the REST services the 017 REST client library talks to (the Wildcat file store, the
// Cohuman endpoint, the MFT map catalogue, the RemoteData service, Box, Dropbox, OneDrive uploads and Jira): an HttpListener on 127.0.0.1
// keeping everything in memory. Sign-in is a plain stand-in: one user with a password, a session cookie.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Elnerex.RestServices
{
    public partial class RestServicesServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private Thread _thread;

        public RestServicesServer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            BaseUrl = "http://127.0.0.1:" + Port + "/";
            _listener.Prefixes.Add(BaseUrl);
            SeedWildcat();
            SeedCohuman();
            SeedMft();
            SeedRemoteData();
            SeedBox();
            SeedJira();
        }

        public int Port { get; }
        public string BaseUrl { get; }

        /// <summary>Each request line received ("GET /api/items?..."), for checks of what was sent.</summary>
        public List<string> RequestLog { get; } = new List<string>();

        /// <summary>The values of one request header as received, by request line.</summary>
        public Dictionary<string, string[]> HeaderLog { get; } = new Dictionary<string, string[]>();

        public string WatchedHeader { get; set; }

        private readonly Dictionary<string, byte[]> _published = new Dictionary<string, byte[]>();

        /// <summary>Serves bytes at files/{name} (icons and images the downloaders fetch).</summary>
        public string Publish(string name, byte[] content)
        {
            lock (_lock) { _published[name] = content; }
            return BaseUrl + "files/" + name;
        }

        public RestServicesServer Start()
        {
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true };
            _thread.Start();
            return this;
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch (Exception) { }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = new Request(context.Request);
            Reply reply;
            try
            {
                lock (_lock)
                {
                    string line = request.Method + " " + context.Request.Url.PathAndQuery;
                    RequestLog.Add(line);
                    if (WatchedHeader != null)
                    {
                        HeaderLog[line] = context.Request.Headers.GetValues(WatchedHeader) ?? new string[0];
                    }
                    reply = Route(request);
                }
            }
            catch (Exception e)
            {
                reply = Reply.Text(500, e.Message);
            }
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                foreach (var header in reply.Headers)
                {
                    response.Headers[header.Key] = header.Value;
                }
                response.ContentType = reply.ContentType;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception) { }
        }

        private Reply Route(Request r)
        {
            var path = r.Path.Trim('/');
            if (path.StartsWith("api/mft/")) return Mft(r, path.Substring(8));
            if (path.StartsWith("api/")) return Wildcat(r, path.Substring(4));
            if (path == "oauth/cohuman/api") return Cohuman(r);
            if (path.StartsWith("remotedata/")) return RemoteData(r, path.Substring(11));
            if (path.StartsWith("box/")) return Box(r, path.Substring(4));
            if (path.StartsWith("jira/")) return Jira(r, path.Substring(5));
            if (path.StartsWith("dropbox/")) return Dropbox(r, path.Substring(8));
            if (path.StartsWith("onedrive/")) return OneDrive(r, path.Substring(9));
            byte[] published;
            if (path.StartsWith("files/") && _published.TryGetValue(path.Substring(6), out published)) return Reply.Bytes(published);
            return Reply.Text(404, "not found");
        }

        #region request and reply

        public class Request
        {
            public Request(HttpListenerRequest request)
            {
                Method = request.HttpMethod;
                Path = request.Url.AbsolutePath;
                Query = System.Web.HttpUtility.ParseQueryString(request.Url.Query);
                ContentType = request.ContentType ?? string.Empty;
                Cookie = request.Cookies["mjSessionId"]?.Value;
                Authorization = request.Headers["Authorization"];
                SessionHeader = request.Headers["mjSessionId"];
                Headers = request.Headers;
                using (var ms = new MemoryStream())
                {
                    request.InputStream.CopyTo(ms);
                    Body = ms.ToArray();
                }
            }

            public string Method { get; }
            public string Path { get; }
            public System.Collections.Specialized.NameValueCollection Query { get; }
            public string ContentType { get; }
            public string Cookie { get; }
            public string Authorization { get; }
            public string SessionHeader { get; }
            public System.Collections.Specialized.NameValueCollection Headers { get; }
            public byte[] Body { get; }
            public string BodyText => Encoding.UTF8.GetString(Body);
            public JToken Json => JToken.Parse(BodyText);

            public System.Collections.Specialized.NameValueCollection Form => System.Web.HttpUtility.ParseQueryString(BodyText);

            /// <summary>The parts of a multipart/form-data body, by field name: text or bytes.</summary>
            public Dictionary<string, byte[]> Multipart()
            {
                var parts = new Dictionary<string, byte[]>();
                var boundary = "--" + ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
                var latin = Encoding.GetEncoding(28591);
                var text = latin.GetString(Body);
                foreach (var section in text.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    int headerEnd = section.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (headerEnd < 0) continue;
                    var headers = section.Substring(0, headerEnd);
                    var nameStart = headers.IndexOf("name=", StringComparison.Ordinal);
                    if (nameStart < 0) continue;
                    var name = headers.Substring(nameStart + 5).Split(';', '\r')[0].Trim('"');
                    var content = section.Substring(headerEnd + 4);
                    if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                    parts[name] = latin.GetBytes(content);
                }
                return parts;
            }
        }

        public class Reply
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
            public string ContentType = "application/json";
            public Dictionary<string, string> Headers = new Dictionary<string, string>();

            public static Reply Json(JToken json, int status = 200)
            {
                return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json.ToString()) };
            }

            public static Reply Text(int status, string text)
            {
                return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(text), ContentType = "text/plain" };
            }

            public static Reply Bytes(byte[] bytes, string contentType = "application/octet-stream")
            {
                return new Reply { Body = bytes, ContentType = contentType };
            }
        }

        private static long Now => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;

        #endregion
    }
}
