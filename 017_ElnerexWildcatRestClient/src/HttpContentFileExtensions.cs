using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Elnerex.Wildcat.RestClient
{
    /// <summary>
    /// Writes a response body to a file.
    /// </summary>
    public static class HttpContentFileExtensions
    {
        /// <summary>
        /// Without overwrite an existing file is an error (FileMode.CreateNew).
        /// </summary>
        public static async Task ReadAsFileAsync(this HttpContent content, string fileName, bool overwrite)
        {
            using (var fileStream = new FileStream(fileName, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                await content.CopyToAsync(fileStream);
            }
        }
    }
}
