using Elnerex.IO.Log;

namespace Elnerex.Wildcat.RestClient
{
    /// <summary>
    /// A log record that can add the request line and the error of a REST request before it is logged.
    /// </summary>
    public interface IRestRequestLogRecord : ILogRecord
    {
        IRestRequestLogRecord AppendRequestData();
        IRestRequestLogRecord AppendErrorInfo();
    }
}
