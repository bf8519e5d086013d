/*
 * Holds the task fields shared by the get, list and update task requests. Each setter adds one
 * named parameter to RequestData.
 */
using System;
using Elnerex.IO.Utilities;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
    public abstract class TaskRequest : CohumanRequest<JObject>
    {
        /// <summary>
        /// Leaves RequestData unset; each derived constructor shown assigns it right after this
        /// base call, before any setter can run.
        /// </summary>
        protected TaskRequest(RestRequestCallbacks callbacks = null)
            : base(callbacks)
        {
        }

        public void AddProjectId(int? projectId)
        {
            // Nullable values are passed through unchanged, so AddRequestParameter decides whether
            // a null adds or omits the parameter.
            RequestData.AddRequestParameter("project_id", projectId);
        }

        public void AddOwnerId(int? ownerId)
        {
            RequestData.AddRequestParameter("owner_id", ownerId);
        }

        public void AddProgress(int? progress)
        {
            RequestData.AddRequestParameter("progress", progress);
        }

        public void AddStartDate(DateTime? date)
        {
            RequestData.AddDateTimeParameter("start_date", date);
        }

        public void AddTargetDate(DateTime? date)
        {
            RequestData.AddDateTimeParameter("target_date", date);
        }

        public void AddTimeEstimate(float? hours)
        {
            RequestData.AddRequestParameter("time_estimate", hours);
        }

        public void AddTimeActual(float? hours)
        {
            RequestData.AddRequestParameter("time_actual", hours);
        }
    }
}
