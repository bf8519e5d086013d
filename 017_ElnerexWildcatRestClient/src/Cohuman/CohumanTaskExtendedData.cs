/*
 * Extends a task with its creator, its last update time and its comment list. The base constructor
 * reads the common task fields first, then this one reads creator and updated_at, and turns each
 * element of the comments array into a CohumanTaskCommentData.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class CohumanTaskExtendedData : CohumanTaskData
	{
		internal CohumanTaskExtendedData(JObject jObject)
			: base(jObject)
		{
			JObject creator = jObject["creator"] as JObject;
			Creator = new CohumanUserData(creator);
			
			UpdatedAt = (DateTime)jObject["updated_at"];

			JArray comments = jObject["comments"] as JArray;
			Comments = comments.JObjectsToList(t => new CohumanTaskCommentData(t));
		}

		public DateTime UpdatedAt { get; private set; }
		public List<CohumanTaskCommentData> Comments { get; private set; }
		public CohumanUserData Creator { get; private set; }
	}
}
