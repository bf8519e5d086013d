using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Gets the list of files contained in the specified wildcat folder.
    /// </summary>
    public class WildcatGetFileListRequest : WildcatGetRecordListRequest<WildcatFile>
    {
        /// <summary>
        /// Create a request to get the list of files contained in a folder.
        /// </summary>
        /// <param name="parentFolderId">Wildcat id of the folder</param>
        /// <param name="showDeleted">Whether to include deleted files in the list</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatGetFileListRequest(string parentFolderId, bool showDeleted = false, RestRequestCallbacks callbacks = null) : 
            base(parentFolderId, showDeleted, callbacks)
        {
        }

        /// <summary>
        /// Each entry in the returned list is parsed as a WildcatFile.
        /// </summary>
        protected override WildcatFile CreateRecord(JObject jObject)
        {
            return new WildcatFile(jObject);
        }

        /// <summary>
        /// The base list request receives "file" here; the showDeleted flag is passed through
        /// unchanged.
        /// </summary>
        protected override string RecordType => "file";
    }
}
