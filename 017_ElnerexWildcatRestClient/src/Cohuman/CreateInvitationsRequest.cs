/*
 * Sends email invitations. The request takes a set of addresses and an optional message. The
 * response's activity object is read into CohumanInvitationResults, which lists the acting user,
 * the invitations made, the invitees, the users who already existed and the addresses rejected as
 * invalid. Each CohumanInvitation holds one invitee and whether that invitation was accepted.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public class CohumanInvitation
    {
        internal CohumanInvitation(JObject jObject)
        {
            Accepted = (bool)jObject["accepted"];
            Invitee = new CohumanUserData(jObject["invitee"] as JObject);
            Path = (string)(jObject["path"]);
            PersonalizedMessage = (string)(jObject["personalized_message"]);
        }

        public bool Accepted { get; private set; }
        public CohumanUserData Invitee { get; private set; }
        public string Path { get; private set; }
        public string PersonalizedMessage { get; private set; }
    }

    public class CohumanInvitationResults
    {
        internal CohumanInvitationResults(JObject jObject)
        {
            Actor = new CohumanUserData(jObject["actor"] as JObject);
            Invitations = jObject.JObjectsToList("invitations", t => new CohumanInvitation(t));
            Invitees = jObject.JObjectsToList("invitees", t => new CohumanUserData(t));
            ExistingUsers = jObject.JObjectsToList("existing_users", t => new CohumanUserData(t));
            var warnings = jObject["warnings"] as JObject;
            // Invalid addresses are read as plain strings from warnings.invalid_emails.
            InvalidEmails = warnings.JTokensToList<string>("invalid_emails");
        }

        public CohumanUserData Actor { get; private set; }
        public List<CohumanUserData> Invitees { get; private set; }
        public List<string> InvalidEmails { get; private set; }
        public List<CohumanInvitation> Invitations { get; private set; }
        public List<CohumanUserData> ExistingUsers { get; private set; }
    }

    public sealed class CreateInvitationsRequest : CohumanRequest<JObject>
	{
		public CreateInvitationsRequest(IEnumerable<string> emailAddresses, string message, RestRequestCallbacks callbacks = null)
			: base(callbacks)
		{
			RequestData = new CohumanRequestData(_relativeUrl, "POST");
			// The addresses are sent as one comma-separated string, so a list [a, b] becomes
			// "a,b".
			string addressesstr = string.Join(",", emailAddresses);
			// With no addresses, or only empty ones, no parameters are added at all, so the
			// message is dropped too.
			if (string.IsNullOrEmpty(addressesstr))
			{
				return;
			}
			RequestData.AddRequestParameter("addresses", addressesstr);
			if (string.IsNullOrEmpty(message)) 
			{
				return;
			}
			// The message is URL-encoded before it goes into the JSON body, so spaces become plus
			// signs; the parameter name marks the value as encoded.
			message = System.Web.HttpUtility.UrlEncode(message);
			RequestData.AddRequestParameter("personalized_message_encoded", message);
		}

		internal override object ConvertResults(JObject jObject)
		{
            return new CohumanInvitationResults(jObject["activity"] as JObject);
        }

		#region private fields

		private const string _relativeUrl = "/invitations";

		#endregion
	}
}
