using System;
using System.Runtime.Serialization;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Contains file information from Wildcat.
    /// </summary>
    [DataContract]
    public class WildcatFile : WildcatRecord
    {
        /// <summary>
        /// Create an empty WildcatFile
        /// </summary>
        public WildcatFile()
        {
        }

        /// <summary>
        /// The base WildcatRecord fields are read first. The casts to non-nullable bool and int
        /// need "checkedOut" and "syncVersion" to be present in every file record.
        /// </summary>
        internal WildcatFile(JObject jObject) : base(jObject)
        {
            ContentUrl = (string) jObject["contentUrl"];
            CheckedOut = (bool) jObject["checkedOut"];
            SyncVersion = (int) jObject["syncVersion"];

            // The checkout fields are read only for a checked-out file; otherwise they stay null,
            // matching the "Only set if CheckedOut == true" rule on those properties.
            if (CheckedOut)
            {
                CheckedOutBy = (string) jObject["checkedOutBy"];
                // CheckedOutDate is nullable, so it stays null whenever the file is not checked
                // out.
                CheckedOutDate = jObject["checkedOutDate"].ToDateTime();
                CheckoutToken = (string) jObject["checkoutToken"];
                CheckoutUserAgent = (string) jObject["checkoutUserAgent"];
            }
        }

        /// <summary>
        /// URL that points to the file content.
        /// </summary>
        [DataMember]
        public string ContentUrl { get; set; }

        /// <summary>
        /// Whether the file is checked out or not.
        /// </summary>
        [DataMember]
        public bool CheckedOut { get; set; }

        /// <summary>
        /// The date the file was checked out. Only set if CheckedOut == true
        /// </summary>
        [DataMember]
        public DateTime? CheckedOutDate { get; set; }

        /// <summary>
        /// The user that checked out the file. Only set if CheckedOut == true
        /// </summary>
        [DataMember]
        public string CheckedOutBy { get; set; }

        /// <summary>
        /// The sync version number of the file. Every change to the file increments the sync version
        /// </summary>
        // Not a DataMember because we don't want this value serialized everywhere
        public int SyncVersion { get; set; }

        /// <summary>
        /// The checkout token that identifies the user's checkout. Only set if CheckedOut == true
        /// </summary>
        [DataMember]
        public string CheckoutToken { get; set; }

        /// <summary>
        /// The useragent of the client that checked out the file. Only set if CheckedOut == true
        /// </summary>
        [DataMember]
        public string CheckoutUserAgent { get; set; }
    }
}
