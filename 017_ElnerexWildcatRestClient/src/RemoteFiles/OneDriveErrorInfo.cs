/*
 * Translates Microsoft Graph and MSAL errors into an error type, a code string and a localized
 * description. FlattenException reduces an exception chain to a plain exception whose message is
 * the service code. Constructing OneDriveErrorInfo from that result, from a raw exception or from
 * a bare code string runs Init, which tests the input against a fixed sequence of known codes and
 * takes the first match. IsTransientFault reports whether that mapping classed the error as
 * temporary or rate-limited.
 */
using System;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Elnerex.Wildcat.RestClient.Properties;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    /// <summary>
    /// All three values are fixed in the constructor, and their setters are protected so a derived
    /// class can overwrite them.
    /// </summary>
    public class OneDriveErrorInfo : IRemoteErrorInfo
    {
        /// <summary>
        /// Accepts an exception, a code string or any other object; null or an empty string leaves
        /// Type at StandardError and both Description and Code empty.
        /// </summary>
        public OneDriveErrorInfo(object code)
        {
            Init(code);
        }

        #region --- IRemoteErrorInfo Members ---

        public virtual EmjErrorType Type
        {
            get;
            protected set;
        }
        /// <summary>
        /// The raw code as found on the input, not the matched table entry: a ServiceException's
        /// Error.Code, otherwise an exception's Message, or the string itself.
        /// </summary>
        public virtual string Code
        {
            get;
            protected set;
        }
        /// <summary>
        /// A localized text from Resources, or the input string itself when a string matched no
        /// known code.
        /// </summary>
        public virtual string Description
        {
            get;
            protected set;
        }

        #endregion

        /// <summary>
        /// For example, an exception whose message is ServiceNotAvailable matches
        /// case-insensitively, gets TemporaryError and gives true; one whose message is Timeout
        /// stays StandardError and gives false.
        /// </summary>
        public static bool IsTransientFault(Exception e)
        {
            var info = new OneDriveErrorInfo(e);
            return (info.Type == EmjErrorType.TemporaryError || info.Type == EmjErrorType.RateLimitError);
        }


        /// <summary>
        /// The loop stops at the first ServiceException or MsalException in the InnerException
        /// chain, starting with e itself; if the chain holds neither, the outermost exception is
        /// kept, so the TimeoutException test below only sees that outer one.
        /// </summary>
        public static Exception FlattenException(Exception e)
        {
            var actual = e;
            // Drill down to the bottom of the inner exceptions.
            while (e != null)
            {
                if (e is ServiceException || e is MsalException)
                {
                    actual = e;
                    break;
                }
                e = e.InnerException;
            }

            // Wrap ServiceException and MsalException into regular exceptions.
            if (actual is ServiceException)
            {
                var serviceException = (ServiceException)actual;
                // Only a name conflict keeps the service exception, as the inner exception of
                // RemoteNameConflictException; other service errors are replaced by a new
                // exception with no inner exception.
                if (string.Equals(serviceException.Error.Code, GraphErrorCode.NameAlreadyExists.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    actual = new RemoteNameConflictException(serviceException.Error.Code, actual);
                }
                else
                {
                    // The message becomes the bare code string, so that passing the result to the
                    // constructor later matches it against the code table by its message.
                    actual = new Exception(serviceException.Error.Code);
                }
            }
            else if (actual is MsalException)
            {
                // An MsalException is reduced the same way, with its ErrorCode as the message, so
                // Init can later match it against snake_case codes such as access_denied.
                actual = new Exception(((MsalException)actual).ErrorCode);
            }
            else if (actual is TimeoutException)
            {
                // A timeout becomes a message equal to the Timeout enum name, which Init maps to
                // the timeout description.
                actual = new Exception(GraphErrorCode.Timeout.ToString());
            }
            // Any other exception is returned as it came in, and a null argument comes back as
            // null.
            return actual;
        }

        /// <summary>
        /// The defaults stand when nothing matches; the branches run top to bottom, and the first
        /// match sets the description and, for two code groups, the type.
        /// </summary>
        private void Init(object code)
        {
            EmjErrorType type = EmjErrorType.StandardError;
            string description = string.Empty;

            try
            {
                // Proceeds for any non-null non-string object or for a non-empty string; null and
                // an empty string skip matching and keep the defaults.
                if (code != null && (!(code is string) || (code is string) && string.IsNullOrEmpty((string)code) == false))
                {
                    if (IsExceptionMatch(code, GraphErrorCode.AccessDenied) || IsExceptionMatch(code, GraphErrorCode.AccessRestricted))
                    {
                        description = Resources.ErrorAcessDenied;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.ActivityLimitReached))
                    {
                        description = Resources.ErrorActivityLimitReached;
                        // ActivityLimitReached is the only match that yields RateLimitError, which
                        // IsTransientFault counts as transient.
                        type = EmjErrorType.RateLimitError;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.AuthenticationCancelled))
                    {
                        description = Resources.ErrorAuthenticationCancelled;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.AuthenticationFailure))
                    {
                        description = Resources.ErrorAuthenticationFailure;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.ChildItemCountExceeded) ||
                             IsExceptionMatch(code, GraphErrorCode.MaxDocumentCountExceeded) ||
                             IsExceptionMatch(code, GraphErrorCode.MaxFolderCountExceeded) ||
                             IsExceptionMatch(code, GraphErrorCode.MaxItemCountExceeded) ||
                             IsExceptionMatch(code, GraphErrorCode.TotalAffectedItemCountExceeded))
                    {
                        description = Resources.ErrorMaxItemCountExceeded;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.GeneralException))
                    {
                        description = Resources.ErrorGeneralException;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.InvalidAcceptType) ||
                             IsExceptionMatch(code, GraphErrorCode.InvalidParameterFormat) ||
                             IsExceptionMatch(code, GraphErrorCode.InvalidQueryOption) ||
                             IsExceptionMatch(code, GraphErrorCode.InvalidRange) ||
                             IsExceptionMatch(code, GraphErrorCode.InvalidRequest) ||
                             IsExceptionMatch(code, GraphErrorCode.InvalidStartIndex))
                    {
                        description = Resources.ErrorInvalidRequest;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.InvalidPath) ||
                             IsExceptionMatch(code, GraphErrorCode.PathIsTooLong) ||
                             IsExceptionMatch(code, GraphErrorCode.PathTooDeep))
                    {
                        description = Resources.ErrorInvalidPath;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.ItemNotFound))
                    {
                        description = Resources.ErrorItemNotFound;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.MaxFileSizeExceeded) ||
                             IsExceptionMatch(code, GraphErrorCode.MaxFragmentLengthExceeded))
                    {
                        description = Resources.ErrorMaxFileSizeExceeded;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.NameAlreadyExists))
                    {
                        description = Resources.ErrorNameAlreadyExists;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.NotSupported))
                    {
                        description = Resources.ErrorNotSupported;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.NotAllowed))
                    {
                        description = Resources.ErrorNotAllowed;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.ServiceNotAvailable))
                    {
                        description = Resources.ErrorServiceNotAvailable;
                        // ServiceNotAvailable and the service_not_available code below are the
                        // only two matches that yield TemporaryError.
                        type = EmjErrorType.TemporaryError;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.Timeout))
                    {
                        description = Resources.ErrorTimeout;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.QuotaLimitReached))
                    {
                        description = Resources.ErrorQuotaLimitReached;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.Unauthenticated))
                    {
                        description = Resources.ErrorUnauthenticated;
                    }
                    else if (IsExceptionMatch(code, GraphErrorCode.UploadSessionFailed) ||
                             IsExceptionMatch(code, GraphErrorCode.UploadSessionIncomplete) ||
                             IsExceptionMatch(code, GraphErrorCode.UploadSessionNotFound))
                    {
                        description = Resources.ErrorUploadSessionFailed;
                    }
                    else if (IsExceptionMatch(code, "authentication_canceled"))
                    {
                        description = Resources.ErrorAuthenticationCancelled;
                    }
                    else if (IsExceptionMatch(code, "access_denied") || IsExceptionMatch(code, "consent_required"))
                    {
                        description = Resources.ErrorAcessDenied;
                    }
                    else if (IsExceptionMatch(code, "authentication_ui_failed"))
                    {
                        description = Resources.ErrorAuthenticationFailure;
                    }
                    else if (IsExceptionMatch(code, "service_not_available"))
                    {
                        description = Resources.ErrorServiceNotAvailable;
                        type = EmjErrorType.TemporaryError;
                    }
                    else if (IsExceptionMatch(code, "request_timeout"))
                    {
                        description = Resources.ErrorTimeout;
                    }
                    else if (IsExceptionMatch(code, "unknown_error"))
                    {
                        description = Resources.ErrorGeneralException;
                    }
                    else if (IsExceptionMatch(code, "duplicate_query_parameter"))
                    {
                        description = Resources.ErrorInvalidRequest;
                    }
                    else if (IsExceptionMatch(code, "non_https_redirect_failed"))
                    {
                        description = Resources.ErrorNotSupported;
                    }
                    else
                    {
                        // An unmatched string is used as a ready message, e.g. "Disk is full"
                        // becomes the Description verbatim, while an unmatched exception or other
                        // object gets the generic text.
                        if (code is string)
                        {
                            // Generic error, just pass through message.
                            description = (code as string);
                        }
                        else
                        {
                            description = Resources.ErrorGeneralException;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A throw during matching falls back to the generic text; Type stays StandardError
                // because each type assignment comes after a successful match.
                description = Resources.ErrorGeneralException;
            }

            // assign info
            Type = type;
            // This is computed outside the try block. Null input gives an empty code.
            Code = code == null ? string.Empty : GetErrorCodeName(code);
            Description = description;
        }

        /// <summary>
        /// Compares against the enum member's name, e.g. GraphErrorCode.ItemNotFound gives
        /// "ItemNotFound".
        /// </summary>
        private static bool IsExceptionMatch(object exception, GraphErrorCode code)
        {
            return IsExceptionMatch(exception, code.ToString());
        }

        /// <summary>
        /// An MsalException is compared by its error code and any other Exception by its message.
        /// Anything else is compared by ToString. All comparisons are case-insensitive.
        /// </summary>
        private static bool IsExceptionMatch(object exception, string code)
        {
            bool ret = false;
            if (exception is ServiceException)
            {
                // A ServiceException is compared through the Graph SDK's IsMatch rather than by
                // its message.
                ret = ((ServiceException)exception).IsMatch(code);
            }
            else if (exception is MsalException)
            {
                ret = string.Equals(((MsalException)exception).ErrorCode, code, StringComparison.OrdinalIgnoreCase);
            }
            else if (exception is Exception)
            {
                ret = string.Equals(((Exception)exception).Message, code, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                // Non-exception inputs, in practice code strings, compare by their own text; a
                // null argument would throw here, which Init avoids by checking for null first.
                ret = string.Equals(exception.ToString(), code, StringComparison.OrdinalIgnoreCase);
            }
            return ret;
        }

        /// <summary>
        /// Produces the Code value from the same texts the matching uses, except for an
        /// MsalException, which has no branch of its own and so yields its Message rather than its
        /// ErrorCode.
        /// </summary>
        private static string GetErrorCodeName(object exception)
        {
            string ret = string.Empty;
            if (exception is ServiceException)
            {
                // Falls back to the Message when the service exception has no Error or its Error
                // has no code.
                ret = ((ServiceException)exception).Error?.Code ?? ((Exception)exception).Message;
            }
            else if (exception is Exception)
            {
                ret = ((Exception)exception).Message;
            }
            else
            {
                ret = exception.ToString();
            }
            return ret;
        }
    }
}
