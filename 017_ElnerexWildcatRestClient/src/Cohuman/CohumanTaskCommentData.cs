/*
 * Holds one task comment read from a JSON object; created_at must convert to a DateTime.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class CohumanTaskCommentData
	{
		internal CohumanTaskCommentData(JObject jObject)
		{
			Text = (string)jObject["text"];
			CreatedAt = (DateTime)jObject["created_at"];
		}
		public string Text { get; private set; }
		public DateTime CreatedAt { get; private set; }
	}
}
