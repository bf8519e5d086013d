/*
 * Extension methods for reading HTTP response bodies and building multipart request bodies. The
 * two readers share one helper that reads the whole body as text and parses it as a Json.NET
 * JObject or JArray. The two writers add a file's bytes or a plain string as parts of a multipart
 * form.
 */
using Newtonsoft.Json.Linq;

using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System;
using System.Diagnostics;

namespace Elnerex.Wildcat.RestClient
{
    static class HttpContentExtensions
    {
        /// <summary>
        /// This lock is static and shared by all callers, so only one AddFileContent body runs at a
        /// time across threads.
        /// </summary>
        private static readonly object _locker = new object();

        #region Interface Implementation

        public static Task<JObject> ReadAsJObjectAsync(this HttpContent content)
        {
            return ReadAsync<JObject>(content, JObject.Parse);
        }
      
        public static Task<JArray> ReadAsJArrayAsync(this HttpContent content)
        {
            return ReadAsync<JArray>(content, JArray.Parse);
        }

        public static void AddFileContent(this MultipartFormDataContent content, string filePath)
        {
            lock (_locker)
            {
                Trace.WriteLine("HttpContentExtensions.AddFileContent started");

                FileInfo fi = new FileInfo(filePath);

                string name = fi.Name;

                // The whole file is read into memory at once, and a missing path throws here
                // before any part is added.
                ByteArrayContent content1 = new ByteArrayContent(File.ReadAllBytes(fi.FullName));
                content1.Headers.Add("Content-Type", "application/binary");

                // Every file part uses the form field name contents and carries the file's own
                // name without its directory.
                content.Add(content1, "contents", name);

                Trace.WriteLine("HttpContentExtensions.AddFileContent ended");
            }
        }

        public static void AddStringConent(this MultipartFormDataContent content, string contentString, string name)
        {
            var stringContent = new StringContent(contentString);
            content.Add(stringContent, name);
        }

        #endregion //Interface Implementation

        #region HelperMethods

        private static Task<T> ReadAsync<T>(HttpContent content, Func<string, T> Parse)
        {
            // If reading the stream fails, t.Result rethrows and the returned task faults, and a
            // parse error faults it the same way.
            var task = content.ReadAsStreamAsync().ContinueWith(t =>
            {
                using (var streamReader = new StreamReader(t.Result))
                {
                    return Parse(streamReader.ReadToEnd());
                }
            });

            return task;
        }

        #endregion //HelperMethods
      
    }
}
