/*
 * Downloads a URL to a local path, can re-render SVG content as PNG in place, and can schedule the
 * file's deletion shortly afterwards. Any failure, including a non-success status from
 * EnsureSuccessStatusCode, is logged and reported as false instead of being thrown.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using Elnerex.IO.Log;
using Svg;
using System.Drawing.Imaging;
using System.IO;
using Elnerex.IO.Utilities;

namespace Elnerex.Wildcat.RestClient
{
    public class GenericFileDownloader
    {
        public static async Task<bool> DownloadFileAsync(HttpClient client, string downloadUrl, string tempPath, bool forceSvgConvert, bool autoCleanup)
        {
            try
            {
                RestSyncronizationContext.SetSynchronizationContext();
                using (var response = await client.GetAsync(downloadUrl))
                {
                    response.EnsureSuccessStatusCode();
                    await response.Content.ReadAsFileAsync(tempPath, true);

                    // The PNG overwrites the SVG at the same path whenever the URL contains ".svg"
                    // anywhere or conversion is forced.
                    if (downloadUrl.Contains(".svg") | forceSvgConvert)
                    {
                        SvgDocument svgDoc = SvgDocument.Open<SvgDocument>(tempPath);
                        svgDoc.Draw().Save(tempPath, ImageFormat.Png);
                    }

                    if (autoCleanup)
                    {
                        // One-shot timer: it fires once after 500 ms (the period is Infinite) and
                        // posts the delete to the REST context. The method has already returned
                        // true by then, so callers have about half a second to use the file.
                        var timer = new Timer(h =>
                        {
                            try
                            {
                                RestSyncronizationContext.Post((_ =>
                                {
                                    File.Delete(tempPath);
                                }));
                            }
                            catch (Exception)
                            {
                            }
                        }, null, 500, Timeout.Infinite);
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogManager.LogExceptionAsError(e, "REST", "GenericFileDownloader.DownloadFileAsync");
                return false;
            }

            return true;
        }
    }
}
