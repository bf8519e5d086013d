// Part of the stand-in for the cloud service (see CloudServer.cs): reads the multipart/form-data body of a capture.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Elnerex.CloudService
{
    public class Multipart
    {
        public string Name, FileName;
        public byte[] Data;
        public string Text => Encoding.UTF8.GetString(Data);

        public static List<Multipart> Parse(byte[] body, string contentType)
        {
            var res = new List<Multipart>();
            var m = Regex.Match(contentType ?? string.Empty, "boundary=\"?([^\";]+)\"?");
            if (!m.Success) return res;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                start += 2; // CRLF after the delimiter
                int next = IndexOf(body, delimiter, start);
                if (next < 0) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                // Headers carry raw UTF-8 bytes (the client sends non-ASCII file names that way).
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int dataStart = headerEnd + 4, dataEnd = next - 2; // CRLF before the next delimiter
                var part = new Multipart { Data = body.Skip(dataStart).Take(Math.Max(0, dataEnd - dataStart)).ToArray() };
                var name = Regex.Match(headers, "[; ]name=\"?([^\";\r\n]*)\"?");
                var file = Regex.Match(headers, "filename=\"([^\"]*)\"");
                part.Name = name.Success ? name.Groups[1].Value : null;
                part.FileName = file.Success ? file.Groups[1].Value : null;
                res.Add(part);
                pos = next;
            }
            return res;
        }

        static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
