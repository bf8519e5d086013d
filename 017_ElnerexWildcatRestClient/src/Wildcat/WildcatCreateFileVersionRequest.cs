using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Creates a version for an existing wildcat file.
    /// </summary>
    public sealed class WildcatCreateFileVersionRequest : RestRequest<JObject>
    {
        private readonly string _fileId;
        private readonly string _description;

        private const string _basePath = "api/items/version";

        /// <summary>
        /// Create a request to create a file version.
        /// </summary>
        /// <param name="fileId">Wildcat id of the file to create a version for.</param>
        /// <param name="description">Description of the file version.</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatCreateFileVersionRequest(string fileId, string description, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            // A null description throws here, before any request is built. Backslashes are doubled
            // before quotes are escaped, so the backslash added for a quote is not doubled again.
            // Example: say "hi" becomes say \"hi\".
            _description = description.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// The file id goes in the path; the body carries only the description.
        /// </summary>
        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_fileId).Url;

        internal override HttpMethod HttpMethod => HttpMethod.Post;

        protected override HttpContent CreateContent()
        {
            var obj = new
            {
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
