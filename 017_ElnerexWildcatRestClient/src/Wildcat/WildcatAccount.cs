using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// One account the signed-in user belongs to, as listed in the sign-in answer. Accounts are
    /// equal when their reference ids are equal, so they can key the account dictionary.
    /// </summary>
    public class WildcatAccount
    {
        internal WildcatAccount(JObject jObject)
        {
            AccountRefId = (string)jObject["accountRefId"];
            AccountName = (string)jObject["accountName"];
            AccountRole = (string)jObject["accountRole"];
        }

        public string AccountRefId { get; private set; }
        public string AccountName { get; private set; }
        public string AccountRole { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is WildcatAccount other && other.AccountRefId == AccountRefId;
        }

        public override int GetHashCode()
        {
            return AccountRefId == null ? 0 : AccountRefId.GetHashCode();
        }
    }
}
