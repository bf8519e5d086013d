using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Updates the contents of a WildcatFile to the specified file
    /// </summary>
    public class WildcatUpdateContentRequest : RestRequest<JObject>
    {
        private readonly string _fileId;
        private readonly string _filePath;
        private readonly int _syncVersion;

        private const string _basePath = "api/items";

        /// <summary>
        /// Create a request to update a file's contents in wildcat
        /// </summary>
        /// <param name="fileId">Wildcat ID of the file</param>
        /// <param name="filePath">Local path of the new file contents</param>
        /// <param name="syncVersion">Current sync version of the file</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatUpdateContentRequest(string fileId, string filePath, int syncVersion, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _filePath = filePath;
            _syncVersion = syncVersion;
        }

        /// <summary>
        /// Targets the "contents" sub-path under the file id, the same path the download request
        /// reads with GET.
        /// </summary>
        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_fileId).AppendPath("contents").Url;

        internal override HttpMethod HttpMethod => HttpMethod.Post;

        protected override HttpContent CreateContent()
        {
            var content = new MultipartFormDataContent();
            try
            {
                // The caller's sync version goes as a text part next to the new content; pass the
                // SyncVersion last read for this file.
                content.AddStringConent(_syncVersion.ToString(), "syncVersion");
                content.AddFileContent(_filePath);
                return content;
            }
            catch
            {
                // If adding a part throws, the partly built content is disposed before rethrowing.
                content.Dispose();
                throw;
            }
        }


        /// <summary>
        /// The response is parsed as a WildcatFile, so callers can take its SyncVersion for the
        /// next update.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
