using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Deletes the specified version of a file.
    /// </summary>
    public sealed class WildcatDeleteFileVersionRequest : RestRequest
    {
        private readonly string _versionId;

        private const string _basePath = "api/items/version";

        /// <summary>
        /// Create a request to delete a wildcat file version
        /// </summary>
        /// <param name="versionId">Wildcat id of the version to delete</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatDeleteFileVersionRequest(string versionId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _versionId = versionId;
        }

        /// <summary>
        /// Only the version id addresses the version; no file id is sent. No response body is
        /// converted.
        /// </summary>
        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_versionId).Url;

        internal override HttpMethod HttpMethod => HttpMethod.Delete;
    }
}
