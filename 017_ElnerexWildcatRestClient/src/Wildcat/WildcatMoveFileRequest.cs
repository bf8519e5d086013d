using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Moves the specified file into the new parent folder and optionally renames the file.
    /// </summary>
    public sealed class WildcatMoveFileRequest : WildcatMoveRecordRequest<WildcatFile>
    {
        /// <summary>
        /// Create a request to move a file
        /// </summary>
        /// <param name="folderId">Wildcat id of the file to move</param>
        /// <param name="newFolderName">Optional. The new name of the file after the move</param>
        /// <param name="newParentFolderId">Wildcat id for the parent folder that the file should be moved to.</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatMoveFileRequest(string folderId, string newFolderName, string newParentFolderId, RestRequestCallbacks callbacks = null) : 
            base(folderId, newFolderName, newParentFolderId, callbacks)
        {
        }

        /// <summary>
        /// The base WildcatMoveRecordRequest receives "move" here; WildcatCopyFileRequest differs
        /// only in returning "copy".
        /// </summary>
        protected override string Operation => "move";

        /// <summary>
        /// The returned record is parsed as a WildcatFile.
        /// </summary>
        protected override WildcatFile CreateRecord(JObject jObject)
        {
            return new WildcatFile(jObject);
        }
    }
}
