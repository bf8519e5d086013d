/*
 * Posts a comment on one task and returns the created comment read from the response.
 */
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public sealed class CreateTaskCommentRequest : CohumanRequest<JObject>
	{
		public CreateTaskCommentRequest(int taskId, string comment, RestRequestCallbacks callbacks = null) :
			base(callbacks)
		{
			// The task id is part of the path, so task 42 posts to /task/42/comment. The comment
			// text is URL-encoded first.
			RequestData = new CohumanRequestData($"/task/{taskId}/comment", "POST");
			RequestData.AddRequestParameter("text", System.Web.HttpUtility.UrlEncode(comment));
		}

		internal override object ConvertResults(JObject jObject)
		{
			return new CohumanTaskCommentData(jObject["comment"] as JObject);
		}
	}
}
