/*
 * An HttpRequestMessage whose body is built from a ContentSource in the constructor, so each new
 * instance gets its own content. Disposing it also disposes that content.
 */
using System.Net.Http;

namespace Elnerex.Cloud
{
    internal class RequestMessage : HttpRequestMessage
    {
        internal RequestMessage(HttpMethod method, string requestUri, ContentSource contentSource = null) : base(method, requestUri)
        {
            if (contentSource != null)
            {
                Content = ContentFactory.CreateHttpContent(contentSource);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Content?.Dispose();
        }
    }
}
