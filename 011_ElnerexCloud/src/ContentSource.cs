/*
 * Describes a request body before it is built, so CloudService can build fresh HttpContent from
 * the same description when it repeats a request.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace Elnerex.Cloud
{
    internal class ContentSource
    {
        internal ContentSource(CaptureItem captureItem, Stream stream = null, CollaborateItem recipient = null)
        {
            // Multipart source, so StringSource and MediaType stay null.
            ContentSourceType = ContentType.MultipartFormDataContent;
            CaptureItem = captureItem;
            DataStream = stream;
            Recipient = recipient;
        }

        internal ContentSource(string content, string mediaType = Constants.MediaTypeJson)
        {
            ContentSourceType = ContentType.StringContent;
            StringSource = content;
            MediaType = mediaType;
        }

        internal ContentSource(JObject jObject)
        {
            ContentSourceType = ContentType.StringContent;
            // Serialized once here, so later changes to the JObject are not sent.
            StringSource = jObject.ToString();
            MediaType = Constants.MediaTypeJson;
        }

        internal ContentType ContentSourceType { get; }

        internal CaptureItem CaptureItem { get; }

        internal Stream DataStream { get; }

        internal CollaborateItem Recipient { get; }

        internal string StringSource { get; }

        internal string MediaType { get; }

        internal enum ContentType
        {
            StringContent,
            MultipartFormDataContent
        }
    }
}
