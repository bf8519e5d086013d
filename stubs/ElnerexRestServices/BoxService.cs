// Stands in for the Box REST API (box/: oauth2 authorize/token/revoke, 2.0/users/me, 2.0/folders,
// 2.0/files, api/2.0/files/content uploads) for 017's BoxPlace through the Box.V2 replacement:
// folders and files kept in memory, one user; sign-in is a plain stand-in (authorize hands out a
// code at once, the code and the refresh token are exchanged for tokens).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Elnerex.RestServices
{
    public partial class RestServicesServer
    {
        public const string BoxAccessToken = "box-access-1";
        public const string BoxRefreshToken = "box-refresh-1";
        public const string BoxUserId = "7001";

        private class BoxNode
        {
            public string Id, Type, Name, ParentId;
            public byte[] Content = new byte[0];
            public DateTime Created = DateTime.UtcNow, Modified = DateTime.UtcNow;
            public JObject Lock;
        }

        private readonly Dictionary<string, BoxNode> _boxItems = new Dictionary<string, BoxNode>();
        private readonly HashSet<string> _boxAccessTokens = new HashSet<string> { BoxAccessToken };
        private readonly HashSet<string> _boxRefreshTokens = new HashSet<string> { BoxRefreshToken };
        private readonly HashSet<string> _boxCodes = new HashSet<string>();
        private int _boxNextId = 3000;

        private static readonly JObject BoxUser = new JObject { ["type"] = "user", ["id"] = BoxUserId, ["name"] = "Box User", ["login"] = "user@example.org" };

        /// <summary>The content of a Box file, by id (null when there is none).</summary>
        public byte[] BoxContent(string id)
        {
            lock (_lock) { BoxNode node; return _boxItems.TryGetValue(id, out node) ? node.Content : null; }
        }

        private void SeedBox()
        {
            _boxItems["0"] = new BoxNode { Id = "0", Type = "folder", Name = "All Files" };
            _boxItems["1001"] = new BoxNode { Id = "1001", Type = "folder", Name = "Maps", ParentId = "0" };
            _boxItems["2001"] = new BoxNode { Id = "2001", Type = "file", Name = "Plan.mmap", ParentId = "1001", Content = System.Text.Encoding.UTF8.GetBytes("plan") };
        }

        private Reply Box(Request r, string path)
        {
            var seg = path.Split('/');
            if (seg[0] == "oauth2") return BoxOAuth(r, seg[1]);
            if (!(r.Authorization ?? string.Empty).StartsWith("Bearer ") || !_boxAccessTokens.Contains(r.Authorization.Substring(7)))
                return BoxError(401, "unauthorized");
            if (seg[0] == "api") seg = seg.Skip(1).ToArray();
            if (seg[0] != "2.0") return Reply.Text(404, "not found");
            string kind = seg[1], id = seg.Length > 2 ? seg[2] : null, sub = seg.Length > 3 ? seg[3] : null;
            if (kind == "users" && id == "me") return Reply.Json(BoxUser);
            BoxNode node = null;
            if (id != null && id != "content" && (!_boxItems.TryGetValue(id, out node) || node.Type != kind.TrimEnd('s')))
                return BoxError(404, "not_found");
            switch (r.Method + " " + kind + (id == null ? "" : id == "content" ? "/content" : "/{id}") + (sub == null ? "" : "/" + sub))
            {
                case "GET folders/{id}":
                case "GET files/{id}":
                    return Reply.Json(BoxJson(node));
                case "GET folders/{id}/items":
                    int limit = int.Parse(r.Query["limit"] ?? "100"), offset = int.Parse(r.Query["offset"] ?? "0");
                    var children = _boxItems.Values.Where(i => i.ParentId == node.Id).OrderBy(i => i.Type).ThenBy(i => i.Name).ToList();
                    return Reply.Json(new JObject
                    {
                        ["total_count"] = children.Count, ["limit"] = limit, ["offset"] = offset,
                        ["entries"] = new JArray(children.Skip(offset).Take(limit).Select(BoxJson))
                    });
                case "POST folders":
                    var folder = (JObject)r.Json;
                    return BoxAdd("folder", (string)folder["name"], (string)folder["parent"]?["id"], null);
                case "POST files/content":
                    var parts = r.Multipart();
                    var attributes = JObject.Parse(System.Text.Encoding.UTF8.GetString(parts["attributes"]));
                    return BoxAdd("file", (string)attributes["name"], (string)attributes["parent"]?["id"], parts["file"]);
                case "POST files/{id}/content":
                    if (node.Lock != null && (string)node.Lock["created_by"]["id"] != BoxUserId) return BoxError(423, "file_locked");
                    node.Content = r.Multipart()["file"];
                    node.Modified = DateTime.UtcNow;
                    return Reply.Json(new JObject { ["total_count"] = 1, ["entries"] = new JArray(BoxJson(node)) });
                case "GET files/{id}/content":
                    return Reply.Bytes(node.Content);
                case "GET files/{id}/collaborations":
                    return Reply.Json(new JObject { ["total_count"] = 0, ["entries"] = new JArray() });
                case "PUT folders/{id}":
                case "PUT files/{id}":
                    var change = (JObject)r.Json;
                    if (change["name"] != null)
                    {
                        if (BoxNameTaken(node.ParentId, (string)change["name"], node.Id)) return BoxError(409, "item_name_in_use");
                        node.Name = (string)change["name"];
                    }
                    if (change.ContainsKey("lock"))
                    {
                        node.Lock = change["lock"].Type == JTokenType.Null ? null : new JObject
                        {
                            ["type"] = "lock", ["id"] = "L" + node.Id, ["created_by"] = BoxUser, ["created_at"] = DateTime.UtcNow,
                            ["is_download_prevented"] = (bool?)change["lock"]["is_download_prevented"] ?? false
                        };
                    }
                    node.Modified = DateTime.UtcNow;
                    return Reply.Json(BoxJson(node));
                case "DELETE folders/{id}":
                    if (_boxItems.Values.Any(i => i.ParentId == node.Id) && r.Query["recursive"] != "true") return BoxError(400, "folder_not_empty");
                    BoxRemove(node.Id);
                    return new Reply { Status = 204 };
                case "DELETE files/{id}":
                    BoxRemove(node.Id);
                    return new Reply { Status = 204 };
            }
            return Reply.Text(404, "not found");
        }

        private Reply BoxOAuth(Request r, string action)
        {
            switch (action)
            {
                case "authorize":
                    var code = "code-" + Guid.NewGuid().ToString("N");
                    _boxCodes.Add(code);
                    var reply = new Reply { Status = 302 };
                    reply.Headers["Location"] = r.Query["redirect_uri"] + "?code=" + code;
                    return reply;
                case "token":
                    var form = r.Form;
                    bool granted = form["grant_type"] == "authorization_code" ? _boxCodes.Remove(form["code"] ?? "")
                                 : form["grant_type"] == "refresh_token" && _boxRefreshTokens.Remove(form["refresh_token"] ?? "");
                    if (!granted) return Reply.Json(new JObject { ["error"] = "invalid_grant" }, 400);
                    var access = "box-access-" + Guid.NewGuid().ToString("N");
                    var refresh = "box-refresh-" + Guid.NewGuid().ToString("N");
                    _boxAccessTokens.Add(access);
                    _boxRefreshTokens.Add(refresh);
                    return Reply.Json(new JObject { ["access_token"] = access, ["refresh_token"] = refresh, ["expires_in"] = 3600, ["token_type"] = "bearer" });
                case "revoke":
                    _boxAccessTokens.Remove(r.Form["token"] ?? "");
                    return Reply.Json(new JObject());
            }
            return Reply.Text(404, "not found");
        }

        private Reply BoxAdd(string type, string name, string parentId, byte[] content)
        {
            BoxNode parent;
            if (parentId == null || !_boxItems.TryGetValue(parentId, out parent) || parent.Type != "folder") return BoxError(404, "not_found");
            if (BoxNameTaken(parentId, name, null)) return BoxError(409, "item_name_in_use");
            var node = new BoxNode { Id = (_boxNextId++).ToString(), Type = type, Name = name, ParentId = parentId, Content = content ?? new byte[0] };
            _boxItems[node.Id] = node;
            var json = BoxJson(node);
            return type == "file" ? Reply.Json(new JObject { ["total_count"] = 1, ["entries"] = new JArray(json) }, 201) : Reply.Json(json, 201);
        }

        private bool BoxNameTaken(string parentId, string name, string exceptId)
        {
            return _boxItems.Values.Any(i => i.ParentId == parentId && i.Id != exceptId && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private void BoxRemove(string id)
        {
            foreach (var child in _boxItems.Values.Where(i => i.ParentId == id).Select(i => i.Id).ToList()) BoxRemove(child);
            _boxItems.Remove(id);
        }

        private JObject BoxJson(BoxNode node)
        {
            var path = new JArray();
            for (var p = node.ParentId; p != null; p = _boxItems[p].ParentId)
            {
                path.AddFirst(new JObject { ["type"] = "folder", ["id"] = p, ["name"] = _boxItems[p].Name });
            }
            var json = new JObject
            {
                ["type"] = node.Type, ["id"] = node.Id, ["name"] = node.Name, ["size"] = node.Content.Length,
                ["created_at"] = node.Created, ["modified_at"] = node.Modified, ["owned_by"] = BoxUser,
                ["parent"] = node.ParentId == null ? null : new JObject { ["type"] = "folder", ["id"] = node.ParentId, ["name"] = _boxItems[node.ParentId].Name },
                ["path_collection"] = new JObject { ["total_count"] = path.Count, ["entries"] = path },
                ["permissions"] = new JObject
                {
                    ["can_download"] = true, ["can_upload"] = true, ["can_rename"] = node.Id != "0", ["can_delete"] = node.Id != "0",
                    ["can_share"] = true, ["can_set_share_access"] = true, ["can_comment"] = true
                }
            };
            if (node.Type == "file") json["lock"] = node.Lock;
            return json;
        }

        private static Reply BoxError(int status, string code)
        {
            return Reply.Json(new JObject { ["type"] = "error", ["status"] = status, ["code"] = code, ["message"] = code }, status);
        }
    }
}
