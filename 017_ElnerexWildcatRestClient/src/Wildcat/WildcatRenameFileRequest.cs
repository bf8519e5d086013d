using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Renames a file in wildcat to the specified new name.
    /// </summary>
    public class WildcatRenameFileRequest : WildcatRenameRecordRequest
    {
        /// <summary>
        /// Create a request to rename a file in wildcat.
        /// </summary>
        /// <param name="fileId">Wildcat id of the file to rename</param>
        /// <param name="newName">New name for the specified file</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatRenameFileRequest(string fileId, string newName, RestRequestCallbacks callbacks = null) : 
            base(fileId, newName, callbacks)
        {
        }

        /// <summary>
        /// URL, method and body come from WildcatRenameRecordRequest; this override only makes the
        /// returned record a WildcatFile.
        /// </summary>
        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
