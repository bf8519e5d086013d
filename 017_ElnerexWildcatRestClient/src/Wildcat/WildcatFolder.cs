using System;
using System.Runtime.Serialization;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Contains folder information from wildcat.
    /// </summary>
    [DataContract]
    public class WildcatFolder : WildcatRecord
    {
        /// <summary>
        /// Create an empty WildcatFolder.
        /// </summary>
        public WildcatFolder()
        {
        }

        internal WildcatFolder(JObject jObject) : base(jObject)
        {
            // The non-nullable int casts need both counts to be present in every folder record.
            FileCount = (int)jObject["fileCount"];
            SubFolderCount = (int)jObject["subFolderCount"];
            // A missing key, a JSON null or an empty string all leave ProjectId null. Any other
            // value is converted with Convert.ToInt32, so "42" gives 42, and non-numeric text
            // throws.
            if (jObject["projectId"] is JValue projectIdValue && projectIdValue.Value != null)
            {
                string projectIdStr = (string)projectIdValue;
                if (!string.IsNullOrEmpty(projectIdStr))
                    ProjectId = Convert.ToInt32(projectIdStr);
            }
        }

        /// <summary>
        /// Number of files contained directly in a folder
        /// </summary>
        [DataMember]
        public int FileCount { get; set; }

        /// <summary>
        /// Number of sub folders contained directly in a folder
        /// </summary>
        [DataMember]
        public int SubFolderCount { get; set; }

        /// <summary>
        /// The project id of the folder, if any.
        /// </summary>
        [DataMember]
        public int? ProjectId { get; set; }
    }
}
