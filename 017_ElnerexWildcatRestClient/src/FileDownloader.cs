/*
 * Copies an HTTP response body into a file and returns a task that completes with null when the
 * copy ends, closing the file on success and on failure.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient
{
    internal class FileDownloader : IDisposable
    {
        private FileStream _stream;

        public void Dispose()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public Task<Object> DownloadAsync(HttpContent httpContent, string filePath)
        {
            try
            {
                // FileMode.Create replaces any existing file; an open error is returned as a
                // faulted task rather than thrown.
                _stream = new FileStream(filePath, FileMode.Create);
            }
            catch (Exception e)
            {
                return TaskUtilities.CreateTaskFromException<object>(e, true);
            }

            return httpContent.CopyToAsync(_stream).ContinueWith<object>(t =>
                {
                    // The file is closed before the outcome is checked, so a failed copy still
                    // releases it.
                    Dispose();

                    if (t.IsFaulted)
                    {
                        throw t.Exception.InnerException;
                    }

                    return null;
                });
        }
    }
}
