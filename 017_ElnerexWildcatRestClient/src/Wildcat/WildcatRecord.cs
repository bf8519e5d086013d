/*
 * Base record for items such as folders. One constructor fills it from a JSON item, and as a data
 * contract it can also be written and read by DataContract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    [DataContract]
    public abstract class WildcatRecord
    {
        protected WildcatRecord()
        {
        }

        internal WildcatRecord(JObject jObject)
        {
            // Missing string keys come through as null. "softDeleted" and "size" must be present
            // and non-null, because casting a null token to bool or long throws.
            Id = (string) jObject["id"];
            ParentId = (string) jObject["parentId"];
            AccountRefId = (string) jObject["accountRefId"];
            // Path is read from the JSON key "parentPath", not "path".
            Path = (string) jObject["parentPath"];
            Name = (string) jObject["name"];
            CreatedBy = (string) jObject["createdBy"];
            ModifiedBy = (string) jObject["modifiedBy"];
            SoftDeleted = (bool) jObject["softDeleted"];

            Size = (long)jObject["size"];
            CreatedDate = jObject["createdDate"].ToDateTime();
            ModifiedDate = jObject["modifiedDate"].ToDateTime();
            Permissions = jObject.JTokensToList<string>("permissions");
            Veto = jObject.JTokensToList<string>("veto");
            Tags = jObject.JTokensToList<string>("tags");
        }


        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ParentId { get; set; }

        [DataMember]
        public string AccountRefId { get; set; }

        /// <summary>
        /// The path of the item's parent.
        /// </summary>
        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string CreatedBy { get; set; }

        [DataMember]
        public string ModifiedBy { get; set; }

        [DataMember]
        public DateTime CreatedDate { get; set; }

        [DataMember]
        public DateTime ModifiedDate { get; set; }

        [DataMember]
        public bool SoftDeleted { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public List<string> Permissions { get; set; }

        /// <summary>
        /// Veto has no DataMember attribute, so serialization leaves it out and a deserialized
        /// record keeps the empty list set in OnDeserializing.
        /// </summary>
        public List<string> Veto { get; set; }

        [DataMember]
        public List<string> Tags { get; set; }

        /// <summary>
        /// DataContract deserialization does not run constructors, so this hook gives the three
        /// lists empty values before members are read. A list absent from the data therefore stays
        /// empty instead of null.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing(StreamingContext context)
        {
            Permissions = new List<string>();
            Veto = new List<string>();
            Tags = new List<string>();
        }
    }
}
