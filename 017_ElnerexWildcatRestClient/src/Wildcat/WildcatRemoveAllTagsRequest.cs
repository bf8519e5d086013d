/*
 * Clears every tag of one file or folder with a DELETE to api/items/{fileId}/tags, the same URL
 * the get and set tag requests use. It defines no request body and no result conversion.
 */
using System.Net.Http;
using Elnerex.IO.Utilities;
using Elnerex.Wildcat.RestClient.WildcatRest;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// DELETE
    ///  api/items/{fileId}/tags
    /// Removes all tags for the targeted file or folder.
    /// </summary>
    public sealed class WildcatRemoveAllTagsRequest : RestRequest
    {
        private readonly string _fileId;
        public WildcatRemoveAllTagsRequest(string fileId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
        }

        private const string _basePath = "api/items";

        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId).AppendPath("tags");


        internal override HttpMethod HttpMethod => HttpMethod.Delete;
    }
}
