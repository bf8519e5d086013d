using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.Wildcat.RestClient.RemoteFiles
{
    public static class RemoteConstants
    {
        /// <summary>
        /// Entropy of the encoded tokens the places hand out and take back.
        /// </summary>
        public const string Entropy = "REMOTE_FILES_ENTROPY_PLACEHOLDER";

        public const int FileBufferSize = 81920;
        public const int DownloadChunkSize = 81920;

        /// <summary>
        /// Longest wait for one chunk of a download.
        /// </summary>
        public static readonly TimeSpan DownloadChunkTimeout = TimeSpan.FromSeconds(60);

        public const EmjTimeoutMethod DownloadChunkTimeoutMethod = EmjTimeoutMethod.ThrowTimeout;
    }

    /// <summary>
    /// What a chunk that times out ends in: a TimeoutException, or a cancellation.
    /// </summary>
    public enum EmjTimeoutMethod
    {
        ThrowTimeout,
        Cancel
    }

    public static class RemoteStreamExtensions
    {
        /// <summary>
        /// Copies chunk by chunk; each read must end within chunkTimeout, and token cancels between
        /// and during reads.
        /// </summary>
        public static async Task CopyToAsync(this Stream source, Stream destination, int chunkSize, TimeSpan chunkTimeout,
                                             EmjTimeoutMethod timeoutMethod, CancellationToken token)
        {
            var buffer = new byte[chunkSize];
            while (true)
            {
                token.ThrowIfCancellationRequested();
                var read = source.ReadAsync(buffer, 0, buffer.Length, token);
                if (await Task.WhenAny(read, Task.Delay(chunkTimeout, token)) != read)
                {
                    token.ThrowIfCancellationRequested();
                    if (timeoutMethod == EmjTimeoutMethod.ThrowTimeout)
                    {
                        throw new TimeoutException();
                    }
                    throw new OperationCanceledException();
                }
                int count = await read;
                if (count == 0)
                {
                    return;
                }
                await destination.WriteAsync(buffer, 0, count, token);
            }
        }
    }
}
