// Stands in for a Jira site's REST API (jira/: oauth/token, rest/api/3 search, filter, issue,
// user, project, field) for 017's JiraRemoteDataClient: issues kept in memory, searched with the
// plain JQL the client builds (project = X, assignee = id, text ~ "words", joined by AND).
// Sign-in is a plain stand-in: refresh tokens the service handed out are exchanged for tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Elnerex.RestServices
{
    public partial class RestServicesServer
    {
        public const string JiraRefreshToken = "jira-refresh-1";

        private readonly List<JObject> _jiraIssues = new List<JObject>();
        private readonly List<JObject> _jiraUsers = new List<JObject>();
        private readonly HashSet<string> _jiraAccessTokens = new HashSet<string>();
        private readonly HashSet<string> _jiraRefreshTokens = new HashSet<string> { JiraRefreshToken };

        private static readonly JObject JiraNames = new JObject
        {
            ["summary"] = "Summary", ["description"] = "Description", ["priority"] = "Priority", ["assignee"] = "Assignee",
            ["status"] = "Status", ["comment"] = "Comment", ["project"] = "Project", ["labels"] = "Labels"
        };

        private void SeedJira()
        {
            _jiraUsers.Add(new JObject { ["accountId"] = "acc-ann", ["displayName"] = "Ann", ["active"] = true });
            _jiraUsers.Add(new JObject { ["accountId"] = "acc-bob", ["displayName"] = "Bob", ["active"] = true });
            JiraAdd("10001", "PRJ-1", "Write the plan", "2", _jiraUsers[0], "To Do");
            JiraAdd("10002", "PRJ-2", "Review the plan", "3", _jiraUsers[1], "In Progress");
            JiraAdd("10003", "OPS-1", "Ship it", "1", null, "To Do");
        }

        private void JiraAdd(string id, string key, string summary, string priority, JObject assignee, string status)
        {
            _jiraIssues.Add(new JObject
            {
                ["id"] = id, ["key"] = key,
                ["fields"] = new JObject
                {
                    ["summary"] = summary, ["description"] = null, ["priority"] = JiraPriority(priority), ["assignee"] = assignee,
                    ["status"] = new JObject { ["name"] = status }, ["labels"] = new JArray(),
                    ["project"] = new JObject { ["key"] = key.Split('-')[0] },
                    ["comment"] = new JObject { ["comments"] = new JArray(new JObject { ["author"] = new JObject { ["displayName"] = "Ann" }, ["body"] = "First note", ["created"] = "2024-01-02T03:04:05Z" }) }
                }
            });
        }

        private static JObject JiraPriority(string id)
        {
            var names = new[] { "", "Highest", "High", "Medium", "Low", "Lowest" };
            int n;
            return new JObject { ["id"] = id, ["name"] = int.TryParse(id, out n) && n > 0 && n < names.Length ? names[n] : id };
        }

        private Reply Jira(Request r, string path)
        {
            if (path == "oauth/token")
            {
                var form = r.Form;
                if (form["grant_type"] != "refresh_token" || !_jiraRefreshTokens.Contains(form["refresh_token"] ?? ""))
                    return Reply.Json(new JObject { ["error"] = "invalid_grant" }, 403);
                var access = "jira-access-" + Guid.NewGuid().ToString("N");
                _jiraAccessTokens.Add(access);
                return Reply.Json(new JObject { ["access_token"] = access, ["refresh_token"] = form["refresh_token"], ["expires_in"] = 3600, ["token_type"] = "Bearer" });
            }
            if (!(r.Authorization ?? string.Empty).StartsWith("Bearer ") || !_jiraAccessTokens.Contains(r.Authorization.Substring(7)))
                return Reply.Json(new JObject { ["errorMessages"] = new JArray("Unauthorized") }, 401);
            if (!path.StartsWith("rest/api/3/")) return Reply.Text(404, "not found");
            var seg = path.Substring(11).Split('/');
            switch (r.Method + " " + seg[0] + (seg.Length > 1 ? "/" + (seg[0] == "issue" || seg[0] == "filter" && seg[1] != "search" ? "{id}" : seg[1]) : ""))
            {
                case "GET search":
                    var found = _jiraIssues.Where(i => JiraMatches(i, r.Query["jql"] ?? string.Empty)).ToList();
                    return Reply.Json(new JObject { ["total"] = found.Count, ["issues"] = new JArray(found.Select(i => i.DeepClone())), ["names"] = JiraNames });
                case "GET issue/{id}":
                    var issue = JiraIssue(seg[1]);
                    if (issue == null) return Reply.Json(new JObject { ["errorMessages"] = new JArray("Issue does not exist") }, 404);
                    var copy = (JObject)issue.DeepClone();
                    if ((r.Query["expand"] ?? "").Contains("names")) copy["names"] = JiraNames;
                    return Reply.Json(copy);
                case "PUT issue/{id}":
                    issue = JiraIssue(seg[1]);
                    if (issue == null) return Reply.Json(new JObject { ["errorMessages"] = new JArray("Issue does not exist") }, 404);
                    var fields = (JObject)issue["fields"];
                    foreach (var field in ((JObject)r.Json["fields"] ?? new JObject()).Properties())
                    {
                        if (field.Name == "assignee")
                        {
                            var user = _jiraUsers.FirstOrDefault(u => (string)u["accountId"] == (string)field.Value["accountId"]);
                            if (user == null) return Reply.Json(new JObject { ["errors"] = new JObject { ["assignee"] = "User does not exist" } }, 400);
                            fields["assignee"] = user;
                        }
                        else if (field.Name == "priority") fields["priority"] = JiraPriority((string)field.Value["id"]);
                        else if (JiraNames[field.Name] != null) fields[field.Name] = field.Value;
                        else return Reply.Json(new JObject { ["errors"] = new JObject { [field.Name] = "Field cannot be set" } }, 400);
                    }
                    return new Reply { Status = 204 };
                case "GET filter/{id}":
                    return seg[1] == "10000" ? Reply.Json(new JObject { ["id"] = "10000", ["name"] = "My project", ["jql"] = "project = PRJ" })
                                             : Reply.Json(new JObject { ["errorMessages"] = new JArray("Filter does not exist") }, 404);
                case "GET filter/search":
                    return Reply.Json(new JObject { ["values"] = new JArray(new JObject { ["id"] = "10000", ["name"] = "My project" }) });
                case "GET project/search":
                    return Reply.Json(new JObject { ["values"] = new JArray(_jiraIssues.Select(i => (string)i["fields"]["project"]["key"]).Distinct().Select(k => new JObject { ["id"] = k, ["key"] = k, ["name"] = k })) });
                case "GET user/search":
                    var query = r.Query["query"] ?? string.Empty;
                    return Reply.Json(new JArray(_jiraUsers.Where(u => ((string)u["displayName"]).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)));
                case "GET user/assignable":
                    return Reply.Json(new JArray(_jiraUsers));
                case "GET field":
                    return Reply.Json(new JArray(JiraNames.Properties().Select(p => new JObject { ["id"] = p.Name, ["name"] = p.Value })));
            }
            return Reply.Text(404, "not found");
        }

        private JObject JiraIssue(string idOrKey)
        {
            return _jiraIssues.FirstOrDefault(i => (string)i["id"] == idOrKey || (string)i["key"] == idOrKey);
        }

        private static bool JiraMatches(JObject issue, string jql)
        {
            jql = Regex.Split(jql, @"\border\s+by\b", RegexOptions.IgnoreCase)[0];
            foreach (var clause in Regex.Split(jql, @"\s+and\s+", RegexOptions.IgnoreCase).Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                var m = Regex.Match(clause, @"^(\w+)\s*(=|~)\s*""?([^""]*)""?$");
                if (!m.Success) return false;
                var value = m.Groups[3].Value;
                var fields = issue["fields"];
                switch (m.Groups[1].Value.ToLowerInvariant())
                {
                    case "project": if (!string.Equals((string)fields["project"]["key"], value, StringComparison.OrdinalIgnoreCase)) return false; break;
                    case "assignee": if ((string)fields["assignee"]?["accountId"] != value) return false; break;
                    case "text":
                    case "summary": if (((string)fields["summary"]).IndexOf(value, StringComparison.OrdinalIgnoreCase) < 0) return false; break;
                    default: return false;
                }
            }
            return true;
        }
    }
}
