/*
 * Carries a failed reply's HTTP status, raw body and cloud-specific code alongside the message;
 * EnsureSuccessStatusCodeAsync fills these in.
 */
using System.Net;
using System.Net.Http;

namespace Elnerex.Cloud
{
    public class HttpRequestExtendedException : HttpRequestException
    {
        #region Public Properties

        public string ServerResponse { get; set; } = string.Empty;

        #endregion Public Properties

        public HttpRequestExtendedException()
        {
        }

        public HttpRequestExtendedException(string message) : base(message)
        {
        }

        public HttpRequestExtendedException(string message, System.Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Stays null unless whoever throws sets it.
        /// </summary>
        public HttpStatusCode? StatusCode { get; set; } = null;

        public CloudResponseStatusCode CloudResponseStatusCode { get; set; } = CloudResponseStatusCode.None;
    }
}
