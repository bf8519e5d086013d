/*
 * Creates a task by name, optionally assigned to an owner by email, and returns the created task
 * with its extended fields.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public sealed class CreateTaskRequest : TaskRequest
	{
		public CreateTaskRequest(string taskName, RestRequestCallbacks callbacks = null) :
			base(callbacks)
		{
			RequestData = new CohumanRequestData(_relativeUrl, "POST");
			RequestData.AddRequestParameter("name", taskName);
		}

		/// <summary>
		/// Must be called before the body is built, because parameters are read at that point. A
		/// second call replaces the earlier address.
		/// </summary>
		public void AddEmail(string email)
		{
			RequestData.AddRequestParameter("owner_email_address", email);
		}
		
		internal override object ConvertResults(JObject jObject)
		{
			return new CohumanTaskExtendedData(jObject["task"] as JObject);
		}

		#region private fields

		private const string _relativeUrl = "/task";

		#endregion
	}
}
