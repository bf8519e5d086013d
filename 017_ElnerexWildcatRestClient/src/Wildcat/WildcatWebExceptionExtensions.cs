/*
 * Classifies a WebException by its status. AllowResendingRequests returns true only for a non-null
 * exception whose Status is one of seven listed network or protocol failures.
 */
using System.Collections.Generic;
using System.Net;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    public static class WildcatWebExceptionExtensions
    {
        /// <summary>
        /// ProtocolError covers a response that came back with an error status, such as HTTP 500,
        /// so that case counts too. Statuses not listed here, such as RequestCanceled or
        /// TrustFailure, give false.
        /// </summary>
        private static readonly List<WebExceptionStatus> _webExceptionsToProcess = new List<WebExceptionStatus>
                                                                                   {
                                                                                       WebExceptionStatus.NameResolutionFailure,
                                                                                       WebExceptionStatus.ConnectFailure,
                                                                                       WebExceptionStatus.ReceiveFailure,
                                                                                       WebExceptionStatus.SendFailure,
                                                                                       WebExceptionStatus.KeepAliveFailure,
                                                                                       WebExceptionStatus.ProtocolError,
                                                                                       WebExceptionStatus.Timeout
                                                                                   };

        public static bool AllowResendingRequests(this WebException webException)
        {
            return webException != null && _webExceptionsToProcess.Contains(webException.Status);
        }
    }
}
