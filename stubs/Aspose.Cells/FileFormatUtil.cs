// Stands in for Aspose.Cells (paid key, not used): finding a file's format from its content.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Aspose.Cells
{
    public class FileFormatInfo
    {
        internal FileFormatInfo(LoadFormat loadFormat) { LoadFormat = loadFormat; }
        public LoadFormat LoadFormat { get; }
    }

    public static class FileFormatUtil
    {
        public static FileFormatInfo DetectFileFormat(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return new FileFormatInfo(Detect(stream, path));
            }
        }

        /// <summary>
        /// Zip packages by their parts, the old binary format by its signature, XML and HTML by
        /// their root, and text by its separators (or a .csv/.tsv name); anything else is Unknown.
        /// </summary>
        internal static LoadFormat Detect(Stream stream, string path)
        {
            var head = new byte[4096];
            var count = stream.Read(head, 0, head.Length);
            stream.Position = 0;
            if (count >= 4 && head[0] == 'P' && head[1] == 'K' && head[2] == 3 && head[3] == 4)
                return DetectPackage(stream);
            if (count >= 8 && head.Take(8).SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }))
                return LoadFormat.Excel97To2003;
            if (count == 0 || head.Take(count).Any(b => b == 0))
                return LoadFormat.Unknown;

            var text = new StreamReader(new MemoryStream(head, 0, count), Encoding.UTF8, true).ReadToEnd();
            if (text.Any(ch => ch == '\uFFFD' || (char.IsControl(ch) && ch != '\r' && ch != '\n' && ch != '\t')))
                return LoadFormat.Unknown;
            var start = text.TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (start.StartsWith("<"))
            {
                if (text.Contains("urn:schemas-microsoft-com:office:spreadsheet"))
                    return LoadFormat.SpreadsheetML;
                if (text.Contains("urn:oasis:names:tc:opendocument:xmlns:office"))
                    return LoadFormat.Fods;
                if (start.IndexOf("<html", StringComparison.OrdinalIgnoreCase) >= 0 || start.StartsWith("<!DOCTYPE html", StringComparison.OrdinalIgnoreCase))
                    return LoadFormat.Html;
                return LoadFormat.Unknown;
            }
            var firstLine = start.Split('\n').FirstOrDefault() ?? string.Empty;
            var extension = Path.GetExtension(path ?? string.Empty).ToLowerInvariant();
            if (firstLine.Contains('\t') || extension == ".tsv")
                return LoadFormat.Tsv;
            if (firstLine.IndexOfAny(new[] { ',', ';' }) >= 0 || extension == ".csv")
                return LoadFormat.Csv;
            return LoadFormat.Unknown;
        }

        private static LoadFormat DetectPackage(Stream stream)
        {
            try
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
                {
                    if (zip.GetEntry("xl/workbook.xml") != null)
                        return LoadFormat.Xlsx;
                    if (zip.GetEntry("xl/workbook.bin") != null)
                        return LoadFormat.Xlsb;
                    var mimeEntry = zip.GetEntry("mimetype");
                    if (mimeEntry != null)
                    {
                        using (var reader = new StreamReader(mimeEntry.Open()))
                        {
                            var mime = reader.ReadToEnd().Trim();
                            if (mime == "application/vnd.oasis.opendocument.spreadsheet")
                                return LoadFormat.Ods;
                            if (mime == "application/vnd.oasis.opendocument.spreadsheet-template")
                                return LoadFormat.Ots;
                        }
                    }
                    return LoadFormat.Unknown;
                }
            }
            catch (InvalidDataException)
            {
                return LoadFormat.Unknown;
            }
            finally
            {
                stream.Position = 0;
            }
        }
    }
}
