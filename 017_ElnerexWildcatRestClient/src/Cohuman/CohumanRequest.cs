/*
 * Base class for requests to the Cohuman service. Every request is an HTTP POST to one fixed
 * relative address, and the real Cohuman path and verb travel inside the JSON body built from
 * RequestData. Subclasses must set RequestData in their constructors, because CreateContent reads
 * it when the body is produced. On failure, GetErrorInfo reads the first ERRORTYPE response header
 * and, together with the JSON body, turns it into a RestRequestError, which it also stores in
 * RestError.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public abstract class CohumanRequest<T> : RestRequest<T> where T : class
	{
		private const int _unauthorizedTokenError = 401; 

		protected CohumanRequest(RestRequestCallbacks callbacks) : 
            base(callbacks)
		{
		}

		internal override string Url
		{
			get { return "oauth/cohuman/api"; }
		}

		internal override HttpMethod HttpMethod
		{
			get { return HttpMethod.Post; }
		}

		protected override bool ParseErrorAsJObject
		{
			get { return true; }
		}

		protected override bool ProcessHttpNotFoundResponse
		{
			get { return true; }
		}

		protected override HttpContent CreateContent()
		{
			return RequestData.PrepareRequestData();
		}

		protected CohumanRequestData RequestData { get; set; }
		
		/// <summary>
		/// Returns null when the header is absent or unrecognised and the status is not
		/// Unauthorized. Any exception while reading the body, such as a missing error object or a
		/// non-numeric code, is replaced by a generic error with code -1.
		/// </summary>
		protected override RestRequestError GetErrorInfo(dynamic responseData)
		{
			RestRequestError restError = null;
			try
			{
				var errorType = GetErrorType();
				// if server reveals cohuman error type use that error message, otherwise use error message from head.
				if (errorType == "COHUMAN_ERROR")
				{
					// For COHUMAN_ERROR the body is expected in the shape {"error": {"code": n,
					// "message": s}}.
					JObject errorJObj = (responseData as JObject)["error"] as JObject;
					int errorCode = (int)errorJObj["code"];
					string errorMessage = (string)errorJObj["message"];

					restError = new RestRequestError(Response.StatusCode, errorType, errorCode, errorMessage);
				}
				else if (errorType == "COHUMAN_TOKEN_ERROR")
				{
					//Cohuman will use status code 200 for all error codes, including not-authorized. Force Unauthorized to notify client of the real error
					restError = new RestRequestError(Response.StatusCode, _unauthorizedTokenError);
				}
				else if (errorType == "CONNECT_ERROR")
				{
					//Simulate connection errors when it isn't possible to actually connect with the server
					restError = new RestRequestError(Response.StatusCode, errorType, -1);
				}
				else if (Response.StatusCode == HttpStatusCode.Unauthorized)
				{
					restError = new RestRequestError(Response.StatusCode, errorType, -1);
				}
			}

			catch (Exception)
			{
				restError = new RestRequestError(Response.StatusCode, -1, "Failed to parse cohuman error code");
			}
			RestError = restError;
			return restError;
		}

		/// <summary>
		/// Takes only the first value of the ERRORTYPE header, and returns null when the header is
		/// absent or has no values.
		/// </summary>
		private string GetErrorType()
		{
			string errorType = null;
			IEnumerable<string> cohumanTokenErrors;
			if (Response.Headers.TryGetValues("ERRORTYPE", out cohumanTokenErrors) && cohumanTokenErrors != null)
			{
				IEnumerator<string> enumerator = cohumanTokenErrors.GetEnumerator();
				if (enumerator.MoveNext())
				{
					errorType = enumerator.Current;
				}
			}
			return errorType;
		}
	}
}
