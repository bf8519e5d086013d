/*
 * Turns a ContentSource into the HttpContent for a request. The result is either a UTF-8 string
 * body or a multipart form built from a capture item, an optional attachment stream and an
 * optional share recipient. RequestMessage calls CreateHttpContent when a request has a body, and
 * CloudService calls CreateStringContent directly for the token refresh.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Elnerex.Cloud
{
    internal static class ContentFactory
    {
        internal static HttpContent CreateHttpContent(ContentSource contentSource)
        {
            HttpContent res = null;
            // Dispatches on the type fixed by the ContentSource constructor. A type outside these
            // two cases yields null, and the request then has no body.
            switch (contentSource.ContentSourceType)
            {
                case ContentSource.ContentType.StringContent:
                    res = CreateStringContent(contentSource.StringSource, contentSource.MediaType);
                    break;
                case ContentSource.ContentType.MultipartFormDataContent:
                    res = CreateMultipartFormDataContent(contentSource.CaptureItem, contentSource.DataStream, contentSource.Recipient);
                    break;
            }

            return res;
        }

        internal static StringContent CreateStringContent(JObject jObject)
        {
            return new StringContent(jObject.ToString(), Encoding.UTF8, Constants.MediaTypeJson);
        }

        internal static StringContent CreateStringContent(string content, string mediaType = Constants.MediaTypeJson)
        {
            // Null content becomes an empty body rather than an exception.
            return new StringContent(content ?? string.Empty, Encoding.UTF8, mediaType);
        }

        internal static MultipartFormDataContent CreateMultipartFormDataContent(CaptureItem item, Stream stream = null, CollaborateItem recipient = null)
        {
            MultipartFormDataContent res = new MultipartFormDataContent();
            // Each text field becomes its own text/html part named after its JSON field. Null or
            // empty fields are left out of the form.
            if (!string.IsNullOrEmpty(item.Link))
            {
                res.Add(CreateStringContent(item.Link, Constants.MediaTypeText), Constants.FieldLink);
            }

            if (!string.IsNullOrEmpty(item.Note))
            {
                res.Add(CreateStringContent(item.Note, Constants.MediaTypeText), Constants.FieldNote);
            }

            if (!string.IsNullOrEmpty(item.Source))
            {
                res.Add(CreateStringContent(item.Source, Constants.MediaTypeText), Constants.FieldSource);
            }

            if (!string.IsNullOrEmpty(item.Text))
            {
                res.Add(CreateStringContent(item.Text, Constants.MediaTypeText), Constants.FieldText);
            }

            if (!string.IsNullOrEmpty(item.Type))
            {
                res.Add(CreateStringContent(item.Type, Constants.MediaTypeText), Constants.FieldType);
            }

            if (stream != null)
            {
                // The file name is item.Attachment if set, else the file name of a FileStream
                // without its folder. Any other stream type, or a null name, falls back to the
                // literal Attachment.
                string fileName = string.IsNullOrEmpty(item.Attachment) ? (Path.GetFileName((stream as FileStream)?.Name) ?? "Attachment") : item.Attachment;
                string attachement = $"form-data; name=\"{Constants.FieldAttachment}\"; filename=\"{fileName}\"";
                StreamContent streamContent = new StreamContent(stream);
                // The header value is built from the UTF-8 bytes, one char per byte, so non-ASCII
                // names go out as raw UTF-8 bytes; for example, é becomes two chars. ASCII names
                // are unchanged.
                streamContent.Headers.Add("Content-Disposition", new string(Encoding.UTF8.GetBytes(attachement).Select(b => (char)b).ToArray()));
                res.Add(streamContent);
            }

            if (recipient != null)
            {
                // The part name depends on the recipient's type (user_id for a user, team_id for a
                // team), and the part carries the recipient's Id.
                res.Add(CreateStringContent(recipient.Id, Constants.MediaTypeText), recipient.GetFieldIdName());
            }

            return res;
        }
    }
}
