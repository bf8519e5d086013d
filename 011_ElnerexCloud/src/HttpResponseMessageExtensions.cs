/*
 * Turns failed replies into HttpRequestExtendedException and sorts the body of a failed reply into
 * a CloudResponseStatusCode. CloudService and CaptureManager call EnsureSuccessStatusCodeAsync
 * with content reading on right after each request.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elnerex.Cloud
{
    public enum CloudResponseStatusCode
    {
        /// <summary>
        /// None means the reply was not classified, for example a failure other than 403, or one
        /// with no readable error_code.
        /// </summary>
        None,
        Success,
        Unknown,
        DisabledByAdminControl
    }

    internal static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// On success the same message is returned unchanged. On failure the body is read if asked,
        /// the content is disposed so it cannot be read again, and the exception is thrown.
        /// </summary>
        internal static async Task<HttpResponseMessage> EnsureSuccessStatusCodeAsync(this HttpResponseMessage responseMessage, bool withContent)
        {
            HttpResponseMessage res = responseMessage;
            if (!responseMessage.IsSuccessStatusCode)
            {
                var cloudResponse = new Tuple<CloudResponseStatusCode, string>(CloudResponseStatusCode.None, string.Empty);
                if (responseMessage.Content != null)
                {
                    // When withContent is false, ServerResponse stays empty and the code stays
                    // None.
                    if (withContent)
                    {
                        cloudResponse = await GetCloudResponse(responseMessage).ConfigureAwait(false);
                    }

                    responseMessage.Content.Dispose();
                }

                // Example: a 403 Forbidden reply gives the message Response status code does not
                // indicate success: 403 (Forbidden).
                throw new HttpRequestExtendedException(string.Format(CultureInfo.InvariantCulture, c_net_http_message_not_success_statuscode, (int)responseMessage.StatusCode, responseMessage.ReasonPhrase))
                {
                    StatusCode = responseMessage.StatusCode,
                    CloudResponseStatusCode = cloudResponse.Item1,
                    ServerResponse = cloudResponse.Item2
                };
            }

            return res;
        }

        internal static async Task<Tuple<CloudResponseStatusCode, string>> GetCloudResponse(this HttpResponseMessage responseMessage)
        {
            string content = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            // A success reply is tagged Success without looking at the body.
            var response = responseMessage.IsSuccessStatusCode ? CloudResponseStatusCode.Success : CloudResponseStatusCode.None;
            if (response == CloudResponseStatusCode.None)
            {
                try
                {
                    // Only a 403 whose body is a JSON object with a string error_code is
                    // classified. Anything else, including a body that fails to parse, stays None.
                    if (responseMessage.StatusCode == HttpStatusCode.Forbidden
                        && responseMessage.Content != null
                        && !string.IsNullOrEmpty(content)
                        && JObject.Parse(content).TryGetValue(c_errorCodeField, out JToken jToken)
                        && jToken.Type == JTokenType.String)
                    {
                        // An exact match on DisabledByAdminControl gives that code; any other
                        // string code gives Unknown.
                        if (jToken.ToString() == c_disabledByAdminControlError)
                        {
                            response = CloudResponseStatusCode.DisabledByAdminControl;
                        }
                        else
                        {
                            response = CloudResponseStatusCode.Unknown;
                        }
                    }
                }
                catch (JsonReaderException)
                {
                }
                catch
                {
                }
            }

            // The raw body is returned in every case, whether classified or not.
            return Tuple.Create(response, content);
        }

        #region Constants

        private const string c_net_http_message_not_success_statuscode = "Response status code does not indicate success: {0} ({1}).";
        private const string c_disabledByAdminControlError = "DisabledByAdminControl";
        private const string c_errorCodeField = "error_code";

        #endregion Constants
    }
}
