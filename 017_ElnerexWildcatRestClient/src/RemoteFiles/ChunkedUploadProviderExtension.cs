/*
 * Sends the chunk requests of a Graph chunked upload session one after another and returns the
 * drive item from the first response that reports the upload finished. After each chunk the first
 * collected exception, if any, is thrown; if no chunk finishes the upload, the session status is
 * refreshed and a ClientException is thrown.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Graph;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    internal static class ChunkedUploadProviderExtension
    {
        internal static async Task<DriveItem> UploadAsync(this ChunkedUploadProvider uploader, CancellationToken token)
        {
            var allRequests = uploader.GetUploadChunkRequests().ToList();
            foreach (var request in allRequests)
            {
                var exceptions = new System.Collections.Generic.List<System.Exception>();
                var result = await uploader.GetChunkRequestResponseAsync(request, exceptions).ConfigureAwait(continueOnCapturedContext: false);
                // The token is not passed to the chunk call, so cancellation is only noticed
                // between chunks, after a response has arrived.
                token.ThrowIfCancellationRequested();
                if (exceptions.Any())
                {
                    throw exceptions.First();
                }
                else if (result.UploadSucceeded)
                {
                    return result.ItemResponse;
                }
            }
            await uploader.UpdateSessionStatusAsync().ConfigureAwait(continueOnCapturedContext: false);
            throw new ClientException(new Error() { Message = "Upload failed." });
        }
    }
}
