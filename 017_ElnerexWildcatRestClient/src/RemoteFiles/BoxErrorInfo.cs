/*
 * Turns failures from Box and web calls into a code string, a localized description and an error
 * type. FlattenException walks the inner-exception chain to the first BoxAPIException or
 * WebException and replaces it with a plain Exception whose message is a Box error code or an
 * HttpStatusCode name. The constructor hands any object to Init, which matches its message or
 * ToString text case-insensitively against the Box code strings first and the HttpStatusCode names
 * second. Rate-limit and service-unavailable matches get their own error types, and other inputs
 * stay StandardError.
 */
using System;
using System.Net;
using Box.V2;
using Box.V2.Exceptions;
using Box.V2.Models;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    public class BoxErrorInfo : IRemoteErrorInfo
    {
        /// <summary>
        /// Lower-case Box error code strings that Init compares, ignoring case, with an exception's
        /// Message or an object's ToString text.
        /// </summary>
        public static class ErrorCodes
        {
            public const string Accepted = "accepted";
            public const string BadRequest = "bad_request";
            public const string Conflict = "item_name_in_use";
            public const string Created = "created";
            public const string InvalidClient = "invalid_client";
            public const string InsufficientScope = "insufficient_scope";
            public const string InternalServerError = "internal_server_error";
            public const string ItemNameInvalid = "item_name_invalid";
            public const string Forbidden = "forbidden";
            public const string GeneralConflict = "conflict";
            public const string MethodNotAllowed = "method_not_allowed";
            public const string NoContent = "no_content";
            public const string NotFound = "not_found";
            public const string NotModified = "not_modified";
            public const string PreconditionFailed = "precondition_failed";
            public const string TooManyRequests = "too_many_requests";
            public const string Unauthorized = "unauthorized";
            public const string Unavailable = "unavailable";
        }

        /// <summary>
        /// Accepts an exception, a string, an HttpStatusCode or any other object; all mapping
        /// happens in Init.
        /// </summary>
        public BoxErrorInfo(object code)
        {
            Init(code);
        }

        public virtual EmjErrorType Type { get; protected set; }

        public virtual string Code { get; protected set; }

        public virtual string Description { get; protected set; }

        /// <summary>
        /// Returns null for null input; otherwise returns either a new plain Exception carrying a
        /// code name or an exception from the original chain.
        /// </summary>
        public static Exception FlattenException(Exception e)
        {
            // If no Box or web exception is found in the chain, the outer exception is kept, and
            // only that outer exception is tested for TimeoutException below; a TimeoutException
            // nested inside another exception is returned unchanged.
            var result = e;
            for (; e != null; e = e.InnerException)
            {
                if (e is BoxAPIException || e is WebException)
                {
                    result = e;
                    break;
                }
            }

            //handle box exception
            if (result is BoxAPIException)
            {
                var boxApiEx = (BoxAPIException)result;
                // Prefers the Box error code from the response body, e.g. "not_found"; without it
                // the status name such as "NotFound" is used, which Init matches against
                // HttpStatusCode names instead.
                result = new Exception(boxApiEx.Error?.Code ?? boxApiEx.StatusCode.ToString());
            }
            else if (result is WebException)
            {
                var webEx = (WebException)result;
                switch (webEx.Status)
                {
                    case WebExceptionStatus.ProtocolError:
                        // A protocol error without an HttpWebResponse leaves the WebException
                        // itself as the result, so Init later falls through to the general
                        // exception text.
                        var httpWebResponse = webEx.Response as HttpWebResponse;
                        if (httpWebResponse != null)
                        {
                            result = new Exception(httpWebResponse.StatusCode.ToString());
                        }
                        break;
                    case WebExceptionStatus.Timeout:
                        result = new Exception(HttpStatusCode.RequestTimeout.ToString());
                        break;
                    // Connection-level failures are reported as ServiceUnavailable so Init
                    // classifies them as TemporaryError; other statuses leave the WebException
                    // unchanged.
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.SendFailure:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                    case WebExceptionStatus.UnknownError:
                        result = new Exception(HttpStatusCode.ServiceUnavailable.ToString());
                        break;
                }
            }
            else if (result is TimeoutException)
            {
                // A timeout maps to the RequestTimeout name, which Init gives the timeout text
                // while keeping the type StandardError.
                result = new Exception(HttpStatusCode.RequestTimeout.ToString());
            }

            return result;
        }

        /// <summary>
        /// Null or empty input leaves a standard error with an empty description and an empty code.
        /// </summary>
        protected void Init(object code)
        {
            // Defaults used when input is null, an empty string, or matches none of the branches
            // that set a type.
            var errorType = EmjErrorType.StandardError;
            var description = string.Empty;

            try
            {
                // Only null and the empty string skip matching; any non-string object, including
                // an exception with an empty message, goes through the chain.
                if (code != null && (!(code is string) || !String.IsNullOrEmpty((string)code)))
                {
                    // Branches are tried in order and the first match wins, so Box codes take
                    // priority over HttpStatusCode names.
                    if (IsExceptionMatch(code, ErrorCodes.BadRequest) ||
                        IsExceptionMatch(code, ErrorCodes.ItemNameInvalid) ||
                        IsExceptionMatch(code, ErrorCodes.MethodNotAllowed) ||
                        IsExceptionMatch(code, ErrorCodes.NoContent))
                    {
                        description = Properties.Resources.ErrorInvalidRequest;
                    }
                    else if (IsExceptionMatch(code, ErrorCodes.InvalidClient) ||
                        IsExceptionMatch(code, ErrorCodes.Unauthorized))
                    {
                        description = Properties.Resources.ErrorAuthenticationFailure;
                    }
                    else if (IsExceptionMatch(code, ErrorCodes.TooManyRequests))
                    {
                        description = Properties.Resources.ErrorActivityLimitReached;
                        errorType = EmjErrorType.RateLimitError;
                    }
                    else if (IsExceptionMatch(code, ErrorCodes.InsufficientScope) ||
                        IsExceptionMatch(code, ErrorCodes.Forbidden))
                    {
                        description = Properties.Resources.ErrorAcessDenied;
                    }
                    else if (IsExceptionMatch(code, ErrorCodes.NotFound))
                    {
                        description = Properties.Resources.ErrorItemNotFound;
                    }
                    else if (IsExceptionMatch(code, ErrorCodes.InternalServerError) ||
                        IsExceptionMatch(code, ErrorCodes.Unavailable))
                    {
                        description = Properties.Resources.ErrorServiceNotAvailable;
                        errorType = EmjErrorType.TemporaryError;
                    }
                    else if (IsExceptionMatch(code, ErrorCodes.Conflict) ||
                        IsExceptionMatch(code, ErrorCodes.GeneralConflict))
                    {
                        description = Properties.Resources.ErrorConflict;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.BadRequest) ||
                        IsExceptionMatch(code, HttpStatusCode.MethodNotAllowed))
                    {
                        description = Properties.Resources.ErrorInvalidRequest;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.Unauthorized))
                    {
                        description = Properties.Resources.ErrorUnauthenticated;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.Forbidden))
                    {
                        description = Properties.Resources.ErrorAcessDenied;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.NotFound))
                    {
                        description = Properties.Resources.ErrorItemNotFound;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.InternalServerError) ||
                        IsExceptionMatch(code, HttpStatusCode.BadGateway) ||
                        IsExceptionMatch(code, HttpStatusCode.ServiceUnavailable))
                    {
                        description = Properties.Resources.ErrorServiceNotAvailable;
                        errorType = EmjErrorType.TemporaryError;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.NotImplemented) ||
                        IsExceptionMatch(code, HttpStatusCode.HttpVersionNotSupported))
                    {
                        description = Properties.Resources.ErrorNotSupported;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.RequestTimeout))
                    {
                        description = Properties.Resources.ErrorTimeout;
                    }
                    else if (IsExceptionMatch(code, HttpStatusCode.GatewayTimeout))
                    {
                        description = Properties.Resources.ErrorTimeout;
                    }
                    else if (code is string)
                    {
                        description = code as string;
                    }
                    else
                    {
                        // Unmatched exceptions and other objects get the general text rather than
                        // their own message.
                        description = Properties.Resources.ErrorGeneralException;
                    }
                }
            }
            catch (Exception)
            {
                description = Properties.Resources.ErrorGeneralException;
            }

            Type = errorType;
            // Code always reflects the raw input rather than the matched constant, and is empty
            // for null input.
            Code = GetErrorCodeName(code);
            Description = description;
        }

        /// <summary>
        /// Compares the enum's name, not its number: HttpStatusCode.NotFound is tested as
        /// "NotFound", never "404".
        /// </summary>
        internal static bool IsExceptionMatch(object exception, HttpStatusCode code)
        {
            return IsExceptionMatch(exception, code.ToString());
        }

        /// <summary>
        /// Non-exception input must be non-null because ToString is called on it; Init ensures this
        /// before matching.
        /// </summary>
        internal static bool IsExceptionMatch(object exception, string code)
        {
            bool isMatched = false;

            if (exception is Exception)
            {
                isMatched = string.Equals(((Exception)exception).Message, code, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                isMatched = string.Equals(exception.ToString(), code, StringComparison.OrdinalIgnoreCase);
            }

            return isMatched;
        }

        /// <summary>
        /// Mirrors IsExceptionMatch's choice of Message versus ToString, so Code holds exactly the
        /// text that was matched.
        /// </summary>
        private static string GetErrorCodeName(object exception)
        {
            var errorCode = string.Empty;

            if (exception is Exception)
            {
                errorCode = ((Exception)exception).Message;
            }
            else
            {
                errorCode = exception?.ToString() ?? string.Empty;
            }

            return errorCode;
        }
    }
}
