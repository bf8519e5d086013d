// Stands in for the Wildcat file store: users, a folder tree of files and folders, their contents,
// tags and versions, kept in memory. Paths are those of the 017 Wildcat requests under api/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Elnerex.RestServices
{
    public partial class RestServicesServer
    {
        public const string UserId = "user@example.org";
        public const string Password = "secret";
        public const string RootFolderId = "root";

        private string _session;
        private int _nextId = 1;
        private readonly Dictionary<string, JObject> _items = new Dictionary<string, JObject>();
        private readonly Dictionary<string, byte[]> _contents = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, JObject> _versions = new Dictionary<string, JObject>();

        /// <summary>The stored records, by id (files and folders), for checks.</summary>
        public IReadOnlyDictionary<string, JObject> Items => _items;

        public byte[] GetContent(string id) => _contents[id];

        private void SeedWildcat()
        {
            _items[RootFolderId] = NewRecord(RootFolderId, null, "Root", "folder");
        }

        private JObject NewRecord(string id, string parentId, string name, string type)
        {
            var record = new JObject
            {
                ["id"] = id, ["parentId"] = parentId, ["accountRefId"] = "acc1",
                ["parentPath"] = parentId == null ? "/" : "/" + (string)_items[parentId]["name"],
                ["name"] = name, ["type"] = type, ["createdBy"] = UserId, ["modifiedBy"] = UserId,
                ["softDeleted"] = false, ["size"] = 0L, ["createdDate"] = Now, ["modifiedDate"] = Now,
                ["permissions"] = new JArray("read", "write"), ["veto"] = new JArray(), ["tags"] = new JArray()
            };
            if (type == "file")
            {
                record["contentUrl"] = "api/items/" + id + "/contents";
                record["checkedOut"] = false;
                record["syncVersion"] = 1;
            }
            return record;
        }

        private JObject Folder(JObject record)
        {
            var copy = (JObject)record.DeepClone();
            if ((string)record["type"] == "folder")
            {
                copy["fileCount"] = _items.Values.Count(i => (string)i["parentId"] == (string)record["id"] && (string)i["type"] == "file");
                copy["subFolderCount"] = _items.Values.Count(i => (string)i["parentId"] == (string)record["id"] && (string)i["type"] == "folder");
            }
            return copy;
        }

        private Reply Wildcat(Request r, string path)
        {
            var seg = path.Split('/');
            if (seg[0] == "authenticate")
            {
                if (r.Method == "DELETE")
                {
                    _session = null;
                    return Reply.Json(new JObject());
                }
                var body = (JObject)r.Json;
                if ((string)body["userid"] != UserId || (string)body["password"] != Password)
                {
                    return Reply.Text(401, "1001");
                }
                _session = Guid.NewGuid().ToString("N");
                var user = User();
                user["mjSessionId"] = _session;
                user["accounts"] = new JArray(new JObject { ["accountRefId"] = "acc1", ["accountName"] = "Team", ["accountRole"] = "owner" });
                var reply = Reply.Json(user);
                reply.Headers["Set-Cookie"] = "mjSessionId=" + _session + "; path=/";
                return reply;
            }
            if (_session == null || r.Cookie != _session)
            {
                return Reply.Text(401, "1002");
            }
            if (seg[0] == "users")
            {
                return seg.Length > 1 ? Reply.Json(User()) : Reply.Json(new JArray(User()));
            }
            if (seg[0] != "items") return Reply.Text(404, "");
            if (seg.Length > 1 && seg[1] == "version") return Versions(r, seg.Skip(2).ToArray());

            if (seg.Length == 1)
            {
                switch (r.Method)
                {
                    case "GET":
                        string parentId = r.Query["parentId"] == "null" ? RootFolderId : r.Query["parentId"];
                        bool showDeleted = r.Query["showDeleted"] == "true";
                        return Reply.Json(new JArray(_items.Values
                            .Where(i => (string)i["parentId"] == parentId && (string)i["type"] == r.Query["type"] && (showDeleted || !(bool)i["softDeleted"]))
                            .Select(Folder)));
                    case "POST":
                        return r.ContentType.StartsWith("multipart") ? Upload(r) : CreateFolder(r);
                    case "PUT":
                        return MoveOrCopy((JObject)r.Json);
                }
            }

            JObject item;
            if (!_items.TryGetValue(seg[1], out item)) return Reply.Text(404, "");
            string id = seg[1];
            if (seg.Length == 2)
            {
                switch (r.Method)
                {
                    case "GET": return Reply.Json(Folder(item));
                    case "PUT":
                        item["name"] = (string)r.Json["name"];
                        item["modifiedDate"] = Now;
                        return Reply.Json(Folder(item));
                    case "DELETE":
                        _items.Remove(id);
                        _contents.Remove(id);
                        return Reply.Json(new JObject());
                }
            }
            if (seg[2] == "contents")
            {
                if (r.Method == "GET") return Reply.Bytes(_contents[id]);
                var parts = r.Multipart();
                if (int.Parse(Encoding.UTF8.GetString(parts["syncVersion"])) != (int)item["syncVersion"]) return Reply.Text(409, "1009");
                SetContent(item, parts["contents"]);
                return Reply.Json(Folder(item));
            }
            if (seg[2] == "tags")
            {
                var tags = (JArray)item["tags"];
                switch (r.Method)
                {
                    case "GET": return Reply.Json(tags);
                    case "DELETE": item["tags"] = new JArray(); break;
                    case "POST":
                        foreach (var t in (JArray)r.Json) if (!tags.Any(x => (string)x == (string)t)) tags.Add(t);
                        break;
                    case "PUT":
                        var remove = ((JArray)r.Json).Select(t => (string)t).ToList();
                        item["tags"] = new JArray(tags.Where(t => !remove.Contains((string)t)));
                        break;
                }
                return Reply.Json(new JObject());
            }
            if (seg[2] == "version" && seg.Length == 4)
            {
                JObject version;
                return _versions.TryGetValue(seg[3], out version) ? Reply.Json(version) : Reply.Text(404, "");
            }
            return Reply.Text(404, "");
        }

        private JObject User()
        {
            return new JObject { ["userRefId"] = "u1", ["emailAddress"] = UserId, ["displayName"] = "Test User", ["firstName"] = "Test", ["lastName"] = "User" };
        }

        private void SetContent(JObject item, byte[] content)
        {
            _contents[(string)item["id"]] = content;
            item["size"] = (long)content.Length;
            item["syncVersion"] = (int)item["syncVersion"] + 1;
            item["modifiedDate"] = Now;
        }

        private Reply CreateFolder(Request r)
        {
            var form = r.Form;
            if (!_items.ContainsKey(form["parentId"])) return Reply.Text(404, "");
            var folder = NewRecord("f" + _nextId++, form["parentId"], form["name"], "folder");
            _items[(string)folder["id"]] = folder;
            return Reply.Json(Folder(folder));
        }

        private Reply Upload(Request r)
        {
            var parts = r.Multipart();
            string parentId = Encoding.UTF8.GetString(parts["parentId"]);
            if (!_items.ContainsKey(parentId)) return Reply.Text(404, "");
            string name = parts.ContainsKey("name") ? Encoding.UTF8.GetString(parts["name"]) : "upload";
            var file = NewRecord("i" + _nextId++, parentId, name, "file");
            _items[(string)file["id"]] = file;
            _contents[(string)file["id"]] = parts["contents"];
            file["size"] = (long)parts["contents"].Length;
            return Reply.Json(file);
        }

        private Reply MoveOrCopy(JObject body)
        {
            var result = new JArray();
            var ids = (JArray)body["ids"];
            var names = (JArray)body["newItemNames"];
            for (int n = 0; n < ids.Count; n++)
            {
                var source = _items[(string)ids[n]];
                var target = (string)body["operation"] == "copy" ? (JObject)source.DeepClone() : source;
                if ((string)body["operation"] == "copy")
                {
                    target["id"] = "i" + _nextId++;
                    _items[(string)target["id"]] = target;
                    _contents[(string)target["id"]] = _contents[(string)source["id"]];
                }
                target["parentId"] = (string)body["parentId"];
                target["parentPath"] = "/" + (string)_items[(string)body["parentId"]]["name"];
                if (!string.IsNullOrEmpty((string)names[n])) target["name"] = names[n];
                result.Add(Folder(target));
            }
            return Reply.Json(result);
        }

        private Reply Versions(Request r, string[] seg)
        {
            JObject version;
            if (r.Method == "POST")
            {
                var file = _items[seg[0]];
                var versionId = "v" + _nextId++;
                version = new JObject
                {
                    ["fileId"] = seg[0], ["versionId"] = versionId,
                    ["versionNumber"] = (_versions.Values.Count(v => (string)v["fileId"] == seg[0]) + 1).ToString(),
                    ["versionDescription"] = (string)r.Json["versionDescription"], ["versionCreatedBy"] = UserId, ["versionCreatedDate"] = Now
                };
                _versions[versionId] = version;
                _contents[versionId] = _contents[seg[0]];
                return Reply.Json(version);
            }
            if (r.Method == "PUT" && seg.Length == 0)
            {
                version = _versions[(string)r.Json["versionId"]];
                version["versionDescription"] = (string)r.Json["versionDescription"];
                return Reply.Json(version);
            }
            if (r.Method == "PUT" && seg[0] == "promote")
            {
                var file = _items[seg[1]];
                if (!_versions.ContainsKey(seg[2])) return Reply.Text(404, "");
                SetContent(file, _contents[seg[2]]);
                return Reply.Json(file);
            }
            if (!_versions.TryGetValue(seg[0], out version)) return Reply.Text(404, "");
            if (r.Method == "DELETE")
            {
                _versions.Remove(seg[0]);
                return Reply.Json(new JObject());
            }
            return Reply.Bytes(_contents[seg[0]]);
        }
    }
}
