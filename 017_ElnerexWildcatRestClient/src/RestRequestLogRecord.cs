/*
 * Log record bound to one RestRequest. Its fluent Append methods add the request line (hash code,
 * method, URI), optionally the string body, and a summary of RestError. The header text is set at
 * construction, and callers chain Append calls and finish with LogInfo, LogError or LogDebugData.
 */
using System;
using System.Net;
using System.Net.Http;
using Elnerex.IO.Log;
using Elnerex.IO.Utilities;


namespace Elnerex.Wildcat.RestClient
{
   internal class RestRequestLogRecord : LogRecord, IRestRequestLogRecord
   {
      private readonly RestRequest _request;

      public RestRequestLogRecord(RestRequest request, string headerString)
      {
         Initialize(headerString);
         _request = request;
      }

      public IRestRequestLogRecord AppendRequestData()
      {
         // Before a request message exists, the method and URL come from the request's own
         // properties.
         if (_request.RequestMessage == null)
         {
            Append(_request.GetHashCode() + " " + _request.HttpMethod + " " + _request.Url, false);
         }
         else
         {
            // Once a response is stored, its RequestMessage is used and body logging is skipped.
            var useResponseData = _request.Response == null;
            var requestMessage = useResponseData ? _request.RequestMessage : _request.Response.RequestMessage;
            Append(_request.GetHashCode() + " " + requestMessage.Method + " " + requestMessage.RequestUri, false);
            if (useResponseData && _request.AllowContentLogging && requestMessage.Content is StringContent)
            {
               try
               {
                  // Blocks on the body read; content that is already disposed is silently skipped.
                  var cTask = (requestMessage.Content as StringContent).ReadAsStringAsync();
                  cTask.Wait();
                  Append("Content", cTask.Result, true);
               }
               catch (ObjectDisposedException) { }
            }
         }
         return this;
      }


      public IRestRequestLogRecord AppendErrorInfo()
      {
         var error = _request.RestError;
         if (error == null) { return this; }

         // With an exception, this prefers a WebException status, then the inner exception type,
         // then the outer type. For example, a failure wrapping a WebException logs its Status
         // plus the WebException message.
         if (error.Exception != null)
         {
            var innerException = error.Exception.InnerException;
            var webException = innerException as WebException;
            if (webException != null) { Append("Web Exception status", webException.Status, true); }
            else if (innerException != null) { Append("Inner Exception type", innerException.GetType(), true); }
            else { Append("Exception type", error.Exception.GetType(), true); }

            var exception = innerException ?? error.Exception;
            Append("Error message", exception.Message, true);
         }
         else
         {
            Append("HttpStatus", error.HttpStatusCode, true);
            Append("WildcatError", error.RestErrorCode, true);
            if (!string.IsNullOrEmpty(error.ErrorType)) { Append("Error Type", error.ErrorType, true); }
            if (!string.IsNullOrEmpty(error.ErrorMessage)) { Append("Error message", error.ErrorMessage, true); }
         }
         
         return this;
      }
   }
}
