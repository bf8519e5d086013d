using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DraraVan.Utilities
{
    /// <summary>
    /// Site address and text helpers shared by the connectors and their callers.
    /// </summary>
    public static class General
    {
        /// <summary>
        /// A site address as a container: the path ends with "/", so relative addresses resolve
        /// inside the site.
        /// </summary>
        public static Uri EnsureContainerUri(Uri uri)
        {
            if (uri == null)
                return null;
            UriBuilder b = new UriBuilder(uri);
            if (!b.Path.EndsWith("/"))
                b.Path += "/";
            return b.Uri;
        }

        public static Uri BuildContainerUri(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            return EnsureContainerUri(new Uri(NormalizeSiteUrl(url)));
        }

        /// <summary>
        /// Trims the address, adds http:// when no scheme is given and drops a trailing page
        /// (…/default.aspx, …/Forms/AllItems.aspx) or the _layouts part.
        /// </summary>
        public static string NormalizeSiteUrl(string url)
        {
            if (url == null)
                return null;
            url = url.Trim();
            if (url.IndexOf("://", StringComparison.Ordinal) < 0)
                url = "http://" + url;
            int layouts = url.IndexOf("/_layouts", StringComparison.OrdinalIgnoreCase);
            if (layouts > 0)
                url = url.Substring(0, layouts);
            if (url.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
            {
                url = url.Substring(0, url.LastIndexOf('/'));
                if (url.EndsWith("/Forms", StringComparison.OrdinalIgnoreCase) || url.EndsWith("/Pages", StringComparison.OrdinalIgnoreCase))
                    url = url.Substring(0, url.LastIndexOf('/'));
            }
            if (!url.EndsWith("/"))
                url += "/";
            return url;
        }

        public static bool IsEmail(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^[^@\s;#]+@[^@\s;#]+\.[^@\s;#]+$");
        }

        /// <summary>
        /// Splits a category value ("a;b" or "1;#a;#2;#b") into its distinct names.
        /// </summary>
        public static List<string> SplitCategories(string categories)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(categories))
                return result;
            foreach (string part in categories.Split(';'))
            {
                string s = part.Trim();
                if (s.StartsWith("#"))
                    s = s.Substring(1);
                int n;
                if (s.Length == 0 || int.TryParse(s, out n))
                    continue;
                if (!result.Contains(s))
                    result.Add(s);
            }
            return result;
        }
    }
}
