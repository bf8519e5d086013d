/*
 * Two user lookups against api/users. One GETs a single user at api/users/{userId} and wraps the
 * JSON object in a WildcatUser. The other GETs an account's users, filtered by account and
 * optionally by role, and wraps each element of the array in a WildcatAccountUser.
 */
using System.Net.Http;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public sealed class WildcatGetUserRequest : RestRequest<JObject>
    {
        private readonly string _userId;

        public WildcatGetUserRequest(string userId, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            this._userId = userId;
        }

        private const string _basePath = "api/users";

        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_userId).Url;

        internal override HttpMethod HttpMethod => HttpMethod.Get;


        internal override object ConvertResults(JObject jObject)
        {
            return new WildcatUser(jObject);
        }
    }

    public sealed class WildcatGetAccountUsersRequest : RestRequest<JArray>
    {
        private const string _basePath = "api/users";

        private readonly string _accountRefId;
        private readonly string _accountRole;

        public WildcatGetAccountUsersRequest(string accountRefId, string accountRole, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _accountRefId = accountRefId;
            _accountRole = accountRole;
        }

        internal override string Url
        {
            get
            {
                // accountRefId is appended with no null or empty check. accountRole is appended
                // only when it has text, so both null and "" mean no role filter.
                UrlQueryBuilder builder = new UrlQueryBuilder(_basePath);
                builder.AppendQueryItem("accountRefId", _accountRefId);
                if (!string.IsNullOrEmpty(_accountRole))
                {
                    builder.AppendQueryItem("accountRole", _accountRole);
                }
                return builder.Url;
            }
        }

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        internal override object ConvertResults(JArray jArray)
        {
            // Each JSON object becomes a WildcatAccountUser, whose base constructor also reads the
            // plain user fields.
            return jArray.JObjectsToList(t => new WildcatAccountUser(t));
        }
    }
}
