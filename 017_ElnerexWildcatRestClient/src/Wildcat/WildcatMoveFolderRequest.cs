/*
 * Moves a folder by supplying the "move" operation and building the returned record as a
 * WildcatFolder. WildcatMoveRecordRequest sends the PUT and picks the first result.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public sealed class WildcatMoveFolderRequest : WildcatMoveRecordRequest<WildcatFolder>
    {
        public WildcatMoveFolderRequest(string folderId, string newFolderName, string newParentFolderId,
            RestRequestCallbacks callbacks = null) : base(folderId, newFolderName, newParentFolderId, callbacks)
        {
        }

        protected override string Operation => "move";

        protected override WildcatFolder CreateRecord(JObject jObject)
        {
            return new WildcatFolder(jObject);
        }
    }
}
