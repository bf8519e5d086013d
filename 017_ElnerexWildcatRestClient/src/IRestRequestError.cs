using System;
using System.Net;

namespace Elnerex.Wildcat.RestClient
{
    /// <summary>
    /// The read-only view of a failed request's error that callbacks receive (see RestRequestError).
    /// </summary>
    public interface IRestRequestError
    {
        HttpStatusCode? HttpStatusCode { get; }
        int? RestErrorCode { get; }
        Exception Exception { get; }
        string ErrorMessage { get; }
        string ErrorType { get; }
    }
}
