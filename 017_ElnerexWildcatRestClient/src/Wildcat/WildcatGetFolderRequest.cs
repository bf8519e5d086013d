using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Gets the record for a specific folder
    /// </summary>
    public sealed class WildcatGetFolderRequest : RestRequest<JObject>
    {
        private readonly string _folderId;
        private readonly bool _countDeletedItems;

        private const string _basePath = "api/items";

        /// <summary>
        /// Create a request to get a folder.
        /// </summary>
        /// <param name="folderId">Wildcat id of the folder to query</param>
        /// <param name="countDeletedItems">Whether or not to include deleted files/folders in the filecount/foldercount</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatGetFolderRequest(string folderId, bool countDeletedItems, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _folderId = folderId;
            _countDeletedItems = countDeletedItems;
        }

        internal override string Url
        {
            get
            {
                var builder = new UrlQueryBuilder(_basePath).AppendPath(_folderId);
                // showDeleted=true is added only when deleted items should be counted; otherwise
                // the query item is left out rather than sent as false. The flag affects FileCount
                // and SubFolderCount.
                if (_countDeletedItems)
                    builder.AppendQueryItem("showDeleted", "true");

                return builder.Url;
            }
        }

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        /// <summary>
        /// The response is parsed as a WildcatFolder, which requires fileCount and subFolderCount
        /// in the record.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFolder(jObject);
        }
    }
}
