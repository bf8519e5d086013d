/*
 * Turns failures from Dropbox API calls, HTTP and web requests, and timeouts into an ErrorCode
 * name, a localized description and a retry class. FlattenException walks an exception chain and,
 * where it recognizes the failure, replaces it with a plain Exception whose Message is an
 * ErrorCode name. For Dropbox route errors it first reduces the error payload to an ErrorCode
 * through the GetErrorCode overloads. Init then matches that message, case-insensitively, against
 * ErrorCode names to fill Type, Code and Description. IsTransientFault builds an instance just to
 * read its Type.
 */
using System;
using System.Net.Http;
using Elnerex.Wildcat.RestClient.Properties;
using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.Users;
using System.Net;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
	/// <summary>
	/// Every property is set once, by Init, from the constructor argument, and the instance holds
	/// no other state.
	/// </summary>
	public class DropboxErrorInfo : IRemoteErrorInfo
	{
		/// <summary>
		/// The argument can be an exception, an ErrorCode value, a string naming an ErrorCode, or
		/// free text; Init accepts any of these, and a null argument gives StandardError with an
		/// empty description.
		/// </summary>
		public DropboxErrorInfo(object code)
		{
			Init(code);
		}

    	/// <summary>
    	/// Only ServiceNotAvailable sets TemporaryError, and only ActivityLimitReached, RateLimit
    	/// or RetryLater set RateLimitError; every other outcome stays StandardError.
    	/// </summary>
    	public virtual EmjErrorType Type { get; protected set; }

		/// <summary>
		/// Holds the flattened exception's Message or the argument's ToString, so for mapped
		/// failures it is an ErrorCode name such as "NotFound".
		/// </summary>
		public virtual string Code { get; protected set; }

    	public virtual string Description { get; protected set; }

		/// <summary>
		/// Answers true only for the TemporaryError and RateLimitError classes. For example, an
		/// HTTP 503 flattens to "ServiceNotAvailable" and gives true, while a timeout flattens to
		/// "TimeOut", keeps StandardError and gives false.
		/// </summary>
		public static bool IsTransientFault(Exception e)
		{ 
			var dropboxException = new DropboxErrorInfo(e);
			return dropboxException.Type == EmjErrorType.TemporaryError ||
				dropboxException.Type == EmjErrorType.RateLimitError;
		}

		/// <summary>
		/// Returns either the input (or the first matching inner exception) unchanged, or a new
		/// Exception whose Message is an ErrorCode name. Only a Conflict result keeps the source
		/// failure, attached as the inner exception of a RemoteNameConflictException; every other
		/// replacement drops it.
		/// </summary>
		public static Exception FlattenException(Exception e)
		{
			var ex = e;
			// Walks InnerException links and stops at the first DropboxException or WebException.
			// If none is found, e ends as null and ex is still the input, so a TimeoutException is
			// still handled further down.
			while(e != null)
			{
				if (e is DropboxException || e is WebException)
				{
					ex = e;
					break;
				}
				e = e.InnerException;
			}

			// Once ex is matched, e points to the same object, so this test covers HTTP failures
			// from the Dropbox SDK and raw WebExceptions alike.
			if (ex is HttpException || e is WebException)
			{
				// These two subtypes are replaced with a plain Exception here, so the status
				// lookup below yields -1 for them and the status switch is skipped.
				if (ex is BadInputException)
				{
					var errorCode = ErrorCode.BadRequest;
					ex = new Exception(errorCode.ToString());
				}
				else if (ex is RetryException)
				{
					var errorCode = ErrorCode.RetryLater;
					ex = new Exception(errorCode.ToString());
				}

				// A result of -1 means "no HTTP status known"; only a positive status reaches the
				// status switch below.
				var status = (ex as HttpException)?.StatusCode ?? -1;
				// For a WebException the status comes from the HTTP response, and only in the
				// ProtocolError case. Transport failures are mapped straight to an ErrorCode
				// instead.
				if (status < 0 && ex is WebException)
				{
					var webException = (WebException) ex;
					switch (webException.Status)
					{
						// These statuses leave ex as the original WebException, so its own Message
						// passes through and later falls to the general description.
						case WebExceptionStatus.ReceiveFailure:
						case WebExceptionStatus.PipelineFailure:
						case WebExceptionStatus.RequestCanceled:
							break;
						// For example, a protocol error whose HttpWebResponse carries 404 sets
						// status to 404, and the switch below maps it to NotFound.
						case WebExceptionStatus.ProtocolError:
							var webResponse = webException.Response as HttpWebResponse;
							if (webResponse != null)
							{
								status = (int) webResponse.StatusCode;
							}
							break;
						// The replacement leaves status at -1, so the status switch does not
						// overwrite TimeOut.
						case WebExceptionStatus.Timeout:
							var errorCode = ErrorCode.TimeOut;
							ex = new Exception(errorCode.ToString());
							break;
						case WebExceptionStatus.NameResolutionFailure:
						case WebExceptionStatus.ConnectFailure:
						case WebExceptionStatus.SendFailure:
						case WebExceptionStatus.ProxyNameResolutionFailure:
							errorCode = ErrorCode.ServiceNotAvailable;
							ex = new Exception(errorCode.ToString());
							break;
						case WebExceptionStatus.UnknownError:
							errorCode = ErrorCode.UnknowError;
							ex = new Exception(errorCode.ToString());
							break;
					}
				}

				// Maps each HTTP status to one ErrorCode. Note that 429 becomes
				// ActivityLimitReached, which Init classes as RateLimitError.
				if (status > 0)
				{
					switch (status)
					{
						case 400:   // Bad input parameter
						case 406:	// Not Acceptable
							{
								var errorCode = ErrorCode.BadRequest;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 401:   // Bad or expired token.
							{
								var errorCode = ErrorCode.AuthError;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 403:	// Forbidden
						case 405:	// Method Not Allowed
							{
								var errorCode = ErrorCode.AccessDenied;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 404:   // Not found. Perhaps the object you asked for is invalid or deleted.
							{
								var errorCode =  ErrorCode.NotFound;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 429:      // Your app is making too many requests for the given user. Please retry the request after the time specified in the Retry-After header.
							{
								var errorCode =  ErrorCode.ActivityLimitReached;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 408:	// Request Timeout
						case 504:	// Gateway Timeout
							{
								var errorCode =  ErrorCode.TimeOut;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 500:	// Server Internal Error
						case 502:	// Bad Gateway
						case 503:	// Service Unavailable
							{
								var errorCode =  ErrorCode.ServiceNotAvailable;
								ex = new Exception(errorCode.ToString());
							}
							break;
						case 501:	// Not Implemented
						case 505:	// HTTP Version Not Supported
							{
								var errorCode =  ErrorCode.NotSupported;
								ex = new Exception(errorCode.ToString());
								break;
							}
						// Any other positive status, for example 409, becomes UnknowError.
						default:
							{
								var errorCode = ErrorCode.UnknowError;
								ex = new Exception(errorCode.ToString());
							}
							break;
					}
				}
			}
			else if(ex is DropboxException)
			{
				// The auth, access and rate-limit subtypes are checked before the route-error
				// table. Whatever they map to is final.
				if (ex is AuthException)
				{
					var errorCode =  ErrorCode.AuthError;
					ex = new Exception(errorCode.ToString());
				}
				else if (ex is AccessException)
				{
					var errorCode =  ErrorCode.AccessDenied;
					ex = new Exception(errorCode.ToString());
				}
				else if (ex is RateLimitException)
				{
					var errorCode =  ErrorCode.RateLimit;
					ex = new Exception(errorCode.ToString());
				}
				else
				{
					// The dictionary is rebuilt on each call and keyed by exact runtime type, so
					// an ApiException of an error type not listed here, or a subclass of a listed
					// one, finds no entry. Each entry returns UnknowError when ErrorResponse is
					// null.
					var mapfunctions = new System.Collections.Generic.Dictionary<Type, Func<Exception, ErrorCode>>
						{
							{typeof(ApiException<DownloadError>),  ex1 => (ex1 as ApiException<DownloadError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<DownloadError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<UploadError>), ex1 => (ex1 as ApiException<UploadError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<UploadError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<UploadSessionFinishError>), ex1 => (ex1 as ApiException<UploadSessionFinishError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<UploadSessionFinishError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<UploadSessionLookupError>), ex1 => (ex1 as ApiException<UploadSessionLookupError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<UploadSessionLookupError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<UploadSessionOffsetError>), ex1 => (ex1 as ApiException<UploadSessionOffsetError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<UploadSessionOffsetError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<GetMetadataError>), ex1 => (ex1 as ApiException<GetMetadataError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<GetMetadataError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<ListFolderError>), ex1 => (ex1 as ApiException<ListFolderError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<ListFolderError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<ListFolderContinueError>), ex1 => (ex1 as ApiException<ListFolderContinueError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<ListFolderContinueError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<CreateFolderError>), ex1 => (ex1 as ApiException<CreateFolderError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<CreateFolderError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<DeleteError>), ex1 => (ex1 as ApiException<DeleteError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<DeleteError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<RelocationError>), ex1 => (ex1 as ApiException<RelocationError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<RelocationError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<GetAccountError>), ex1 => (ex1 as ApiException<GetAccountError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<GetAccountError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.ListFolderMembersContinueError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.ListFolderMembersContinueError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.ListFolderMembersContinueError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.ListFileMembersError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.ListFileMembersError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.ListFileMembersError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.ListFileMembersContinueError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.ListFileMembersContinueError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.ListFileMembersContinueError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.SharedFolderAccessError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.SharedFolderAccessError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.SharedFolderAccessError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.SharingUserError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.SharingUserError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.SharingUserError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.ShareFolderError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.ShareFolderError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.ShareFolderError>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.ShareFolderErrorBase>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.ShareFolderErrorBase>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.ShareFolderErrorBase>)?.ErrorResponse) : ErrorCode.UnknowError},
							{typeof(ApiException<Dropbox.Api.Sharing.AddFolderMemberError>), ex1 => (ex1 as ApiException<Dropbox.Api.Sharing.AddFolderMemberError>)?.ErrorResponse != null ? GetErrorCode((ex1 as ApiException<Dropbox.Api.Sharing.AddFolderMemberError>)?.ErrorResponse) : ErrorCode.UnknowError}
						};

					// Without a matching entry, ex stays the original DropboxException; its
					// Message is compared with ErrorCode names later and will normally give the
					// general description.
					if (mapfunctions.ContainsKey(ex.GetType()))
					{
						var errorCode = mapfunctions[ex.GetType()].Invoke(ex);
						if (errorCode == ErrorCode.Conflict)
						{
							// Conflict keeps the original exception as the inner exception, and
							// its message "Conflict" still lets Init match ErrorCode.Conflict.
							ex = new RemoteNameConflictException(errorCode.ToString(), ex);
						}
						else
						{
							ex = new Exception(errorCode.ToString());
						}
					}
				}
			}
			else if (ex is TimeoutException)
			{
				// Reached only when no DropboxException or WebException was found in the chain and
				// the input itself is a TimeoutException.
				var errorCode = ErrorCode.TimeOut;
				ex = new Exception(errorCode.ToString());
			}

			// May be the input itself, an inner exception, or a new Exception, so callers should
			// not rely on getting back the object they passed in.
			return ex;
		}

		/// <summary>
		/// Tests the argument against the ErrorCode names in a fixed order. The first match picks
		/// the description and, for a few codes, the Type. Note that each IsExceptionMatch call
		/// flattens an exception argument again.
		/// </summary>
		private void Init(object code)
    	{
    		var errorType = EmjErrorType.StandardError;
    		var errorDescription = string.Empty;

    		try
    		{
    			// A string must be non-empty and any other object non-null. Otherwise nothing is
    			// matched, the description stays empty and the Type stays StandardError.
    			if (code is string ? !string.IsNullOrEmpty((string) code) : code != null)
    			{
    				// IsExceptionMatch accepts an exception, an ErrorCode value or a string; all
    				// three are compared through their text.
    				if (IsExceptionMatch(code, ErrorCode.AccessDenied))
    				{
    					errorDescription = Resources.ErrorAcessDenied;
    				}
    				else
    				if (IsExceptionMatch(code, ErrorCode.ActivityLimitReached) ||
						IsExceptionMatch(code, ErrorCode.RateLimit) ||
						IsExceptionMatch(code, ErrorCode.RetryLater))
    				{
    					// These three codes share one description and are what IsTransientFault
    					// treats as rate limiting.
    					errorDescription = Resources.ErrorActivityLimitReached;
						errorType = EmjErrorType.RateLimitError;
						}
    				else
					if(IsExceptionMatch(code, ErrorCode.AuthError))
						{
						errorDescription = Resources.ErrorAuthenticationFailure;
    				}
    				else
    				if (IsExceptionMatch(code, ErrorCode.BadRequest) ||
						IsExceptionMatch(code, ErrorCode.DisallowedName) ||
						IsExceptionMatch(code, ErrorCode.IncorrectOffset) ||
						IsExceptionMatch(code, ErrorCode.InvalidUser) ||
						IsExceptionMatch(code, ErrorCode.NoAccount) ||
						IsExceptionMatch(code, ErrorCode.NotFile) ||
						IsExceptionMatch(code, ErrorCode.NotFolder)
						)
					{
						// Several distinct codes share the invalid-request description, but Code
						// still holds the specific name, for example "IncorrectOffset".
						errorDescription = Resources.ErrorInvalidRequest;
    				}
    				else
					if(IsExceptionMatch(code, ErrorCode.Conflict))
						{
						errorDescription = Resources.ErrorConflict;
    				}
    				else
					if(IsExceptionMatch(code, ErrorCode.InsufficientSpace))
						{
						errorDescription = Resources.ErrorQuotaLimitReached;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.InvalidPath))
						{
						errorDescription = Resources.ErrorInvalidPath;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.NotFound))
						{
						errorDescription = Resources.ErrorItemNotFound;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.NotSupported))
						{
						errorDescription = Resources.ErrorNotSupported;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.ServiceNotAvailable))
						{
						// This is the only branch that marks a fault as temporary. TimeOut, just
						// below, keeps StandardError.
						errorDescription = Resources.ErrorServiceNotAvailable;
						errorType = EmjErrorType.TemporaryError;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.TimeOut))
						{
						errorDescription = Resources.ErrorTimeout;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.TooHugeOperation))
						{
						errorDescription = Resources.ErrorNotAllowed;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.EmailUnverified))
					{
						errorDescription = Resources.ErrorEmailUnverified;
					}
					else
					if(IsExceptionMatch(code, ErrorCode.UnknowError))
					{
						errorDescription = Resources.ErrorGeneralException;
					}
					else
					if(code is string)
						{
						// Free text that matches no ErrorCode name is used as the description
						// verbatim. For example, "Quota exceeded" gives Description and Code both
						// equal to "Quota exceeded".
						errorDescription = code as string;
    				}
    				else
						{
						errorDescription = Resources.ErrorGeneralException;
					}
    			}
			}
			catch (Exception)
    		{
    			// If a match throws part-way, any Type already set stays in place and only the
    			// description falls back to the general text.
    			errorDescription = Resources.ErrorGeneralException;
    		}

    		// These three assignments run on every path, including the catch and the null case.
    		Type = errorType;
    		// Flattens the argument once more, separately from the matching above, to get the name
    		// that is stored.
    		Code = GetErrorCodeName(code);
    		Description = errorDescription;
    	}

    	/// <summary>
    	/// Matches against the enum member's name, so the ErrorCode names themselves form the
    	/// contract between FlattenException and Init.
    	/// </summary>
    	private static bool IsExceptionMatch(object exceptionCode, ErrorCode code)
    	{
    		return IsExceptionMatch(exceptionCode, code.ToString());
    	}

    	/// <summary>
    	/// The exception types listed below are flattened first. Any other exception, such as a
    	/// plain Exception already produced by FlattenException, is compared by its Message as it
    	/// stands.
    	/// </summary>
    	private static bool IsExceptionMatch(object exceptionCode, string code)
    	{
			// An AggregateException is flattened through its InnerException link, so only its
			// first inner exception is examined.
			if (exceptionCode is DropboxException || exceptionCode is HttpRequestException || 
				exceptionCode is WebException || exceptionCode is TimeoutException ||
				exceptionCode is AggregateException)
			{
				exceptionCode = FlattenException((Exception)exceptionCode);
			}

			var isEqual = false;
			// Comparison is ordinal and ignores case, so the string "notfound" matches
			// ErrorCode.NotFound.
			if (exceptionCode is Exception)
    		{
    			isEqual = string.Equals(((Exception) exceptionCode).Message, code, StringComparison.OrdinalIgnoreCase);
    		}
    		else
    		{
    			// Non-exception arguments, such as a boxed ErrorCode or a string, are compared
    			// through ToString.
    			isEqual = string.Equals(exceptionCode.ToString(), code, StringComparison.OrdinalIgnoreCase);
    		}

			return isEqual;
		}

		/// <summary>
		/// Applies the same flattening rules as IsExceptionMatch, so Code holds exactly the text
		/// that was matched.
		/// </summary>
		private static string GetErrorCodeName(object exceptionCode)
		{
			if (exceptionCode is DropboxException || exceptionCode is HttpRequestException ||
				exceptionCode is WebException || exceptionCode is TimeoutException ||
				exceptionCode is AggregateException)
			{
				exceptionCode = FlattenException((Exception)exceptionCode);
			}

			var isEqual = string.Empty;
			if (exceptionCode is Exception)
			{
				isEqual = ((Exception)exceptionCode).Message;
			}
			else
			{
				// A null argument yields an empty string rather than null.
				isEqual = exceptionCode?.ToString() ?? string.Empty;
			}

			return isEqual;
		}

		#region Dropbox GetError Extensions

		/// <summary>
		/// Reached from the wrapper overloads below when their nested value is a LookupError. Any
		/// other tag, or null, gives UnknowError.
		/// </summary>
		internal static ErrorCode GetErrorCode(LookupError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsNotFile)
				{
					errorCode = ErrorCode.NotFile;
				}
				else if (err.IsNotFolder)
				{
					errorCode = ErrorCode.NotFolder;
				}
				else if (err.IsNotFound)
				{
					errorCode = ErrorCode.NotFound;
				}
				else if (err.IsMalformedPath)
				{
					errorCode = ErrorCode.InvalidPath;
				}
				else if (err.IsRestrictedContent)
				{
					errorCode = ErrorCode.AccessDenied;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// Conflict here is what makes FlattenException wrap the source failure in
		/// RemoteNameConflictException. Tags that are not checked give UnknowError.
		/// </summary>
		internal static ErrorCode GetErrorCode(WriteError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsConflict)
				{
					errorCode = ErrorCode.Conflict;
				}
				else if (err.IsDisallowedName)
				{
					errorCode = ErrorCode.DisallowedName;
				}
				else if (err.IsInsufficientSpace)
				{
					errorCode = ErrorCode.InsufficientSpace;
				}
				else if (err.IsMalformedPath)
				{
					errorCode = ErrorCode.InvalidPath;
				}
				else if (err.IsNoWritePermission)
				{
					errorCode = ErrorCode.AccessDenied;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// Passes on only the Reason, so a null err or a null Reason both end as UnknowError in the
		/// WriteError overload.
		/// </summary>
		internal static ErrorCode GetErrorCode(UploadWriteFailed err)
		{
			return GetErrorCode(err?.Reason);
		}

		/// <summary>
		/// Only the path tag is inspected. Any other download failure, or null, gives UnknowError.
		/// </summary>
		internal static ErrorCode GetErrorCode(DownloadError err)
		{
			return err?.IsPath == true? GetErrorCode(err.AsPath.Value):ErrorCode.UnknowError;
		}

		internal static ErrorCode GetErrorCode(UploadError err)
		{
			return err?.IsPath == true? GetErrorCode(err.AsPath.Value):ErrorCode.UnknowError;
		}

		/// <summary>
		/// Write-operation and shared-folder-target limits both become TooHugeOperation, which Init
		/// describes as not allowed.
		/// </summary>
		internal static ErrorCode GetErrorCode(UploadSessionFinishError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsPath)
				{
					errorCode = GetErrorCode(err.AsPath.Value);
				}
				else if (err.IsLookupFailed)
				{
					errorCode = GetErrorCode(err.AsLookupFailed.Value);
				}
				else if (err.IsTooManyWriteOperations || err.IsTooManySharedFolderTargets)
				{
					errorCode = ErrorCode.TooHugeOperation;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// Both the closed and not-closed session states map to BadRequest.
		/// </summary>
		internal static ErrorCode GetErrorCode(UploadSessionLookupError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsNotFound)
				{
					errorCode = ErrorCode.NotFound;
				}
				else if (err.IsIncorrectOffset)
				{
					errorCode = ErrorCode.IncorrectOffset;
				}
				else if (err.IsNotClosed ||
						 err.IsClosed)
				{
					errorCode = ErrorCode.BadRequest;
				}
			}

			return errorCode;
		}


		/// <summary>
		/// Every non-null offset error maps to IncorrectOffset, whatever its content.
		/// </summary>
		internal static ErrorCode GetErrorCode(UploadSessionOffsetError err)
		{
			if (err == null) return ErrorCode.UnknowError;

			return ErrorCode.IncorrectOffset;
		}


		internal static ErrorCode GetErrorCode(GetMetadataError err)
		{
			return err?.IsPath == true? GetErrorCode(err.AsPath.Value):ErrorCode.UnknowError;
		}

		internal static ErrorCode GetErrorCode(ListFolderError err)
		{
			return err?.IsPath == true? GetErrorCode(err.AsPath.Value):ErrorCode.UnknowError;
		}

		/// <summary>
		/// A reset listing cursor maps to BadRequest.
		/// </summary>
		internal static ErrorCode GetErrorCode(ListFolderContinueError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsPath)
				{
					errorCode = GetErrorCode(err.AsPath.Value);
				}
				else if (err.IsReset)
				{
					errorCode = ErrorCode.BadRequest;
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(CreateFolderError err)
		{
			return err?.IsPath == true? GetErrorCode(err.AsPath.Value):ErrorCode.UnknowError;
		}

		/// <summary>
		/// Lookup and write failures on the path are resolved through their own overloads; bulk
		/// limits become TooHugeOperation.
		/// </summary>
		internal static ErrorCode GetErrorCode(DeleteError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsPathLookup)
				{
					errorCode = GetErrorCode(err.AsPathLookup.Value);
				}
				else if (err.IsPathWrite)
				{
					errorCode = GetErrorCode(err.AsPathWrite.Value);
				}
				else if (err.IsTooManyWriteOperations || err.IsTooManyFiles)
				{
					errorCode = ErrorCode.TooHugeOperation;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// The first check stands apart from the chain below it, so a later match in that chain
		/// replaces BadRequest. When nothing there matches, BadRequest stays.
		/// </summary>
		internal static ErrorCode GetErrorCode(RelocationError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsCantCopySharedFolder ||
					err.IsCantMoveFolderIntoItself ||
					err.IsCantNestSharedFolder)
				{
					errorCode = ErrorCode.BadRequest;
				}
				if (err.IsDuplicatedOrNestedPaths)
				{
					errorCode = ErrorCode.Conflict;
				}
				else if (err.IsFromLookup)
				{
					errorCode = GetErrorCode(err.AsFromLookup.Value);
				}
				else if (err.IsFromWrite)
				{
					errorCode = GetErrorCode(err.AsFromWrite.Value);
				}
				else if (err.IsTo)
				{
					errorCode = GetErrorCode(err.AsTo.Value);
				}
				else if (err.IsTooManyFiles)
				{
					errorCode = ErrorCode.TooHugeOperation;
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(GetAccountError err)
		{
			// Only the no-account case is distinguished; every other case gives UnknowError.
			return err?.IsNoAccount == true ? ErrorCode.NoAccount:ErrorCode.UnknowError;
		}

		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.ListFolderMembersContinueError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsAccessError)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsInvalidCursor)
				{
					errorCode = ErrorCode.BadRequest;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// Reached from the file-member overloads for their access-error tag; a folder passed where
		/// a file was expected maps to NotFile.
		/// </summary>
		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.SharingFileAccessError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsIsFolder)
				{
					errorCode = ErrorCode.NotFile;
				}
				else if (err.IsNoPermission)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsInvalidFile)
				{
					errorCode = ErrorCode.NotFound;
				}
				else if (err.IsInsideOsxPackage ||
						 err.IsInsidePublicFolder)
				{
					errorCode = ErrorCode.BadRequest;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// Invalid and unmounted shared folders both become NotFound.
		/// </summary>
		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.SharedFolderAccessError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsNotAMember)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsInvalidId || err.IsUnmounted)
				{
					errorCode = ErrorCode.NotFound;
				}
				else if (err.IsEmailUnverified)
				{
					errorCode = ErrorCode.EmailUnverified;
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.SharingUserError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsEmailUnverified)
				{
					errorCode = ErrorCode.EmailUnverified;
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.ShareFolderError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsEmailUnverified)
				{
					errorCode = ErrorCode.EmailUnverified;
				}
				else if (err.IsNoPermission ||
						 err.IsTeamPolicyDisallowsMemberPolicy ||
						 err.IsDisallowedSharedLinkPolicy)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsBadPath)
				{
					errorCode = ErrorCode.InvalidPath;
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.ShareFolderErrorBase err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsEmailUnverified)
				{
					errorCode = ErrorCode.EmailUnverified;
				}
				else if (err.IsTeamPolicyDisallowsMemberPolicy ||
						 err.IsDisallowedSharedLinkPolicy)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsBadPath)
				{
					errorCode = ErrorCode.InvalidPath;
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.ListFileMembersError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsAccessError)
				{
					errorCode = GetErrorCode(err.AsAccessError.Value);
				}
				else if (err.IsUserError)
				{
					errorCode = GetErrorCode(err.AsUserError.Value);
				}
			}

			return errorCode;
		}

		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.ListFileMembersContinueError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsAccessError)
				{
					errorCode = GetErrorCode(err.AsAccessError.Value);
				}
				else if (err.IsUserError)
				{
					errorCode = GetErrorCode(err.AsUserError.Value);
				}
				else if (err.IsInvalidCursor)
				{
					errorCode = ErrorCode.BadRequest;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// Reached only through the bad-member tag of AddFolderMemberError. Several selector
		/// problems map to different codes in the order checked here.
		/// </summary>
		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.AddMemberSelectorError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsGroupNotOnTeam)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsGroupDeleted)
				{
					errorCode = ErrorCode.NotFound;
				}
				else if (err.IsInvalidEmail || err.IsInvalidDropboxId)
				{
					errorCode = ErrorCode.InvalidUser;
				}
				else if (err.IsAutomaticGroup)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsUnverifiedDropboxId)
				{
					errorCode = ErrorCode.EmailUnverified;
				}
			}

			return errorCode;
		}


		/// <summary>
		/// The access-error tag is resolved through the SharedFolderAccessError overload; a bad
		/// member is resolved through AddMemberSelectorError. RateLimit here is classed as a
		/// rate-limit fault by Init.
		/// </summary>
		internal static ErrorCode GetErrorCode(Dropbox.Api.Sharing.AddFolderMemberError err)
		{
			var errorCode = ErrorCode.UnknowError;
			if (err != null)
			{
				if (err.IsAccessError)
				{
					errorCode = GetErrorCode(err.AsAccessError.Value);
				}
				else if (err.IsNoPermission ||
						 err.IsTeamFolder ||
				         err.IsInsufficientPlan ||
				         err.IsCantShareOutsideTeam)
				{
					errorCode = ErrorCode.AccessDenied;
				}
				else if (err.IsTooManyInvitees ||
				         err.IsTooManyPendingInvites ||
				         err.IsTooManyMembers)
				{
					errorCode = ErrorCode.TooHugeOperation;
				}
				else if (err.IsRateLimit)
				{
					errorCode = ErrorCode.RateLimit;
				}
				else if (err.IsEmailUnverified)
				{
					errorCode = ErrorCode.EmailUnverified;
				}
				else if (err.IsBadMember)
				{
					errorCode = GetErrorCode(err.AsBadMember.Value);
				}
			}

			return errorCode;
		}

		#endregion

		/// <summary>
		/// Member names travel as exception messages and as Code, and are matched by name in Init.
		/// Renaming a member changes the text callers see in Code; the round trip keeps working
		/// only if Init refers to the renamed member too.
		/// </summary>
		public enum ErrorCode
		{
			AccessDenied,
			ActivityLimitReached,
			AuthError,
			BadRequest,
			Conflict,
			DisallowedName,
			IncorrectOffset,
			InsufficientSpace,
			InvalidPath,
			InvalidUser,
			NoAccount,
			NotFile,
			NotFolder,
			NotFound,
			NotSupported,
			RateLimit,
			RetryLater,
			ServiceNotAvailable,
			TimeOut,
			TooHugeOperation,
			EmailUnverified,
			UnknowError
		}
	}
}
