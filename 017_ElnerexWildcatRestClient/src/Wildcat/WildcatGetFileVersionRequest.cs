using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Gets information about a specific file version
    /// </summary>
    public sealed class WildcatGetFileVersionRequest : RestRequest<JObject>
    {
        private readonly string _fileId;
        private readonly string _versionId;

        /// <summary>
        /// Unlike the other version requests, the base is "api/items", and "version" is inserted
        /// between the file id and the version id.
        /// </summary>
        private const string _basePath = "api/items";
        
        /// <summary>
        /// Create a request to get the file version record.
        /// </summary>
        /// <param name="fileId">Wildcat id of the file the version is located in</param>
        /// <param name="versionId">Wildcat id of the version to query</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatGetFileVersionRequest(string fileId, string versionId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _versionId = versionId;
        }

        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_fileId, "version", _versionId).Url;

        internal override HttpMethod HttpMethod => HttpMethod.Get;
        
        /// <summary>
        /// The response is parsed as a WildcatFileVersion.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFileVersion(jObject);
        }
    }
}
