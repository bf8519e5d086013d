/*
 * Sets and removes tags on one file or folder. Both requests target api/items/{fileId}/tags and
 * send the tag list as a JSON body: setting uses POST and removing uses PUT, so the verb is the
 * only difference between them. Neither defines a result conversion.
 */
using System.Collections.Generic;
using System.Net.Http;
using Elnerex.IO.Utilities;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// POST
    ///   api/items/{fileId}/tags
    ///   ( The body is an array of strings, each of which represents a tag.)
    /// </summary>
    public sealed class WildcatSetTagsRequest : RestRequest
    {
        private readonly string _fileId;
        /// <summary>
        /// The caller's list is stored by reference and serialized only in CreateContent, so any
        /// changes made to it before the body is built are sent.
        /// </summary>
        private readonly List<string> _tags;
        public WildcatSetTagsRequest(string fileId, List<string> tags, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _tags = tags;
        }

        private const string _basePath = "api/items";

        internal override HttpMethod HttpMethod => HttpMethod.Post;

        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId).AppendPath("tags");


        protected override HttpContent CreateContent()
        {
            return HttpContentUtilities.CreateJsonContent(_tags);
        }
    }

    public sealed class WildcatRemoveTagsRequest : RestRequest
    {
        private readonly string _fileId;
        private readonly List<string> _tags;
        public WildcatRemoveTagsRequest(string fileId, List<string> tags, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _tags = tags;
        }

        private const string _basePath = "api/items";

        internal override HttpMethod HttpMethod => HttpMethod.Put;

        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId).AppendPath("tags");


        protected override HttpContent CreateContent()
        {
            // The stored list is serialized as is, in the same way as in WildcatSetTagsRequest.
            return HttpContentUtilities.CreateJsonContent(_tags);
        }
    }
}
