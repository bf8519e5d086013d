using System;
using System.IO;
using System.Linq;

namespace Elnerex
{
    /// <summary>
    /// File path helpers shared by the add-ins and the grid readers.
    /// </summary>
    public static class FileUtilities
    {
        private static readonly char[] s_invalidFileNameChars = Path.GetInvalidFileNameChars()
            .Union(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' })
            .Union(Enumerable.Range(0, 32).Select(i => (char)i))
            .ToArray();

        /// <summary>
        /// A rooted drive or network path, or an absolute URI.
        /// </summary>
        public static bool IsAbsolutePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            Uri uri;
            return (path.Length > 2 && char.IsLetter(path[0]) && path[1] == ':' && (path[2] == '\\' || path[2] == '/'))
                || path.StartsWith(@"\\") || path.StartsWith("/")
                || (Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.Scheme.Length > 1);
        }

        /// <summary>
        /// Resolves a path against a base folder. An absolute path is returned as it is; when the
        /// path can't be resolved, false is returned and the out value is the path as given.
        /// </summary>
        public static bool TryMakeFullPath(string basePath, string path, out string fullPath)
        {
            fullPath = path;
            if (string.IsNullOrEmpty(path))
                return false;
            if (IsAbsolutePath(path))
                return true;
            if (string.IsNullOrEmpty(basePath))
                return false;
            try
            {
                fullPath = Path.GetFullPath(Path.Combine(basePath, path));
                return true;
            }
            catch (Exception)
            {
                fullPath = path;
                return false;
            }
        }

        /// <summary>
        /// The path of the file name in the folder, numbered "name (1).ext", "name (2).ext", … when
        /// a file of that name exists.
        /// </summary>
        public static string MakeUniqueFilename(string folder, string fileName)
        {
            var path = Path.Combine(folder, fileName);
            var name = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            for (int i = 1; File.Exists(path) || Directory.Exists(path); i++)
            {
                path = Path.Combine(folder, $"{name} ({i}){extension}");
            }
            return path;
        }

        /// <summary>
        /// Drops the characters a file name may not hold.
        /// </summary>
        public static string RemoveInvalidPathSymbols(string fileName)
        {
            return fileName == null ? null : new string(fileName.Where(ch => !s_invalidFileNameChars.Contains(ch)).ToArray());
        }
    }

    /// <summary>
    /// HTML text helpers.
    /// </summary>
    public static class HtmlUtils
    {
        /// <summary>
        /// The content between the body tags of an HTML document, or the text itself when it has
        /// no body.
        /// </summary>
        public static string GetBodyContent(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            var start = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
                return html;
            start = html.IndexOf('>', start);
            if (start < 0)
                return html;
            var end = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            if (end < start)
                end = html.Length;
            return html.Substring(start + 1, end - start - 1);
        }
    }
}
