/*
 * Lists folders by fixing the query's record type to "folder" and building a WildcatFolder from
 * each returned JSON object; URL building and array handling come from
 * WildcatGetRecordListRequest.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public class WildcatGetFolderListRequest : WildcatGetRecordListRequest<WildcatFolder>
    {
        public WildcatGetFolderListRequest(string parentFolderId, bool showDeleted = false,
            RestRequestCallbacks callbacks = null) : base(parentFolderId, showDeleted, callbacks)
        {
        }

        protected override WildcatFolder CreateRecord(JObject jObject)
        {
            return new WildcatFolder(jObject);
        }

        protected override string RecordType => "folder";
    }
}
