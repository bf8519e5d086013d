// Stands in for the renderer that turns a player file (SWF) into a PDF (Elnerex.TransformationServices.SwfToPdfConverter,
// called by 015's PlayerTransformation). It reads the map the player file carries (the DefineBinaryData tag the
// transformation stand-in, stubs/PlayerTransformation, injects into the player) and writes a PDF that lists the
// map's topics, one line each, indented by level.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Elnerex.TransformationServices
{
    public static class SwfToPdfConverter
    {
        private const int DefineBinaryDataTag = 87;
        private const int LinesPerPage = 45;

        /// <summary>Writes the PDF; false when the player file holds no map or cannot be read.</summary>
        public static bool CreatePdfFromSwf(string swfFileLocation, string pdfFileLocation)
        {
            try
            {
                string mapXml = ReadInjectedMap(File.ReadAllBytes(swfFileLocation));
                if (mapXml == null)
                    return false;

                var map = new XmlDocument();
                map.LoadXml(mapXml);
                var lines = new List<string>();
                foreach (XmlElement topic in map.GetElementsByTagName("Topic", "http://schemas.elnerex.com/MindManager/Application/2003"))
                {
                    int level = 0;
                    for (XmlNode parent = topic.ParentNode; parent != null; parent = parent.ParentNode)
                        if (parent.LocalName == "Topic") level++;
                    string text = "";
                    foreach (XmlNode child in topic.ChildNodes)
                        if (child.LocalName == "Text" && child.Attributes["PlainText"] != null) text = child.Attributes["PlainText"].Value;
                    lines.Add(new string(' ', 4 * level) + text);
                }
                File.WriteAllBytes(pdfFileLocation, WritePdf(lines));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The map XML of an uncompressed player file ("FWS"), or null.</summary>
        private static string ReadInjectedMap(byte[] swf)
        {
            if (swf.Length < 9 || swf[0] != 'F' || swf[1] != 'W' || swf[2] != 'S')
                return null;
            int rectBits = 5 + 4 * (swf[8] >> 3);
            int position = 8 + (rectBits + 7) / 8 + 4;
            while (position + 2 <= swf.Length)
            {
                int codeAndLength = swf[position] | (swf[position + 1] << 8);
                position += 2;
                int code = codeAndLength >> 6;
                int length = codeAndLength & 0x3f;
                if (length == 0x3f)
                {
                    length = BitConverter.ToInt32(swf, position);
                    position += 4;
                }
                if (code == 0)
                    break;
                if (code == DefineBinaryDataTag)
                    return Encoding.UTF8.GetString(swf, position + 6, length - 6);
                position += length;
            }
            return null;
        }

        private static byte[] WritePdf(List<string> lines)
        {
            var objects = new List<string>();
            int pageCount = Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
            // 1 catalog, 2 pages, 3 font, then a page and its content per page
            var kids = new StringBuilder();
            for (int page = 0; page < pageCount; page++)
                kids.Append(4 + 2 * page).Append(" 0 R ");
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pageCount + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int page = 0; page < pageCount; page++)
            {
                var content = new StringBuilder("BT /F1 11 Tf 16 TL 50 750 Td\n");
                for (int i = page * LinesPerPage; i < Math.Min(lines.Count, (page + 1) * LinesPerPage); i++)
                    content.Append('(').Append(Escape(lines[i])).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * page) + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Latin1.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Latin1.GetBytes(pdf.ToString());
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        private static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '(' || c == ')' || c == '\\') escaped.Append('\\');
                escaped.Append(c > 255 ? '?' : c);
            }
            return escaped.ToString();
        }
    }
}
