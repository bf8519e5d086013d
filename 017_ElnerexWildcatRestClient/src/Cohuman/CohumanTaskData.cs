/*
 * Reads a Cohuman task from its JSON object into read-only properties. State text becomes a
 * TaskState, slash-separated dates become nullable DateTime values, and the nested owner and
 * project objects are read into their own data types.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class CohumanTaskData
	{
        internal CohumanTaskData(JObject jObject)
        {
            Id = (int)jObject["id"];
            Name = (string)jObject["name"];
            Path = (string)jObject["path"];
            State = TaskStateExtensions.TaskStateFromString((string)jObject["state"]);
            CreatedAt = (DateTime)jObject["created_at"];
            TargetDate = ParseDate(jObject["target_date"]);
            StartDate = ParseDate(jObject["start_date"]);
            JValue jTimeEstimate = jObject["time_estimate"] as JValue;
            TimeEstimate = (float?)jTimeEstimate; //does not crash with null
            JValue jTimeActual = jObject["time_actual"] as JValue;
            TimeActual = (float?)jTimeActual; //does not crash with null
            // A missing or null progress value becomes 0.
            Progress = (int?)(jObject["progress"]) ?? 0;
            int? ownerId = null;
            // Owner is set only when an owner object exists with a positive id. An id of 0 or
            // below, or no id at all, leaves Owner null.
            JObject jOwner = jObject["owner"] as JObject;
            if (jOwner != null)
            {
				ownerId = (int?)jOwner["id"];
				if (ownerId != null && ownerId <= 0)
				{
					ownerId = null;
				}
            }
            if (ownerId != null)
            {
                Owner = new CohumanUserData(jOwner);
            }
            var projectJObject = jObject["project"] as JObject;
            Project = new CohumanProjectData(projectJObject);
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public TaskState State { get; private set; }
        public DateTime CreatedAt { get; private set; }
        public DateTime? StartDate { get; private set; }
        public DateTime? TargetDate { get; private set; }
        public float? TimeEstimate { get; private set; }
        public float? TimeActual { get; private set; }
        public int Progress { get; private set; }
        public CohumanUserData Owner { get; private set; }
		public CohumanProjectData Project { get; private set; }

		/// <summary>
		/// Returns null for a missing, null or empty value. Any other value must be a four-digit
		/// year, then month, then day, separated by slashes, or ParseExact throws. Outgoing dates
		/// in CohumanRequestData use month/day/year instead.
		/// </summary>
		private static DateTime? ParseDate(JToken jToken)
		{
			var jSonDate = (string)jToken;
			if (!string.IsNullOrEmpty(jSonDate))
			{
				return DateTime.ParseExact(jSonDate, "yyyy/MM/dd", CultureInfo.InvariantCulture);
			}
			return null;
		}
	}
}
