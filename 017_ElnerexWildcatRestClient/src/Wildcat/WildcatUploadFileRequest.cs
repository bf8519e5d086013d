using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Uploads a file to wildcat.
    /// </summary>
    public class WildcatUploadFileRequest : RestRequest<JObject>
    {
        private readonly string _folderId;
        private readonly string _filePath;
        private readonly string _targetFileName;

        private const string _basePath = "api/items";

        /// <summary>
        /// Create a request to upload a file
        /// </summary>
        /// <param name="folderId">Wildcat folder id to upload the file to</param>
        /// <param name="filePath">Local path of the file to upload</param>
        /// <param name="targetFileName">Optional. The name for the file in wildcat can be specified. Not specifying will use file name from file path</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatUploadFileRequest(string folderId, string filePath, string targetFileName, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _folderId = folderId;
            _filePath = filePath;
            _targetFileName = targetFileName;
        }

        /// <summary>
        /// Posts to the bare collection path; the target folder travels in the body as "parentId",
        /// not in the URL.
        /// </summary>
        internal override string Url => _basePath;

        internal override HttpMethod HttpMethod => HttpMethod.Post;

        /// <summary>
        /// Multipart body: parent folder id, the fixed "type" value "file", then the file content
        /// from _filePath.
        /// </summary>
        protected override HttpContent CreateContent()
        {
            var content = new MultipartFormDataContent();
            try
            {
                content.AddStringConent(_folderId, "parentId");
                content.AddStringConent("file", "type");
                content.AddFileContent(_filePath);

                // A null or empty target name sends no "name" part, so the name from the file path
                // is used.
                if (!string.IsNullOrEmpty(_targetFileName))
                {
                    content.AddStringConent(_targetFileName, "name");
                }  

                return content;
            }
            catch
            {
                // If adding any part throws, the partly built content is disposed before
                // rethrowing; on success the returned content passes to the caller.
                content.Dispose();
                throw;
            }
        }

        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
