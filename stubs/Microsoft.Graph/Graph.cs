// Stands in for the Microsoft Graph client library: its error codes and exceptions, DriveItem, and
// the chunked upload of a file to an upload session (PUT each byte range to the session's URL; the
// last answer carries the item; GET the URL for the ranges still expected).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.Graph
{
    public enum GraphErrorCode
    {
        AccessDenied, AccessRestricted, ActivityLimitReached, AuthenticationCancelled, AuthenticationFailure,
        ChildItemCountExceeded, GeneralException, InvalidAcceptType, InvalidParameterFormat, InvalidPath,
        InvalidQueryOption, InvalidRange, InvalidRequest, InvalidStartIndex, ItemNotFound, MaxDocumentCountExceeded,
        MaxFileSizeExceeded, MaxFolderCountExceeded, MaxFragmentLengthExceeded, MaxItemCountExceeded,
        NameAlreadyExists, NotAllowed, NotSupported, PathIsTooLong, PathTooDeep, QuotaLimitReached,
        ServiceNotAvailable, Timeout, TotalAffectedItemCountExceeded, Unauthenticated, UploadSessionFailed,
        UploadSessionIncomplete, UploadSessionNotFound
    }

    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class ServiceException : Exception
    {
        public ServiceException(Error error, Exception innerException = null) : base(error?.Message ?? error?.Code, innerException)
        {
            Error = error;
        }

        public Error Error { get; }

        public bool IsMatch(string errorCode)
        {
            return string.Equals(Error?.Code, errorCode, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class ClientException : ServiceException
    {
        public ClientException(Error error, Exception innerException = null) : base(error, innerException)
        {
        }
    }

    public class DriveItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public long? Size { get; set; }
    }

    public class UploadSession
    {
        public string UploadUrl { get; set; }
        public IEnumerable<string> NextExpectedRanges { get; set; }
    }

    public class UploadChunkRequest
    {
        internal UploadChunkRequest(string url, long rangeBegin, long rangeEnd, long totalLength)
        {
            RequestUrl = url;
            RangeBegin = rangeBegin;
            RangeEnd = rangeEnd;
            TotalSessionLength = totalLength;
        }

        public string RequestUrl { get; }
        public long RangeBegin { get; }
        public long RangeEnd { get; }
        public long TotalSessionLength { get; }
    }

    public class UploadChunkResult
    {
        public UploadSession UploadSession { get; internal set; }
        public DriveItem ItemResponse { get; internal set; }
        public bool UploadSucceeded => ItemResponse != null;
    }

    /// <summary>
    /// Uploads a stream to an upload session in chunks of maxChunkSize bytes.
    /// </summary>
    public class ChunkedUploadProvider
    {
        private readonly UploadSession _session;
        private readonly Stream _stream;
        private readonly int _maxChunkSize;
        private readonly HttpClient _http = new HttpClient();

        public ChunkedUploadProvider(UploadSession session, Stream uploadStream, int maxChunkSize = 5 * 1024 * 1024)
        {
            _session = session;
            _stream = uploadStream;
            _maxChunkSize = maxChunkSize;
        }

        public IEnumerable<UploadChunkRequest> GetUploadChunkRequests()
        {
            long length = _stream.Length;
            for (long begin = 0; begin < length || begin == 0 && length == 0; begin += _maxChunkSize)
            {
                yield return new UploadChunkRequest(_session.UploadUrl, begin, Math.Min(begin + _maxChunkSize, length) - 1, length);
                if (length == 0) yield break;
            }
        }

        /// <summary>
        /// Sends one chunk; a failure is added to exceptionTrackingList and the result is empty.
        /// </summary>
        public async Task<UploadChunkResult> GetChunkRequestResponseAsync(UploadChunkRequest request, ICollection<Exception> exceptionTrackingList)
        {
            try
            {
                var bytes = new byte[request.RangeEnd - request.RangeBegin + 1];
                _stream.Seek(request.RangeBegin, SeekOrigin.Begin);
                int read = 0;
                while (read < bytes.Length)
                {
                    int n = await _stream.ReadAsync(bytes, read, bytes.Length - read);
                    if (n == 0) break;
                    read += n;
                }
                var content = new ByteArrayContent(bytes);
                content.Headers.ContentRange = new ContentRangeHeaderValue(request.RangeBegin, request.RangeEnd, request.TotalSessionLength);
                var response = await _http.PutAsync(request.RequestUrl, content);
                var json = await ReadAsync(response);
                return (int)response.StatusCode == 202
                    ? new UploadChunkResult { UploadSession = json.ToObject<UploadSession>() }
                    : new UploadChunkResult { ItemResponse = json.ToObject<DriveItem>() };
            }
            catch (Exception e)
            {
                exceptionTrackingList.Add(e);
                return new UploadChunkResult();
            }
        }

        public async Task<UploadSession> UpdateSessionStatusAsync()
        {
            var session = (await ReadAsync(await _http.GetAsync(_session.UploadUrl))).ToObject<UploadSession>();
            _session.NextExpectedRanges = session.NextExpectedRanges;
            return session;
        }

        private static async Task<JObject> ReadAsync(HttpResponseMessage response)
        {
            var json = JObject.Parse(await response.Content.ReadAsStringAsync());
            if (!response.IsSuccessStatusCode)
            {
                throw new ServiceException(json["error"]?.ToObject<Error>() ?? new Error { Code = GraphErrorCode.GeneralException.ToString() });
            }
            return json;
        }
    }
}
