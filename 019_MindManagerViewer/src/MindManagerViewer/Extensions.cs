using System;
using System.IO;

namespace MindManagerViewer
{
    /// <summary>
    /// Classifies link addresses and file paths by their file type (the extension of the path, for a URL
    /// the extension of its path part).
    /// </summary>
    public static class Extensions
    {
        public static DocType GetFileType(this string url)
        {
            string path = url;
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) path = path.Substring(0, cut);
            Uri uri;
            if (path.Contains("://") && Uri.TryCreate(path, UriKind.Absolute, out uri)) path = uri.AbsolutePath;
            string extension;
            try
            {
                extension = Path.GetExtension(path).ToLowerInvariant();
            }
            catch (ArgumentException)
            {
                return DocType.None;
            }
            switch (extension)
            {
                case ".mmap": case ".mmas": case ".mmat": case ".mmmp": case ".mmpx":
                    return DocType.MindManagerDocument;
                case ".doc": case ".docx": case ".dot":
                    return DocType.MSWordDocument;
                case ".xls": case ".xlsx": case ".xlt":
                    return DocType.MSExcelDocument;
                case ".ppt": case ".pptx": case ".pps": case ".pot":
                    return DocType.MSPowerpointDocument;
                case ".vsd": case ".vsdx": case ".vss": case ".vst":
                    return DocType.MSVisioDocument;
                case ".docm": case ".dotx": case ".dotm": case ".xlsm": case ".xlsb": case ".xltx": case ".xltm":
                case ".pptm": case ".potx": case ".potm": case ".ppsx": case ".ppsm":
                    return DocType.OFFICEOpenXMLDocument;
                case ".bmp":
                    return DocType.BitMapImageFile;
                case ".gif":
                    return DocType.GIFImageFile;
                case ".jpg": case ".jpeg":
                    return DocType.JPGImageFile;
                case ".pdf":
                    return DocType.PDFDocument;
                case ".rtf":
                    return DocType.RTFDocument;
                case ".txt":
                    return DocType.TextDocument;
                default:
                    return DocType.None;
            }
        }

        /// <summary>Word, Excel, PowerPoint, Visio and the other Office Open XML documents.</summary>
        public static bool IsOfficeDocType(this string url)
        {
            switch (url.GetFileType())
            {
                case DocType.MSWordDocument:
                case DocType.MSExcelDocument:
                case DocType.MSPowerpointDocument:
                case DocType.MSVisioDocument:
                case DocType.OFFICEOpenXMLDocument:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>An Office document on a server (a URL with a scheme), which the Office programs open themselves.</summary>
        public static bool IsOfficeDocUrl(this string url)
        {
            return url.Contains("://") && !url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && url.IsOfficeDocType();
        }

        /// <summary>
        /// Files that open outside the viewer: programs, and Office documents unless the Office preview is on
        /// (settings pane).
        /// </summary>
        public static bool IsOpenExternalDocType(this string url)
        {
            string extension = Path.GetExtension(url.Split('?', '#')[0]).ToLowerInvariant();
            if (extension == ".exe" || extension == ".bat" || extension == ".cmd" || extension == ".com" || extension == ".msi" || extension == ".lnk")
            {
                return true;
            }
            return url.IsOfficeDocType() && !RegistryHelper.OfficePreview;
        }
    }
}
