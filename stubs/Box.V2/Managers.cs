// Stands in for the Box.V2 SDK: the files, folders and users calls 017's BoxPlace makes, each one
// request of the Box REST API (2.0/files, 2.0/folders, 2.0/users/me, api/2.0/files/content).
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Box.V2.Models;
using Newtonsoft.Json.Linq;

namespace Box.V2.Managers
{
    public class BoxFilesManager
    {
        private readonly BoxRequest _request;

        internal BoxFilesManager(BoxRequest request)
        {
            _request = request;
        }

        public Task<BoxFile> GetInformationAsync(string id, IEnumerable<string> fields = null)
        {
            return _request.SendAsync<BoxFile>(HttpMethod.Get, _request.Api("files/" + id, fields));
        }

        public async Task<BoxFile> UploadAsync(BoxFileRequest fileRequest, Stream stream, IEnumerable<string> fields = null)
        {
            var attributes = new JObject { ["name"] = fileRequest.Name, ["parent"] = new JObject { ["id"] = fileRequest.Parent?.Id } };
            var result = await _request.SendAsync<BoxCollection<BoxFile>>(HttpMethod.Post, _request.Upload("files/content", fields),
                                                                         () => Multipart(attributes, stream, fileRequest.Name));
            return result.Entries[0];
        }

        public async Task<BoxFile> UploadNewVersionAsync(string fileName, string fileId, Stream stream, IEnumerable<string> fields = null)
        {
            var attributes = new JObject();
            if (fileName != null) attributes["name"] = fileName;
            var result = await _request.SendAsync<BoxCollection<BoxFile>>(HttpMethod.Post, _request.Upload("files/" + fileId + "/content", fields),
                                                                         () => Multipart(attributes, stream, fileName ?? "file"));
            return result.Entries[0];
        }

        public async Task<Stream> DownloadAsync(string id)
        {
            var response = await _request.SendRawAsync<Stream>(HttpMethod.Get, _request.Api("files/" + id + "/content"));
            return await response.Content.ReadAsStreamAsync();
        }

        /// <summary>
        /// Sets the lock; the answer carries the lock now on the file.
        /// </summary>
        public async Task<BoxCollection<BoxFileLock>> UpdateLockAsync(BoxFileLockRequest lockRequest, string id)
        {
            var file = await _request.SendAsync<BoxFile>(HttpMethod.Put, _request.Api("files/" + id, new[] { "lock" }),
                                                         () => BoxRequest.Json(new JObject { ["lock"] = new JObject { ["type"] = "lock", ["is_download_prevented"] = lockRequest.Lock?.IsDownloadPrevented ?? false } }));
            var result = new BoxCollection<BoxFileLock>();
            if (file.Lock != null)
            {
                result.Entries.Add(file.Lock);
            }
            result.TotalCount = result.Entries.Count;
            return result;
        }

        public async Task<bool> UnLock(string id)
        {
            var file = await _request.SendAsync<BoxFile>(HttpMethod.Put, _request.Api("files/" + id, new[] { "lock" }),
                                                         () => BoxRequest.Json(new JObject { ["lock"] = null }));
            return file.Lock == null;
        }

        public Task<BoxCollection<BoxCollaboration>> GetCollaborationsCollectionAsync(string id, string marker = null, int? limit = null,
                                                                                     IEnumerable<string> fields = null, bool autoPaginate = false)
        {
            return _request.SendAsync<BoxCollection<BoxCollaboration>>(HttpMethod.Get, _request.Api("files/" + id + "/collaborations", fields));
        }

        public Task<bool> DeleteAsync(string id)
        {
            return _request.SendAsync<bool>(HttpMethod.Delete, _request.Api("files/" + id));
        }

        public Task<BoxFile> UpdateInformationAsync(BoxFileRequest fileRequest)
        {
            return _request.SendAsync<BoxFile>(HttpMethod.Put, _request.Api("files/" + fileRequest.Id), () => BoxRequest.Json(fileRequest));
        }

        private static HttpContent Multipart(JObject attributes, Stream stream, string fileName)
        {
            var content = new MultipartFormDataContent();
            content.Add(new StringContent(attributes.ToString()), "attributes");
            content.Add(new StreamContent(stream), "file", fileName);
            return content;
        }
    }

    public class BoxFoldersManager
    {
        private readonly BoxRequest _request;

        internal BoxFoldersManager(BoxRequest request)
        {
            _request = request;
        }

        public Task<BoxFolder> GetInformationAsync(string id, IEnumerable<string> fields = null)
        {
            return _request.SendAsync<BoxFolder>(HttpMethod.Get, _request.Api("folders/" + id, fields));
        }

        public Task<BoxCollection<BoxItem>> GetFolderItemsAsync(string id, int limit, int offset = 0, IEnumerable<string> fields = null)
        {
            return _request.SendAsync<BoxCollection<BoxItem>>(HttpMethod.Get, _request.Api("folders/" + id + "/items", fields, "limit=" + limit + "&offset=" + offset));
        }

        public Task<BoxFolder> CreateAsync(BoxFolderRequest folderRequest, IEnumerable<string> fields = null)
        {
            return _request.SendAsync<BoxFolder>(HttpMethod.Post, _request.Api("folders", fields), () => BoxRequest.Json(folderRequest));
        }

        public Task<BoxFolder> UpdateInformationAsync(BoxFolderRequest folderRequest)
        {
            return _request.SendAsync<BoxFolder>(HttpMethod.Put, _request.Api("folders/" + folderRequest.Id), () => BoxRequest.Json(folderRequest));
        }

        public Task<bool> DeleteAsync(string id, bool recursive = false)
        {
            return _request.SendAsync<bool>(HttpMethod.Delete, _request.Api("folders/" + id, null, "recursive=" + (recursive ? "true" : "false")));
        }
    }

    public class BoxUsersManager
    {
        private readonly BoxRequest _request;

        internal BoxUsersManager(BoxRequest request)
        {
            _request = request;
        }

        public Task<BoxUser> GetCurrentUserInformationAsync(IEnumerable<string> fields = null)
        {
            return _request.SendAsync<BoxUser>(HttpMethod.Get, _request.Api("users/me", fields));
        }
    }
}
