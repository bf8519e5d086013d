// Stands in for the Cohuman endpoint (every call posted as {url, type, params} to
// oauth/cohuman/api), the MFT map catalogue (api/mft/items) and the RemoteData service
// (remotedata/{source}/: token exchange, query, item, users), all kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Elnerex.RestServices
{
    public partial class RestServicesServer
    {
        public const string RemoteDataRefreshToken = "refresh-1";

        private readonly JObject _cohumanUser = CohumanPerson(1, "Test User", "user@example.org");
        private readonly List<JObject> _projects = new List<JObject>();
        private readonly List<JObject> _tasks = new List<JObject>();
        private readonly List<JObject> _mftItems = new List<JObject>();
        private readonly Dictionary<string, JObject> _remoteItems = new Dictionary<string, JObject>();

        /// <summary>Invitations received, by address.</summary>
        public List<string> Invited { get; } = new List<string>();

        public IReadOnlyDictionary<string, JObject> RemoteItems => _remoteItems;

        private static JObject CohumanPerson(int id, string name, string email)
        {
            return new JObject { ["id"] = id, ["name"] = name, ["path"] = "/users/" + id, ["email_address"] = email, ["role"] = "pro", ["created_at"] = "2024-01-02T03:04:05Z" };
        }

        private void SeedCohuman()
        {
            _projects.Add(new JObject { ["id"] = 10, ["name"] = "Launch", ["path"] = "/projects/10", ["created_at"] = "2024-01-02T03:04:05Z" });
        }

        private void SeedMft()
        {
            _mftItems.Add(new JObject { ["itemRef"] = "c1", ["name"] = "Business", ["itemType"] = "CATEGORY", ["categoryIconUrl"] = "icons/business.png" });
            _mftItems.Add(new JObject
            {
                ["itemRef"] = "m1", ["name"] = "SWOT", ["itemType"] = "MAP", ["description"] = "SWOT analysis", ["mMapUrl"] = "maps/swot.mmap",
                ["thumbnailImageUrl"] = "thumbs/swot.png", ["language"] = "en", ["createdBy"] = "team", ["createdDate"] = Now,
                ["lastUpdateDate"] = Now, ["rating"] = 4.5, ["categories"] = new JArray("c1")
            });
        }

        private void SeedRemoteData()
        {
            _remoteItems["PRJ-1"] = new JObject { ["id"] = "PRJ-1", ["text"] = "Write the plan", ["project"] = "PRJ", ["priority"] = 2, ["resources"] = new JArray("Ann") };
            _remoteItems["PRJ-2"] = new JObject { ["id"] = "PRJ-2", ["text"] = "Review the plan", ["project"] = "PRJ", ["priority"] = 3, ["resources"] = new JArray("Bob") };
        }

        private Reply Mft(Request r, string path)
        {
            string category = r.Query["category"];
            return Reply.Json(new JArray(_mftItems.Where(i => category == null
                ? (string)i["itemType"] == "CATEGORY" || !((JArray)i["categories"]).Any()
                : ((i["categories"] as JArray)?.Any(c => (string)c == category) ?? false))));
        }

        private Reply Cohuman(Request r)
        {
            var call = (JObject)r.Json;
            string url = (string)call["url"];
            string type = (string)call["type"];
            var p = call["params"] as JObject ?? new JObject();
            var seg = url.Trim('/').Split('/');
            if (_session == null || r.SessionHeader != _session)
            {
                var error = Reply.Json(new JObject());
                error.Status = 401;
                error.Headers["ERRORTYPE"] = "COHUMAN_TOKEN_ERROR";
                return error;
            }
            switch (type + " " + seg[0])
            {
                case "GET user":
                    var user = (JObject)_cohumanUser.DeepClone();
                    user["connections"] = new JObject { ["favorites"] = new JArray(), ["others"] = new JArray(CohumanPerson(2, "Ann", "ann@example.org")) };
                    return Reply.Json(new JObject { ["user"] = user });
                case "GET users":
                    return Reply.Json(new JObject { ["users"] = new JObject { ["others"] = new JArray(CohumanPerson(2, "Ann", "ann@example.org")) } });
                case "GET projects":
                    return Reply.Json(new JObject { ["projects"] = new JObject { ["favorites"] = new JArray(), ["others"] = new JArray(_projects) } });
                case "POST project":
                    var project = new JObject { ["id"] = 10 + _projects.Count, ["name"] = p["name"], ["path"] = "/projects/" + (10 + _projects.Count), ["created_at"] = "2024-01-02T03:04:05Z" };
                    _projects.Add(project);
                    return Reply.Json(new JObject { ["project"] = project });
                case "GET tasks":
                    var state = (string)p["state"];
                    return Reply.Json(new JObject { ["tasks"] = new JArray(_tasks.Where(t => state == null || state.Split(',').Contains((string)t["state"]))) });
                case "POST task":
                    if (seg.Length == 3)
                    {
                        var commented = FindTask(seg[1]);
                        if (commented == null) return CohumanError(404, "Task not found");
                        var comment = new JObject { ["text"] = Uri.UnescapeDataString(((string)p["text"]).Replace('+', ' ')), ["created_at"] = "2024-01-02T03:04:05Z" };
                        ((JArray)commented["comments"]).Add(comment);
                        return Reply.Json(new JObject { ["comment"] = comment });
                    }
                    var task = new JObject
                    {
                        ["id"] = 100 + _tasks.Count, ["name"] = p["name"], ["path"] = "/task/" + (100 + _tasks.Count), ["state"] = "active",
                        ["created_at"] = "2024-01-02T03:04:05Z", ["updated_at"] = "2024-01-02T03:04:05Z", ["progress"] = 0,
                        ["owner"] = _cohumanUser.DeepClone(), ["creator"] = _cohumanUser.DeepClone(), ["comments"] = new JArray()
                    };
                    if (p["project_id"] != null) task["project"] = _projects.FirstOrDefault(x => (int)x["id"] == (int)p["project_id"]);
                    _tasks.Add(task);
                    return Reply.Json(new JObject { ["task"] = task });
                case "GET task":
                case "PUT task":
                    var found = FindTask(seg[1]);
                    if (found == null) return CohumanError(404, "Task not found");
                    if (type == "PUT")
                    {
                        foreach (var key in new[] { "name", "progress", "target_date", "start_date", "time_estimate", "time_actual" })
                        {
                            if (p[key] != null) found[key] = p[key];
                        }
                        found["updated_at"] = "2024-02-03T04:05:06Z";
                    }
                    return Reply.Json(new JObject { ["task"] = found });
                case "POST invitations":
                    var addresses = ((string)p["addresses"]).Split(',');
                    var invalid = addresses.Where(a => !a.Contains("@")).ToList();
                    var valid = addresses.Except(invalid).ToList();
                    Invited.AddRange(valid);
                    var invitees = new JArray(valid.Select((a, n) => CohumanPerson(50 + n, a, a)));
                    return Reply.Json(new JObject
                    {
                        ["activity"] = new JObject
                        {
                            ["actor"] = _cohumanUser.DeepClone(), ["invitees"] = invitees, ["existing_users"] = new JArray(),
                            ["invitations"] = new JArray(invitees.Select(i => new JObject { ["accepted"] = false, ["invitee"] = i, ["path"] = "/invitations", ["personalized_message"] = p["personalized_message_encoded"] })),
                            ["warnings"] = new JObject { ["invalid_emails"] = new JArray(invalid) }
                        }
                    });
            }
            return CohumanError(400, "Unknown call " + type + " " + url);
        }

        private JObject FindTask(string id)
        {
            return _tasks.FirstOrDefault(t => ((int)t["id"]).ToString() == id);
        }

        private static Reply CohumanError(int code, string message)
        {
            var reply = Reply.Json(new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } }, 400);
            reply.Headers["ERRORTYPE"] = "COHUMAN_ERROR";
            return reply;
        }

        private Reply RemoteData(Request r, string path)
        {
            var seg = path.Split('/');
            if (seg.Length > 2 && seg[1] == "loginView" && seg[2] == "tokenExchange")
            {
                return r.Query["refresh_token"] == RemoteDataRefreshToken
                    ? Reply.Json(new JObject { ["id_token"] = "id-" + seg[0], ["source_id"] = seg[0] })
                    : Reply.Text(401, "");
            }
            if (r.Authorization != "Bearer id-" + seg[0]) return Reply.Text(401, "");
            switch (r.Method + " " + seg[1])
            {
                case "GET query":
                    var data = JObject.Parse(r.Query["data"] ?? "{}");
                    var project = (string)data["project"];
                    var items = new JArray(_remoteItems.Values.Where(i => project == null || (string)i["project"] == project));
                    return Reply.Json(new JObject { ["id"] = r.Query["id"], ["items"] = items });
                case "GET item":
                    JObject item;
                    return _remoteItems.TryGetValue(r.Query["id"], out item) ? Reply.Json(item) : Reply.Text(404, "");
                case "POST item":
                    var edit = (JObject)r.Json;
                    if (!_remoteItems.TryGetValue((string)edit["id"], out item)) return Reply.Text(404, "");
                    foreach (var property in edit.Properties()) item[property.Name] = property.Value;
                    return Reply.Json(new JObject());
                case "GET users":
                    return Reply.Json(new JArray(new JObject { ["id"] = "a", ["name"] = "Ann" }, new JObject { ["id"] = "b", ["name"] = "Bob" }));
            }
            return Reply.Text(404, "");
        }
    }
}
