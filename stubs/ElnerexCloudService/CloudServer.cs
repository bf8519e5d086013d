// Stands in for the cloud service the capture tool (010) reaches through Elnerex.Cloud (011):
// api/v1/ newtoken, me, status, logout, capture, capture/{id}, capture-share, capture-team,
// subscription-verify, and the sign-in page "authenticate". Everything is held in memory on 127.0.0.1.
// Sign-in is a plain stand-in (the page signs in the service's configured user, no password); the subscription check always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Elnerex.CloudService
{
    public class CloudServer : IDisposable
    {
        public const long CaptureSizeLimit = 10 * 1024 * 1024;

        public class User { public string Id, Email, Name; public bool? Snap; }
        public class Share { public string SenderId, RecipientId, Status, RequestKey; }
        public class Team { public string Id, Name, OwnerId; public Dictionary<string, string> Members = new Dictionary<string, string>(); }
        public class Capture { public string Id, OwnerId, Type, Source, Text, Note, Link, Attachment, SentTo; public byte[] Data; public DateTime Created; }

        public readonly List<User> Users = new List<User>();
        public readonly List<Share> Shares = new List<Share>();
        public readonly List<Team> Teams = new List<Team>();
        public readonly List<Capture> Captures = new List<Capture>();
        readonly Dictionary<string, string> m_refreshTokens = new Dictionary<string, string>();
        readonly Dictionary<string, string> m_idTokens = new Dictionary<string, string>();
        readonly HttpListener m_listener = new HttpListener();
        readonly object m_lock = new object();
        int m_next;

        public Uri Address { get; }

        public CloudServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = new Uri($"http://127.0.0.1:{port}/");
            m_listener.Prefixes.Add(Address.ToString());
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(() =>
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = m_listener.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { try { m_listener.Close(); } catch { } }

        public User AddUser(string email, string name)
        {
            lock (m_lock)
            {
                var user = Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
                if (user == null) Users.Add(user = new User { Id = NewId("u"), Email = email, Name = name });
                return user;
            }
        }

        public void AddShare(User sender, User recipient, string status)
        {
            lock (m_lock) Shares.Add(new Share { SenderId = sender.Id, RecipientId = recipient.Id, Status = status, RequestKey = NewId("rk") });
        }

        public Team AddTeam(string name, User owner)
        {
            lock (m_lock)
            {
                var team = new Team { Id = NewId("t"), Name = name, OwnerId = owner.Id };
                team.Members[owner.Id] = "accepted";
                Teams.Add(team);
                return team;
            }
        }

        /// <summary>Signs a user in (the stand-in sign-in): returns a new refresh token and id token.</summary>
        public (string refreshToken, string idToken) SignIn(User user)
        {
            lock (m_lock)
            {
                string refresh = NewId("r") + Guid.NewGuid().ToString("N"), id = NewId("i") + Guid.NewGuid().ToString("N");
                m_refreshTokens[refresh] = user.Id;
                m_idTokens[id] = user.Id;
                return (refresh, id);
            }
        }

        string NewId(string prefix) => prefix + Interlocked.Increment(ref m_next);

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                if (path.StartsWith("authenticate")) { Authenticate(ctx); return; }
                if (!path.StartsWith("api/v1/")) { Reply(ctx, 404, new JObject { ["error"] = "not found" }); return; }
                path = path.Substring("api/v1/".Length);
                string method = ctx.Request.HttpMethod;
                if (path == "newtoken" && method == "POST") { NewToken(ctx); return; }

                User user = Authorized(ctx);
                if (user == null) { Reply(ctx, 401, new JObject { ["error"] = "unauthorized" }); return; }
                if (path == "me" && method == "GET") Reply(ctx, 200, UserJson(user));
                else if (path == "status" && method == "GET") Reply(ctx, 200, new JObject { ["status"] = "ok" });
                else if (path == "logout" && method == "POST") Logout(ctx);
                else if (path == "capture" && method == "POST") PostCapture(ctx, user);
                else if (path.StartsWith("capture/") && method == "GET") GetCapture(ctx, user, path.Substring("capture/".Length));
                else if (path == "capture-share" && method == "GET") GetShares(ctx, user);
                else if (path == "capture-team" && method == "GET") GetTeams(ctx, user, ctx.Request.QueryString["pending"] == "true");
                // The subscription (licence) check always refuses.
                else if (path == "subscription-verify" && method == "POST") Reply(ctx, 200, new JObject { ["eligible"] = false });
                else Reply(ctx, 404, new JObject { ["error"] = "not found" });
            }
            catch (Exception ex)
            {
                try { Reply(ctx, 500, new JObject { ["error"] = ex.Message }); } catch { }
            }
        }

        User Authorized(HttpListenerContext ctx)
        {
            string auth = ctx.Request.Headers["Authorization"] ?? string.Empty;
            const string scheme = "ID-Token ";
            if (!auth.StartsWith(scheme)) return null;
            lock (m_lock)
            {
                return m_idTokens.TryGetValue(auth.Substring(scheme.Length).Trim(), out var userId) ? Users.First(u => u.Id == userId) : null;
            }
        }

        void NewToken(HttpListenerContext ctx)
        {
            string refresh = JObject.Parse(ReadText(ctx))["refresh_token"]?.ToString() ?? string.Empty;
            User user;
            lock (m_lock) user = m_refreshTokens.TryGetValue(refresh, out var userId) ? Users.First(u => u.Id == userId) : null;
            if (user == null) { Reply(ctx, 401, new JObject { ["error"] = "invalid refresh token" }); return; }
            string id = NewId("i") + Guid.NewGuid().ToString("N");
            lock (m_lock) m_idTokens[id] = user.Id;
            Reply(ctx, 200, new JObject { ["id_token"] = id });
        }

        void Logout(HttpListenerContext ctx)
        {
            string refresh = JObject.Parse(ReadText(ctx))["refresh_token"]?.ToString() ?? string.Empty;
            lock (m_lock)
            {
                if (m_refreshTokens.TryGetValue(refresh, out var userId))
                {
                    m_refreshTokens.Remove(refresh);
                    foreach (var key in m_idTokens.Where(kv => kv.Value == userId).Select(kv => kv.Key).ToList()) m_idTokens.Remove(key);
                }
            }
            Reply(ctx, 200, new JObject());
        }

        void PostCapture(HttpListenerContext ctx, User user)
        {
            if (ctx.Request.ContentLength64 > CaptureSizeLimit + 64 * 1024) { Reply(ctx, 413, new JObject { ["error"] = "capture too large" }); return; }
            byte[] body = ReadBytes(ctx);
            var parts = Multipart.Parse(body, ctx.Request.ContentType);
            string Field(string name) => parts.FirstOrDefault(p => p.Name == name)?.Text;
            var file = parts.FirstOrDefault(p => p.Name == "attachment");
            if (file != null && file.Data.Length > CaptureSizeLimit) { Reply(ctx, 413, new JObject { ["error"] = "capture too large" }); return; }
            if (string.IsNullOrEmpty(Field("text"))) { Reply(ctx, 400, new JObject { ["error"] = "text is required" }); return; }

            string sentTo = user.Id, userId = Field("user_id"), teamId = Field("team_id");
            lock (m_lock)
            {
                if (userId != null)
                {
                    // Only a collaborator who accepted the share can receive the capture.
                    if (!Shares.Any(s => s.SenderId == user.Id && s.RecipientId == userId && s.Status == "accepted")) { Reply(ctx, 403, new JObject { ["error"] = "not a collaborator" }); return; }
                    sentTo = userId;
                }
                else if (teamId != null)
                {
                    var team = Teams.FirstOrDefault(t => t.Id == teamId);
                    if (team == null || !team.Members.TryGetValue(user.Id, out var status) || status != "accepted") { Reply(ctx, 403, new JObject { ["error"] = "not a team member" }); return; }
                    sentTo = teamId;
                }
            }
            var capture = new Capture
            {
                Id = NewId("c"), OwnerId = user.Id, SentTo = sentTo, Type = Field("type"), Source = Field("source"), Text = Field("text"),
                Note = Field("note"), Link = Field("link"), Attachment = file?.FileName, Data = file?.Data, Created = DateTime.UtcNow
            };
            lock (m_lock) Captures.Add(capture);
            Console.WriteLine($"capture {capture.Id} from {user.Name} to {sentTo}: type={capture.Type} text=\"{capture.Text}\" link={capture.Link} attachment={capture.Attachment} ({capture.Data?.Length ?? 0} bytes)");
            Reply(ctx, 201, CaptureJson(capture));
        }

        void GetCapture(HttpListenerContext ctx, User user, string id)
        {
            Capture capture;
            lock (m_lock) capture = Captures.FirstOrDefault(c => c.Id == id && (c.OwnerId == user.Id || c.SentTo == user.Id));
            if (capture == null) Reply(ctx, 404, new JObject { ["error"] = "not found" });
            else Reply(ctx, 200, CaptureJson(capture));
        }

        void GetShares(HttpListenerContext ctx, User user)
        {
            JArray senders = new JArray(), recipients = new JArray();
            lock (m_lock)
            {
                foreach (var s in Shares.Where(s => s.RecipientId == user.Id)) senders.Add(ShareJson(s, s.SenderId));
                foreach (var s in Shares.Where(s => s.SenderId == user.Id)) recipients.Add(ShareJson(s, s.RecipientId));
            }
            Reply(ctx, 200, new JObject { ["senders"] = senders, ["recipients"] = recipients });
        }

        void GetTeams(HttpListenerContext ctx, User user, bool pending)
        {
            var teams = new JArray();
            lock (m_lock)
            {
                foreach (var t in Teams.Where(t => t.Members.TryGetValue(user.Id, out var st) && (pending || st == "accepted")))
                {
                    var owner = Users.First(u => u.Id == t.OwnerId);
                    teams.Add(new JObject
                    {
                        ["team_id"] = t.Id, ["name"] = t.Name, ["status"] = t.Members[user.Id], ["request_key"] = t.Id + ":" + user.Id,
                        ["owner_user_id"] = owner.Id, ["owner_name"] = owner.Name, ["owner_email"] = owner.Email
                    });
                }
            }
            Reply(ctx, 200, new JObject { ["teams"] = teams });
        }

        /// <summary>The user the sign-in page signs in (the stand-in asks for no name or password).</summary>
        public User SignInUser { get; set; }

        /// <summary>
        /// The sign-in stand-in: "authenticate?context=..." signs SignInUser in and sends the browser to
        /// "authenticate/done?refresh_token=..&amp;id_token=..", where the client reads the tokens.
        /// </summary>
        void Authenticate(HttpListenerContext ctx)
        {
            if (ctx.Request.Url.AbsolutePath.EndsWith("/done")) { Write(ctx, 200, "text/html", "<html><body><p>Signed in.</p></body></html>"); return; }
            if (SignInUser == null) { Write(ctx, 403, "text/html", "<html><body><p>Sign-in refused.</p></body></html>"); return; }
            var tokens = SignIn(SignInUser);
            ctx.Response.Redirect(new Uri(Address, $"authenticate/done?refresh_token={Uri.EscapeDataString(tokens.refreshToken)}&id_token={Uri.EscapeDataString(tokens.idToken)}").ToString());
            ctx.Response.Close();
        }

        static JObject UserJson(User u) => new JObject
        {
            ["id"] = u.Id, ["email"] = u.Email, ["name"] = u.Name, ["username"] = u.Email,
            ["parentalControls"] = new JObject { ["snap"] = u.Snap.HasValue ? (JToken)u.Snap.Value : JValue.CreateNull() }
        };

        JObject ShareJson(Share s, string otherId)
        {
            var other = Users.First(u => u.Id == otherId);
            return new JObject { ["user_id"] = other.Id, ["name"] = other.Name, ["email"] = other.Email, ["status"] = s.Status, ["request_key"] = s.RequestKey };
        }

        static JObject CaptureJson(Capture c) => new JObject
        {
            ["id"] = c.Id, ["type"] = c.Type, ["source"] = c.Source, ["text"] = c.Text, ["note"] = c.Note,
            ["link"] = c.Link, ["attachment"] = c.Attachment, ["created_at"] = c.Created
        };

        static byte[] ReadBytes(HttpListenerContext ctx)
        {
            using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); return ms.ToArray(); }
        }

        static string ReadText(HttpListenerContext ctx) => Encoding.UTF8.GetString(ReadBytes(ctx));

        static void Reply(HttpListenerContext ctx, int status, JObject body) => Write(ctx, status, "application/json", body.ToString());

        static void Write(HttpListenerContext ctx, int status, string mediaType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = mediaType + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
