/*
 * Reads the tags of one file or folder with a GET to api/items/{fileId}/tags and turns the JSON
 * array response into a list of strings.
 */
using System.Net.Http;
using Elnerex.IO.Utilities;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// GET
    ///   api/items/{fileId}/tags
    ///   Returns an array of strings representing the tags for the targeted file or folder.
    /// </summary>
    public sealed class WildcatGetTagsRequest : RestRequest<JArray>
    {
        private readonly string _fileId;
        public WildcatGetTagsRequest(string fileId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
        }

        private const string _basePath = "api/items";

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId).AppendPath("tags");


        /// <summary>
        /// The list is returned typed as object, so callers must cast it back to
        /// List&lt;string&gt;.
        /// </summary>
        internal override object ConvertResults(JArray jArray)
        {
            var tags = jArray.JTokensToList<string>();
            return tags;
        }
    }
}
