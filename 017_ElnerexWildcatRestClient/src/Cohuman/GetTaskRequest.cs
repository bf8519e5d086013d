/*
 * Builds a GET request for one task by id and wraps the reply's "task" object as
 * CohumanTaskExtendedData.
 */
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public sealed class GetTaskRequest : TaskRequest
    {
        public GetTaskRequest(int taskId, RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            // A task id of 42 gives the path "/task/42".
            RequestData = new CohumanRequestData("/task/" + taskId, "GET");
        }

        internal override object ConvertResults(JObject jObject)
        {
            return new CohumanTaskExtendedData(jObject["task"] as JObject);
        }
    }
}
