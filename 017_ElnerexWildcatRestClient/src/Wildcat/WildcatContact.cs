/*
 * Copies a contact's reference id, first and last name and primary email address from a JSON
 * object into read-only properties; a missing key leaves its property null.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public class WildcatContact
    {
        internal WildcatContact(JObject jObject)
        {
            ContactRefId = (string)jObject["contactRefId"];
            FirstName = (string)jObject["firstName"];
            LastName = (string)jObject["lastName"];
            PrimaryEmailAddress = (string)jObject["primaryEmailAddress"];
        }

        public string ContactRefId { get; private set; }
        public string PrimaryEmailAddress { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }

    }
}
