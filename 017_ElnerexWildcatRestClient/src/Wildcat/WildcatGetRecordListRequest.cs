/*
 * Base for GET requests that list one kind of record under a parent folder. The subclass names the
 * record type for the query and builds each record from a JSON object, while this class assembles
 * the URL and maps the response array.
 */
using System.Net.Http;
using Elnerex.IO.Utilities;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public abstract class WildcatGetRecordListRequest<T> : RestRequest<JArray> where T : WildcatRecord
    {
        private readonly string _parentFolderId;
        private readonly bool _showDeleted;

        protected WildcatGetRecordListRequest(string parentFolderId, bool showDeleted = false, RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            _parentFolderId = parentFolderId;
            _showDeleted = showDeleted;
        }

        protected abstract T CreateRecord(JObject jObject);

        protected abstract string RecordType { get; }
        private const string _basePath = "api/items";
        internal override string Url

        {
            get
            {
                // The URL is rebuilt on every read, with query items in a fixed order: parentId,
                // then type, then showDeleted only when requested. A folder list with deleted
                // items, for example, gives parentId, type=folder, showDeleted=true. Only parentId
                // is passed convertNullOrEmptyValue.
                var builder = new UrlQueryBuilder(_basePath)
                              .AppendQueryItem("parentId", _parentFolderId, convertNullOrEmptyValue: true)
                              .AppendQueryItem("type", RecordType);

                if (_showDeleted)
                {
                    builder.AppendQueryItem("showDeleted", "true");
                }
                return builder.Url;
            }
        }

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        internal override object ConvertResults(JArray jArray)
        {
            return jArray.JObjectsToList(CreateRecord);
        }
    }
}
