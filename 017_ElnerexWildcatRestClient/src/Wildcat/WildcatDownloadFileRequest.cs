using System.Net.Http;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient.Wildcat
{
    /// <summary>
    ///  Downloads the current version of a Wildcat file, returning the path of the downloaded item.
    /// </summary>
    public class WildcatDownloadFileRequest : RestRequest
    {
        private readonly string _filePath;
        private readonly string _fileId;
        private const string _basePath = "api/items";

        private readonly FileDownloader _fileDownloader = new FileDownloader();

        /// <summary>
        ///  Create a request to download a file
        /// </summary>
        /// <param name="fileId">Wildcat ID of the file</param>
        /// <param name="filePath">Filepath to save the downloaded file to.</param>
        /// <param name="callbacks">Optional callbacks</param>
        public WildcatDownloadFileRequest(string fileId, string filePath, RestRequestCallbacks callbacks = null) : base(callbacks)
        {
            _fileId = fileId;
            _filePath = filePath;
        }

        /// <summary>
        /// Same "contents" path that WildcatUpdateContentRequest posts to; here it is read with
        /// GET.
        /// </summary>
        internal override string Url => (string)new UrlQueryBuilder(_basePath).AppendPath(_fileId).AppendPath("contents");

        internal override HttpMethod HttpMethod => HttpMethod.Get;

        /// <summary>
        /// No JSON is parsed. The response body is handed to FileDownloader to write to _filePath,
        /// and its task result becomes the request result.
        /// </summary>
        protected override Task<object> ProcessResponseAsync()
        {
            return _fileDownloader.DownloadAsync(Response.Content, _filePath);
        }
    }
}
