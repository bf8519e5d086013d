using System.Net.Http;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Deletes the specified file and any version history associated with it
    /// </summary>
    public class WildcatDeleteFileRequest : RestRequest
    {
        private readonly string _fileId;

        private const string _basePath = "api/items";

        /// <summary>
        /// Create a request to delete a file (and associated version history)
        /// </summary>
        /// <param name="fileId">Wildcat id of the file to delete</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatDeleteFileRequest(string fileId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
        }

        /// <summary>
        /// Same URL as WildcatGetFileRequest; only the DELETE method distinguishes them. No
        /// response body is converted, since there is no ConvertResults override.
        /// </summary>
        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId);

        internal override HttpMethod HttpMethod => HttpMethod.Delete;
    }
}
