using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Changes the description of a previously saved wildcat file version.
    /// </summary>
    public sealed class WildcatChangeVersionDescriptionRequest : RestRequest<JObject>
    {
        private readonly string _fileId;
        private readonly string _versionId;
        private readonly string _description;
        
        private const string _basePath = "api/items/version";

        /// <summary>
        /// Create a request to change a description.
        /// </summary>
        /// <param name="fileId">Wildcat id of the file containing the version to modify</param>
        /// <param name="versionId">Wildcat id of the version to modify</param>
        /// <param name="description">New description of the version.</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatChangeVersionDescriptionRequest(string fileId, string versionId, string description, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _versionId = versionId;
            // A null description throws here. The escaping order matches
            // WildcatCreateFileVersionRequest: backslashes first, then quotes.
            _description = description.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Unlike the create request, both ids travel in the JSON body, and the URL is the bare
        /// version path.
        /// </summary>
        internal override string Url => _basePath;

        internal override HttpMethod HttpMethod => HttpMethod.Put;

        protected override HttpContent CreateContent()
        {
            var obj = new
            {
                fileId = _fileId,
                versionId = _versionId,
                versionDescription = _description
            };

            return HttpContentUtilities.CreateJsonContent(obj, false);
        }

        /// <summary>
        /// The response is parsed as a WildcatFileVersion.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFileVersion(jObject);
        }
    }
}
