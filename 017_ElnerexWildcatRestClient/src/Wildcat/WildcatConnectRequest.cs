/*
 * Builds the login request for the authenticate endpoint and parses its JSON reply into a session
 * id, a user and the user's accounts mapped to their roles. The reply is parsed by ConvertResults
 * into WildcatConnectResponseData. WildcatDisconnectRequest sends a DELETE to the same endpoint to
 * end the session.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public class WildcatConnectResponseData
    {
        internal WildcatConnectResponseData(JObject jObject)
        {
            // Accounts are keyed by the account object itself, so Add throws if two accounts in
            // the reply compare equal; a reply with no "accounts" array makes the foreach throw.
            Accounts = new Dictionary<WildcatAccount, String>();
            // The user is read from the top-level reply object, not from a nested field.
            User = new WildcatUser(jObject);
            MjSessionId = (string)jObject["mjSessionId"];
            foreach (var accountToken in (JArray)jObject["accounts"])
            {
                var account = new WildcatAccount((accountToken as JObject));
                Accounts.Add(account, account.AccountRole);
            }
        }

        public string MjSessionId { get;  private set; }

        public WildcatUser User { get;  private set; }

        public Dictionary<WildcatAccount, String> Accounts { get; private set; }


    }

    internal class WildcatConnectRequest : RestRequest<JObject>
    {
        private readonly string _userId;
        private readonly string _password;
        private const string _authenticateUrl = "api/authenticate";

        public WildcatConnectRequest(string userId, string password, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _userId = userId;
            _password = password;
        }

        internal override string Url { get { return _authenticateUrl; } }

        internal override HttpMethod HttpMethod { get { return HttpMethod.Post; } }

        /// <summary>
        /// The body carries the password, so this request opts out of content logging.
        /// </summary>
        internal override bool AllowContentLogging { get { return false; } }

        protected override HttpContent CreateContent()
        {
            // Wildcat has issues parsing the body of the post request when there are quote or backslash characters.
            // Wildcat expects that those characters to be prefixed with a backslash to indicate they are literal characters.
            return HttpContentUtilities.CreateJsonContent(new { userid = ConvertSpecialCharacters(_userId), password = ConvertSpecialCharacters(_password) }, ignoreDefaults: false);
        }

        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatConnectResponseData(jObject);
        }

        private static string ConvertSpecialCharacters(string inputString)
        {
            // Backslashes are doubled first so the backslashes added before quotes are not doubled
            // again; for example, a"b\ becomes a\"b\\.
            return inputString.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }

    internal class WildcatDisconnectRequest : RestRequest
    {
        /// <summary>
        /// This is the login path; only the DELETE verb tells the two requests apart.
        /// </summary>
        private const string _authenticateUrl = "api/authenticate";

        public WildcatDisconnectRequest(RestRequestCallbacks callbacks = null) : base(callbacks) { }

        internal override string Url { get { return _authenticateUrl; } }

        internal override HttpMethod HttpMethod { get { return HttpMethod.Delete; } }
    }
}
