/*
 * Holds user data read from JSON. WildcatUser copies five string fields, and WildcatAccountUser
 * first runs that constructor on the same object and then adds four account fields. Any missing
 * key leaves its property null.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public class WildcatUser
    {
        internal WildcatUser(JObject jObject)
        {
            UserRefId = (string) jObject["userRefId"];
            EmailAddress = (string) jObject["emailAddress"];
            DisplayName = (string) jObject["displayName"];

            FirstName = (string)jObject["firstName"];
            LastName = (string)jObject["lastName"];
        }

        public string DisplayName { get; private set; }
        public string EmailAddress { get; private set; }
        public string UserRefId { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
    }

    public class WildcatAccountUser : WildcatUser
    {
        /// <summary>
        /// Account users come from WildcatGetAccountUsersRequest, one per element of its response
        /// array, while a single-user lookup produces a plain WildcatUser.
        /// </summary>
        internal WildcatAccountUser(JObject jObject):base( jObject)
        {
            InvitationStatus = (string)jObject["invitationStatus"];
            AccountRole = (string)jObject["accountRole"];
            AccountUserStatus = (string)jObject["accountUserStatus"];
            UserType = (string)jObject["userType"];
        }

        public string InvitationStatus { get; private set; }
        public string AccountRole { get; private set; }
        public string AccountUserStatus { get; private set; }
        public string UserType { get; private set; }
    }
}
