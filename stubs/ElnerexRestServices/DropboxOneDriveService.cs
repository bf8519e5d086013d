// Stands in for the Dropbox API v2 (dropbox/: oauth2/token with the refresh token, 2/files/get_metadata,
// rooted at a namespace by the Dropbox-API-Path-Root header) and for OneDrive upload sessions
// (onedrive/: POST sessions?name= opens one, PUT its URL with Content-Range appends, the last range
// gives the item; GET tells the ranges still expected). Folders, files and sessions kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Elnerex.RestServices
{
    public partial class RestServicesServer
    {
        public const string DropboxRefreshToken = "dropbox-refresh-1";
        public const string DropboxTeamNamespace = "ns-team";

        private readonly HashSet<string> _dropboxAccessTokens = new HashSet<string>();

        /// <summary>Paths by namespace ("" is the user's own): folders end in "/".</summary>
        private readonly Dictionary<string, List<string>> _dropboxPaths = new Dictionary<string, List<string>>
        {
            { "", new List<string> { "/Maps/", "/Maps/Plan.mmap" } },
            { DropboxTeamNamespace, new List<string> { "/Team Maps/" } }
        };

        private class UploadSessionState { public string Name; public List<byte> Bytes = new List<byte>(); public long Total = -1; }
        private readonly Dictionary<string, UploadSessionState> _uploadSessions = new Dictionary<string, UploadSessionState>();

        /// <summary>Files uploaded through OneDrive upload sessions, by name.</summary>
        public Dictionary<string, byte[]> OneDriveFiles { get; } = new Dictionary<string, byte[]>();

        private Reply Dropbox(Request r, string path)
        {
            if (path == "oauth2/token")
            {
                if (r.Form["grant_type"] != "refresh_token" || r.Form["refresh_token"] != DropboxRefreshToken)
                    return Reply.Json(new JObject { ["error"] = "invalid_grant" }, 400);
                var access = "dropbox-access-" + Guid.NewGuid().ToString("N");
                _dropboxAccessTokens.Add(access);
                return Reply.Json(new JObject { ["access_token"] = access, ["token_type"] = "bearer", ["expires_in"] = 14400 });
            }
            if (!(r.Authorization ?? "").StartsWith("Bearer ") || !_dropboxAccessTokens.Contains(r.Authorization.Substring(7)))
                return Reply.Json(new JObject { ["error_summary"] = "invalid_access_token/", ["error"] = new JObject { [".tag"] = "invalid_access_token" } }, 401);
            var root = r.Headers["Dropbox-API-Path-Root"];
            var ns = root == null ? "" : (string)JObject.Parse(root)["namespace_id"];
            List<string> paths;
            if (!_dropboxPaths.TryGetValue(ns, out paths))
                return Reply.Json(new JObject { ["error_summary"] = "invalid_root/", ["error"] = new JObject { [".tag"] = "invalid_root" } }, 422);
            if (path == "2/files/get_metadata" && r.Method == "POST")
            {
                var wanted = (string)r.Json["path"];
                var found = paths.FirstOrDefault(p => string.Equals(p.TrimEnd('/'), wanted, StringComparison.OrdinalIgnoreCase));
                if (found == null)
                    return Reply.Json(new JObject { ["error_summary"] = "path/not_found/", ["error"] = new JObject { [".tag"] = "path", ["path"] = new JObject { [".tag"] = "not_found" } } }, 409);
                var display = found.TrimEnd('/');
                return Reply.Json(new JObject
                {
                    [".tag"] = found.EndsWith("/") ? "folder" : "file", ["id"] = "id:" + Math.Abs(display.GetHashCode()), ["name"] = display.Split('/').Last(),
                    ["path_lower"] = display.ToLowerInvariant(), ["path_display"] = display
                });
            }
            return Reply.Text(404, "not found");
        }

        private Reply OneDrive(Request r, string path)
        {
            if (path == "sessions" && r.Method == "POST")
            {
                var id = Guid.NewGuid().ToString("N");
                _uploadSessions[id] = new UploadSessionState { Name = r.Query["name"] };
                return Reply.Json(new JObject { ["uploadUrl"] = BaseUrl + "onedrive/upload/" + id, ["nextExpectedRanges"] = new JArray("0-") });
            }
            UploadSessionState session;
            if (!path.StartsWith("upload/") || !_uploadSessions.TryGetValue(path.Substring(7), out session))
                return Reply.Json(new JObject { ["error"] = new JObject { ["code"] = "uploadSessionNotFound", ["message"] = "No such upload session" } }, 404);
            if (r.Method == "PUT")
            {
                // Content-Range: bytes begin-end/total
                var range = (r.Headers["Content-Range"] ?? "").Replace("bytes ", "").Split('-', '/');
                if (range.Length != 3 || long.Parse(range[0]) != session.Bytes.Count)
                    return Reply.Json(new JObject { ["error"] = new JObject { ["code"] = "invalidRange", ["message"] = "Unexpected range" } }, 416);
                session.Total = long.Parse(range[2]);
                session.Bytes.AddRange(r.Body);
                if (session.Bytes.Count < session.Total)
                    return Reply.Json(new JObject { ["nextExpectedRanges"] = new JArray(session.Bytes.Count + "-") }, 202);
                OneDriveFiles[session.Name] = session.Bytes.ToArray();
                _uploadSessions.Remove(path.Substring(7));
                return Reply.Json(new JObject { ["id"] = "od-" + Guid.NewGuid().ToString("N").Substring(0, 8), ["name"] = session.Name, ["size"] = session.Total }, 201);
            }
            return Reply.Json(new JObject { ["nextExpectedRanges"] = new JArray(session.Bytes.Count + "-") });
        }
    }
}
