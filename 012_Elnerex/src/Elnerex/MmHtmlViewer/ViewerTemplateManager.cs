/*
 * Locates the HTML viewer template and keeps a per-user copy in step with the version the cloud
 * service advertises. The constructor prefers a template in the user's local folder over the one
 * in the application folder. CheckForUpdates compares the local version file with the server's
 * JSON answer. When the server version is newer, it downloads the template into the local folder,
 * points TemplatePath at it and records the new version. Failures return false and leave a
 * readable reason in ErrorMessage for the caller to show.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Elnerex.MindManager.Interop;
using Newtonsoft.Json.Linq;

namespace Elnerex.MmHtmlViewer
{
    [CLSCompliant(false)]
    public class ViewerTemplateManager
    {
        private string _templateDownloadLink;
        /// <summary>
        /// Both versions start at 0.0, so a missing local version file makes any server version
        /// above 0.0 trigger a download.
        /// </summary>
        private Version _localTemplateVersion;
        private Version _serverTemplateVersion;
        private string _templateFilename;
        private string _versionFilename;

        public string TemplatePath { get; set; }
        public string ErrorMessage { get; set; }

        private Application _application;

        public ViewerTemplateManager(Application application)
        {
            _localTemplateVersion = new Version(0, 0);
            _serverTemplateVersion = new Version(0, 0);

            _templateFilename = "MmHtmlViewerTemplate.html";
            _versionFilename = "MmHtmlViewerTemplateVersion.txt";

            _application = application;
            var templateLocal = Path.Combine(application.GetPath(MmDirectory.mmDirectoryApplication), _templateFilename);
            var templateUser = Path.Combine(_application.GetPath(MmDirectory.mmDirectoryLocal), _templateFilename);

            // A downloaded user copy, once present, wins over the installed template.
            TemplatePath = File.Exists(templateUser) ? templateUser : templateLocal;
        }

        /// <summary>
        /// Returns true when the template is already current or a newer one was downloaded, and
        /// false when the server query or the download fails; the version file is only rewritten
        /// after a successful download.
        /// </summary>
        public async Task<bool> CheckForUpdates()
        {
            ReadLocalVersion();
            bool readServerVersionSucceeded = await ReadServerVersion();
            if (!readServerVersionSucceeded)
                return false;

            if (_localTemplateVersion < _serverTemplateVersion)
            {
                Trace.TraceInformation("updating template");

                readServerVersionSucceeded = await DownloadTemplate();
                if (readServerVersionSucceeded)
                {
                    UpdateLocalVersion();
                }
            }
            else
            {
                Trace.TraceInformation("template up to date");
            }

            return readServerVersionSucceeded;
        }

        private void ReadLocalVersion()
        {
            var versionFileLocal = Path.Combine(_application.GetPath(MmDirectory.mmDirectoryApplication), _versionFilename);
            var versionFileUser = Path.Combine(_application.GetPath(MmDirectory.mmDirectoryLocal), _versionFilename);
            // Uses the same user-first preference as the template path.
            var localFilePath = File.Exists(versionFileUser) ? versionFileUser : versionFileLocal;

            try
            {
                if (File.Exists(localFilePath))
                {
                    var localVersion = File.ReadAllText(localFilePath);
                    // Surrounding spaces and line breaks are trimmed before parsing, e.g.
                    // "2.1\r\n" parses as 2.1.
                    localVersion = localVersion.Trim(new char[] { ' ', '\n', '\r' });
                    if (Version.TryParse(localVersion, out _localTemplateVersion))
                    {
                        Trace.TraceInformation("local template version: " + _localTemplateVersion);
                    }
                }
            }
            catch (Exception)
            { }
        }

        private async Task<bool> ReadServerVersion()
        {
            var client = new HttpClient();
            var cloudUrl = _application.Options.ElnerexCloudUrl;
            // With a cloud URL ending in a slash, the relative "viewer" request resolves to
            // api/v23/viewer under it.
            client.BaseAddress = new Uri(cloudUrl + "api/v23/");

            try
            {
                var response = await client.GetAsync("viewer");
                response.EnsureSuccessStatusCode();

                var content = await response.Content.ReadAsStringAsync();
                var json = JObject.Parse(content);
                // The response must carry "version" and "url"; a missing key makes ToString throw,
                // and the catch records that message.
                var version = json["version"].ToString();
                _templateDownloadLink = json["url"].ToString();

                // Success needs a non-empty link and a parsable version; otherwise the raw
                // response body is kept in ErrorMessage for the failure dialog.
                var succeed = (_templateDownloadLink.Length > 0) &&
                              Version.TryParse(version, out _serverTemplateVersion);
                if (succeed)
                {
                    Trace.TraceInformation("server template version: " + _serverTemplateVersion);
                    Trace.TraceInformation("server download link: " + _templateDownloadLink);
                }
                else
                {
                    ErrorMessage = "Unexpected response.\n" + content;
                }

                return succeed;
            }
            catch (Exception exc)
            {
                // Inner exception text is appended because HTTP failures can wrap the underlying
                // cause.
                ErrorMessage = exc.Message;
                if (exc.InnerException != null)
                    ErrorMessage += "\n" + exc.InnerException.Message;

                return false;
            }
        }

        private async Task<bool> DownloadTemplate()
        {
            var destination = Path.Combine(_application.GetPath(MmDirectory.mmDirectoryLocal), _templateFilename);

            try
            {
                using (var client = new HttpClient())
                {
                    // The 30-minute timeout and header-only completion let a large template stream
                    // to disk instead of being buffered whole in memory.
                    client.Timeout = new TimeSpan(0, 30, 0);
                    using (var response =
                        await client.GetAsync(_templateDownloadLink, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            // Writing to a .tmp file first and then replacing or moving it means
                            // the destination never holds a partly downloaded template.
                            // File.Replace handles an existing copy, since File.Move fails onto an
                            // existing file.
                            var temporary = destination + ".tmp";
                            using (var file = File.Open(temporary, FileMode.Create))
                            {
                                await stream.CopyToAsync(file);
                            }
                            if (File.Exists(destination))
                                File.Replace(temporary, destination, null);
                            else
                                File.Move(temporary, destination);
                            // TemplatePath switches to the downloaded copy only after it is fully
                            // in place.
                            TemplatePath = destination;
                            return true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorMessage = exc.Message;
                if (exc.InnerException != null)
                    ErrorMessage += "\n" + exc.InnerException.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes the server version to the user's local folder; if this write fails, the next
        /// check still sees an older or missing version and downloads again.
        /// </summary>
        private void UpdateLocalVersion()
        {
            var filePath = Path.Combine(_application.GetPath(MmDirectory.mmDirectoryLocal), _versionFilename);
            try
            {
                File.WriteAllText(filePath, _serverTemplateVersion.ToString());
            }
            catch (Exception)
            { }
        }
    }
}
