/*
 * Fetches the current user together with their favorite and other connections. The response's user
 * object supplies both the user's own fields and a connections object that holds the two lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class GetCurrentUserResponseData
	{
		internal GetCurrentUserResponseData(JObject jObject)
		{
			CurrentUser = new CohumanUserData(jObject);
            var connections = jObject["connections"] as JObject;
            Favorites = connections.JObjectsToList("favorites", t => new CohumanUserData(t));
			Others = connections.JObjectsToList("others", t => new CohumanUserData(t));
		}

		public CohumanUserData CurrentUser { get; private set; }
		public List<CohumanUserData> Favorites { get; private set; }
		public List<CohumanUserData> Others { get; private set; }
	}

	public sealed class GetCurrentUserRequest : CohumanRequest<JObject>
	{
		public GetCurrentUserRequest(RestRequestCallbacks callbacks = null) : base(callbacks)
		{
            // GET is only the verb named inside the body; the HTTP call itself is still the POST
            // set by CohumanRequest.
            RequestData = new CohumanRequestData(_relativeUrl, "GET");

			RequestData.AddRequestParameter("version", 1);
			// Asks for both connection lists, which GetCurrentUserResponseData reads from
			// connections.favorites and connections.others.
			RequestData.AddRequestParameter("attributes", "favorite_connections,other_connections");
		}

        internal override object ConvertResults(JObject jObject)
        {
            return new GetCurrentUserResponseData(jObject["user"] as JObject);
        }

        #region private fields

        private const string _relativeUrl = "/user";

		#endregion
	}
}
