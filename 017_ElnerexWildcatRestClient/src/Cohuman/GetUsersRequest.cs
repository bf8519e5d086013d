/*
 * Builds a GET request to "/users" with optional limit, offset and name parameters, and reads the
 * reply's "users" object into a list of CohumanUserData.
 */
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public sealed class GetUsersRequest : CohumanRequest<JObject>
    {
        public GetUsersRequest(RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            RequestData = new CohumanRequestData("/users", "GET");
        }

        public void AddLimit(int limit)
        {
            RequestData.AddRequestParameter("limit", limit);
        }

        public void AddOffset(int offset)
        {
            RequestData.AddRequestParameter("offset", offset);
        }

        public void AddName(string name)
        {
            RequestData.AddRequestParameter("name", name);
        }

        internal override object ConvertResults(JObject jObject)
        {
            // The "others" key and the factory are handed to JObjectsToList. The `as JObject` cast
            // is null when "users" is absent or not an object.
            return (jObject["users"] as JObject).JObjectsToList("others", t => new CohumanUserData(t));
        }
    }
}
