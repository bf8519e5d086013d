/*
 * Immutable error record for a failed REST request, holding any combination of HTTP status,
 * numeric error code, exception, message and type. Each constructor fills a subset and leaves the
 * rest null.
 */
using System;
using System.Net;


namespace Elnerex.Wildcat.RestClient
{
   public class RestRequestError : IRestRequestError
   {
      private readonly HttpStatusCode? _httpStatusCode;
      private readonly int? _restErrorCode;
      private readonly Exception _exception;
      private readonly string _errorMessage;
      private readonly string _errorType;


      public RestRequestError(Exception exception)
      {
         _exception = exception;
      }


      /// <summary>
      /// Copies status, exception, code and message from another error.
      /// </summary>
      public RestRequestError(IRestRequestError error)
      {
         _httpStatusCode = error.HttpStatusCode;
         _exception = error.Exception;
         _restErrorCode = error.RestErrorCode;
         _errorMessage = error.ErrorMessage;
      }


      /// <summary>
      /// Keeps the HTTP status alongside the exception, as GetErrorInfo does for an empty body.
      /// </summary>
      public RestRequestError(HttpStatusCode? statusCode, Exception exception)
      {
         _exception = exception;
         _httpStatusCode = statusCode;
      }


      /// <summary>
      /// RestRequest uses this with code -1 when a body is not a number or a 404 is not processed.
      /// </summary>
      public RestRequestError(HttpStatusCode? httpStatusCode, int restErrorCode)
      {
         _httpStatusCode = httpStatusCode;
         _restErrorCode = restErrorCode;
      }


      public RestRequestError(HttpStatusCode? httpStatusCode, string errorType, int restErrorCode)
      {
         _httpStatusCode = httpStatusCode;
         _restErrorCode = restErrorCode;
         _errorType = errorType;
      }


      /// <summary>
      /// Chains to the status-and-code constructor first, then adds the message.
      /// </summary>
      public RestRequestError(HttpStatusCode? httpStatusCode, int restErrorCode, string errorMessage) : this(httpStatusCode, restErrorCode)
      {
         _errorMessage = errorMessage;
      }


      /// <summary>
      /// Uses the same chaining, then sets both message and type.
      /// </summary>
      public RestRequestError(HttpStatusCode? httpStatusCode, string errorType, int restErrorCode, string errorMessage) : this(httpStatusCode, restErrorCode)
      {
         _errorMessage = errorMessage;
         _errorType = errorType;
      }


      public HttpStatusCode? HttpStatusCode => _httpStatusCode;
      public int? RestErrorCode => _restErrorCode;
      public Exception Exception => _exception;
      public string ErrorMessage => _errorMessage;
      public string ErrorType => _errorType;
   }
}
