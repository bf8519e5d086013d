/*
 * Collects the Cohuman path, the verb and the named parameters for one request, then wraps them
 * into the JSON body {url, type, params}.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;

namespace Elnerex.Wildcat.RestClient.Cohuman
{
	public class CohumanRequestData
	{
		private readonly string _url;
		private readonly string _method;
		private readonly dynamic _parameters = new ExpandoObject();

		public CohumanRequestData(string url, string method)
		{
			_url = url;
			_method = method;
		}

		/// <summary>
		/// Setting the same name twice keeps the last value.
		/// </summary>
		public void AddRequestParameter(string name, dynamic value)
		{
			((IDictionary<string, object>)_parameters)[name] = value; 
		}

		public void AddDateTimeParameter(string name, DateTime? value)
		{
			// The escaped slashes stay literal whatever the culture's date separator is, giving
			// two-digit month and day. A null value becomes an empty string.
			AddRequestParameter(name, value.HasValue ? value.Value.ToString("MM\\/dd\\/yyyy") : string.Empty);
		}

		public HttpContent PrepareRequestData()
		{
			dynamic data = new ExpandoObject();
			data.url = this._url;
			data.type = this._method;
			(data as IDictionary<string, object>).Add("params", this._parameters);
			var theHttpContent = HttpContentUtilities.CreateJsonContent(data, true); 
			return theHttpContent;
		}
	}
}
