/*
 * Builds a PUT to "/task/{id}" carrying the changed fields, and wraps the reply's "task" object as
 * CohumanTaskExtendedData.
 */
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public sealed class UpdateTaskRequest : TaskRequest
    {
        public UpdateTaskRequest(int taskId, RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            // A task id of 7 gives "/task/7".
            RequestData = new CohumanRequestData("/task/" + taskId, "PUT");
        }

        public void AddName(string taskName)
        {
            RequestData.AddRequestParameter("name", taskName);
        }

        public void AddEmail(string email)
        {
            // The email goes under the "addresses" key, not a key named after email.
            RequestData.AddRequestParameter("addresses", email);
        }

        internal override object ConvertResults(JObject jObject)
        {
            return new CohumanTaskExtendedData(jObject["task"] as JObject);
        }
    }
}
