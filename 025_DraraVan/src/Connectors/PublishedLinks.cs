namespace DraraVan.Connectors {
    using DraraVan.Utilities;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Collects site URLs that the office suite remembered, from the registry tracking keys and
    /// from shortcut folders.
    /// </summary>
    public class PublishedLinks : BaseConnector {
        const string cURL = "URL=";
        const string cDavWWWRoot = "/davwwwroot";
        const string cFile = "file://";
        const string cHttp = "http://";
        const string cHttps = "https://";
        const string cSSL = "@ssl";

        public const string cOffice11Hive = @"Software\Microsoft\Office\11.0\SharePointTracking";
        public const string cOffice12Hive = @"Software\Microsoft\Office\12.0\SharePointTracking";
        public const string cOffice14Hive = @"Software\Microsoft\Office\14.0\SharePointTracking";
        public const string cOffice15Hive = @"Software\Microsoft\Office\15.0\SharePointTracking";

        public static List<string> SharePointLinks {
            get {
                return new List<string>();
            }
        }

        private static List<string> grabOffice11SharePointLinks() {
            List<string> links = grabSharePointTracking(cOffice11Hive);

            // Versions 11 and 12 share the same shortcut folder under local application data.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Office\\My SharePoint Sites";
            List<string> links1 = grabSharePointOffice(path);

            List<string> urls = new List<string>();

            urls.AddRange(links);
            urls.AddRange(links1);
            return urls;
        }

        private static List<string> grabOffice12SharePointLinks() {
            List<string> links = grabSharePointTracking(cOffice12Hive);

            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Microsoft\\Office\\My SharePoint Sites";
            List<string> links1 = grabSharePointOffice(path);

            List<string> urls = new List<string>();

            urls.AddRange(links);
            urls.AddRange(links1);

            return urls;
        }

        private static List<string> grabOffice14SharePointLinks() {
            List<string> links = grabSharePointTracking(cOffice14Hive);

            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            int index = path.LastIndexOf('\\');
            if (index != -1) {
                path = path.Substring(0, index);
            }
            path += "\\SharePoint Sites";
            List<string> links1 = grabSharePointOffice(path);

            List<string> urls = new List<string>();
            urls.AddRange(links);
            urls.AddRange(links1);

            return urls;
        }

        private static List<string> grabOffice15SharePointLinks() {
            List<string> links = grabSharePointTracking(cOffice15Hive);

            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            int index = path.LastIndexOf('\\');
            if (index != -1) {
                path = path.Substring(0, index);
            }
            path += "\\SharePoint-WebSites";
            List<string> links1 = grabSharePointOffice(path);

            List<string> urls = new List<string>();
            urls.AddRange(links);
            urls.AddRange(links1);

            return urls;
        }

        private static List<string> grabSharePointTracking(string hive) {
            List<string> urls = new List<string>();

            try {
#pragma warning disable 0618
                // Each subkey of the tracking hive is one site whose URL value is read; a missing
                // hive yields an empty list.
                RegistryKey rootKey = Registry.CurrentUser.OpenSubKey(hive);

                if (rootKey != null) {
                    foreach (string skn in rootKey.GetSubKeyNames()) {
                        RegistryKey sitekey = rootKey.OpenSubKey(skn);
                        urls.Add(sitekey.GetValue(cUrl) as string);
                    }
                }
#pragma warning restore 0618
            } catch (Exception) {
            }

            return urls;
        }

        private static List<string> grabSharePointOffice(string folderPath) {
            List<string> urls = new List<string>();

			// A missing folder is normal when that office version never created it.
			if (!Directory.Exists(folderPath)) {
				return urls;
			}

            try {
                foreach (string file in Directory.GetFiles(folderPath)) {
					if (file.ToLowerInvariant().EndsWith(".url")) {
                        StreamReader sr = File.OpenText(file);
                        string url = readUrl(sr);
						if (url != null) {
							urls.Add(url);
						}
                        sr.Close();
                    }
                }
            } catch (Exception) {
            }

            return urls;
        }

        private static string readUrl(TextReader tr) {
            string url = null;
            string s = null;

            // Only the first line beginning with "URL=" is used; a file without one yields null
            // and is not added.
            while ((s = tr.ReadLine()) != null) {
                if (s.StartsWith(cURL)) {
                    url = s.Substring(cUrl.Length + 1);
                    break;
                }
            }

            if (url != null) {
                // The URL is lowercased before the replacements, so their lowercase constants
                // match regardless of the original case.
                url = url.ToLowerInvariant();
                url = url.Replace(cDavWWWRoot, "");
                if (url.Contains(cSSL)) {
                    url = url.Replace(cSSL, "");
                    url = url.Replace(cHttp, cHttps);
                }
                url = url.Replace(cFile, cHttp);
            }

            return url;
        }

        public PublishedLinks(IActivityReporter activityReporter, Uri uri)
            : base(activityReporter, General.EnsureContainerUri(uri)) {
        }
    }
}
