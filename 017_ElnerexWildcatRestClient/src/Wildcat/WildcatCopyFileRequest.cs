using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Copies the specified file into the new parent folder and optionally renames the file.
    /// </summary>
    public sealed class WildcatCopyFileRequest : WildcatMoveRecordRequest<WildcatFile>
    {
        /// <summary>
        /// Create a request to copy a file
        /// </summary>
        /// <param name="folderId">Wildcat id of the file to copy</param>
        /// <param name="newFileName">Optional. The new name of the file after the copy</param>
        /// <param name="newParentFolderId">Wildcat id for the parent folder that the file should be copied to.</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatCopyFileRequest(string folderId, string newFileName, string newParentFolderId, RestRequestCallbacks callbacks = null) : 
            base(folderId, newFileName, newParentFolderId, callbacks)
        {
        }

        /// <summary>
        /// The base WildcatMoveRecordRequest receives "copy" here; WildcatMoveFileRequest differs
        /// only in returning "move".
        /// </summary>
        protected override string Operation => "copy";

        /// <summary>
        /// The returned record is parsed as a WildcatFile.
        /// </summary>
        protected override WildcatFile CreateRecord(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
