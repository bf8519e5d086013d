using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Gets an individual file from Wildcat based on the file id
    /// </summary>
    public class WildcatGetFileRequest : RestRequest<JObject>
    {
        private readonly string _fileId;

        private const string _basePath = "api/items";

        /// <summary>
        /// Create a request to get a single file record from wildcat.
        /// </summary>
        /// <param name="fileId">Wildcat id of the file to get the record for</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatGetFileRequest(string fileId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
        }

        /// <summary>
        /// The record is addressed by id alone. WildcatDeleteFileRequest uses the same URL, and
        /// only the HTTP method tells them apart.
        /// </summary>
        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId);

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        /// <summary>
        /// The response is parsed as a WildcatFile, so the record must carry the file fields.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
