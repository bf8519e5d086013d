/*
 * Serializes any object to JSON with Json.NET and wraps the text as UTF-8 string content for a
 * request body.
 */
using Newtonsoft.Json;
using System.Text;
using System.Net.Http;

namespace Elnerex.Wildcat.RestClient
{
    static class HttpContentUtilities
    {
        public static HttpContent CreateJsonContent(object source, bool ignoreDefaults = false)
        {
            string resultString;
            // With ignoreDefaults, members that hold their type's default value, such as null, 0
            // or false, are left out of the JSON.
            if (ignoreDefaults)
                resultString = JsonConvert.SerializeObject(source, new JsonSerializerSettings() { DefaultValueHandling = DefaultValueHandling.Ignore });
            else
                resultString = JsonConvert.SerializeObject(source);

            return new StringContent(resultString, new UTF8Encoding());
        }
    }
}
