/*
 * Builds a GET request to "/tasks" whose filters are added one call at a time through the Add
 * methods. Each Add method writes one named parameter into the RequestData that the constructor
 * creates. The reply's "tasks" array is turned into a list of CohumanTaskData.
 */
using System;
using System.Linq;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public sealed class GetTasksRequest : TaskRequest
    {
        public GetTasksRequest(RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
            RequestData = new CohumanRequestData("/tasks", "GET");
        }

        public void AddName(string taskName)
        {
            RequestData.AddRequestParameter("name", taskName);
        }

        public void AddState(TaskState state)
        {
            // Uses the same "state" key as AddStates, so one call sends a single state.
            RequestData.AddRequestParameter("state", state.TaskStateToString());
        }

        public void AddStates(params TaskState[] states)
        {
            // The states are joined with commas into one value. Two states give "x,y", where each
            // part is that state's TaskStateToString text. An empty array gives an empty string.
            RequestData.AddRequestParameter("state", string.Join(",", states.Select(state => state.TaskStateToString())));
        }

        public void AddMinimumTargetDate(DateTime date)
        {
            RequestData.AddDateTimeParameter("target_date_after", date);
        }

        public void AddMaximumTargetDate(DateTime date)
        {
            RequestData.AddDateTimeParameter("target_date_before", date);
        }

        public void AddMinimumProgress(int progress)
        {
            RequestData.AddRequestParameter("progress_greater", progress);
        }

        public void AddProgresNot(int progress)
        {
            RequestData.AddRequestParameter("progress_not", progress);
        }

        public void AddMaximumProgress(int progress)
        {
            RequestData.AddRequestParameter("progress_less", progress);
        }

        public void AddTaskLimit(int limit)
        {
            RequestData.AddRequestParameter("limit", limit);
        }

        public void AddStartBeforeDate(DateTime date)
        {
            RequestData.AddDateTimeParameter("start_before", date);
        }

        public void AddStartAfterDate(DateTime date)
        {
            RequestData.AddDateTimeParameter("start_after", date);
        }

        public void AddStartOnDate(DateTime date)
        {
            RequestData.AddDateTimeParameter("start_on", date);
        }

        internal override object ConvertResults(JObject jObject)
        {
            // The `as JArray` cast yields null when "tasks" is missing or not an array. The lambda
            // wraps a task object in CohumanTaskData.
            return (jObject["tasks"]as JArray).JObjectsToList(t => new CohumanTaskData(t));
        }
    }
}
