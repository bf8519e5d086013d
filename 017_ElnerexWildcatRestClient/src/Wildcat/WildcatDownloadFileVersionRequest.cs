using System.Net.Http;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    /// Downloads the specified version of a wildcat file, returning the path of the downloaded item.
    /// </summary>
    public sealed class WildcatDownloadFileVersionRequest : RestRequest
    {
        private readonly string _versionId;
        private readonly string _filePath;

        private const string _basePath = "api/items/version";

        private readonly FileDownloader _fileDownloader = new FileDownloader();

        /// <summary>
        /// Create a request to download the contents of a file.
        /// </summary>
        /// <param name="versionId">Wildcat id of the version to download</param>
        /// <param name="filePath">Filepath to save the downloaded file to.</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatDownloadFileVersionRequest(string versionId, string filePath, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _versionId = versionId;
            _filePath = filePath;
        }

        /// <summary>
        /// Addressed by version id alone, with segments version id then "contents"; no file id is
        /// needed.
        /// </summary>
        internal override string Url => new UrlQueryBuilder(_basePath).AppendPath(_versionId, "contents").Url;

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        /// <summary>
        /// No JSON is parsed. FileDownloader writes the response body to _filePath, and its task
        /// result becomes the request result.
        /// </summary>
        protected override Task<object> ProcessResponseAsync()
        {
            return _fileDownloader.DownloadAsync(Response.Content, _filePath);
        }
    }
}
