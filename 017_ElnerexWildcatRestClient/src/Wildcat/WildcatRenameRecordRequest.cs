/*
 * Base for renames. It sends a PUT to api/items/{recordId} with a JSON body holding only the new
 * name, and leaves turning the returned object into a typed record to subclasses such as
 * WildcatRenameFolderRequest.
 */
using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// PUT 
    ///   api/items/{recordId}
    ///   &quot;name&quot; = New Name for this item
    /// </summary>
    public abstract class WildcatRenameRecordRequest : RestRequest<JObject>
    {

        protected WildcatRenameRecordRequest(string recordId, string newName, RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            _recordId = recordId;
            _newName = newName;
        }

        private readonly string _recordId;
        private readonly string _newName;
        private const string _basePath = "api/items";
        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_recordId).Url;

        internal override HttpMethod HttpMethod => HttpMethod.Put;

        protected override HttpContent CreateContent()
        {

            // Only "name" is sent, so no other field of the item is part of the request.
            return HttpContentUtilities.CreateJsonContent(new { name = _newName });

        }
    }
}
