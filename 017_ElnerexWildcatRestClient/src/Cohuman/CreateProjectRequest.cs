/*
 * Creates a project with the given name by sending it to /project, and reads the project object of
 * the response into CohumanProjectData.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public sealed class CreateProjectRequest : CohumanRequest<JObject>
	{
		public CreateProjectRequest(string projectName, RestRequestCallbacks callbacks = null) : 
			base(callbacks)
		{
			RequestData = new CohumanRequestData(_relativeUrl, "POST");
			RequestData.AddRequestParameter("name", projectName);
		}

		internal override object ConvertResults(JObject jObject)
		{
			return new CohumanProjectData(jObject["project"] as JObject);
		}

		#region private fields

		private const string _relativeUrl = "/project";

		#endregion
	}
}
