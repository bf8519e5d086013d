/*
 * Renames a folder. WildcatRenameRecordRequest sends the PUT with the new name, and this class
 * turns the returned JSON object into a WildcatFolder.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public sealed class WildcatRenameFolderRequest : WildcatRenameRecordRequest
    {
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFolder(jObject);
        }

        public WildcatRenameFolderRequest(string fileId, string newName, RestRequestCallbacks callbacks = null) : base(fileId, newName, callbacks)
        {
        }


    }
}
