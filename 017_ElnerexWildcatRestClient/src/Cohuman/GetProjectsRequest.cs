/*
 * Fetches the user's projects, split into favorites and others. Each group is read from the
 * response's projects object into a list of CohumanProjectData.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class GetProjectsRequestResults
	{
		public GetProjectsRequestResults(JObject jObject)
		{
			FavoriteProjects = jObject.JObjectsToList("favorites", t => new CohumanProjectData(t));
			OtherProjects = jObject.JObjectsToList("others", t => new CohumanProjectData(t));
		}
		
		public List<CohumanProjectData> FavoriteProjects {get; private set;}
		public List<CohumanProjectData> OtherProjects { get; private set; }
	}

	public sealed class GetProjectsRequest : CohumanRequest<JObject>
	{
		public GetProjectsRequest(RestRequestCallbacks callbacks = null)
			: base(callbacks)
		{
			// No parameters are added; the path alone selects what is returned, and the GET verb
			// travels inside the POST body.
			RequestData = new CohumanRequestData(_relativeUrl, "GET");
		}

		internal override object ConvertResults(JObject jObject)
		{
			return new GetProjectsRequestResults(jObject["projects"] as JObject);
		}

		#region private fields

		private const string _relativeUrl = "/projects";

		#endregion
	}
}
