using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace DraraVan.Utilities
{
    /// <summary>
    /// Turns an item's rich-text (HTML) description into RTF for a topic's notes: paragraphs and
    /// line breaks, bold and italic are kept, other markup is dropped. The result is handed to
    /// HtmlConverted.
    /// </summary>
    public class HTMLToRTFConverter
    {
        public delegate void DraraVanConverterCallback(HTMLToRTFConverter sender, string rtf);

        public event DraraVanConverterCallback HtmlConverted;

        public void Convert(string html)
        {
            string rtf = ToRtf(html);
            if (HtmlConverted != null)
                HtmlConverted(this, rtf);
        }

        public static string ToRtf(string html)
        {
            StringBuilder sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            foreach (Match m in Regex.Matches(html ?? "", @"<(/?)(\w+)[^>]*>|[^<]+|<"))
            {
                if (m.Groups[2].Success)
                {
                    bool close = m.Groups[1].Value == "/";
                    switch (m.Groups[2].Value.ToLowerInvariant())
                    {
                        case "b": case "strong": sb.Append(close ? @"\b0 " : @"\b "); break;
                        case "i": case "em": sb.Append(close ? @"\i0 " : @"\i "); break;
                        case "br": sb.Append(@"\line "); break;
                        case "p": case "div": case "li": if (close) sb.Append(@"\par "); break;
                    }
                    continue;
                }
                foreach (char c in HttpUtility.HtmlDecode(m.Value))
                {
                    if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                    else if (c == '\r' || c == '\n') sb.Append(' ');
                    else if (c > 127) sb.Append(@"\u").Append((int)(short)c).Append('?');
                    else sb.Append(c);
                }
            }
            return sb.Append('}').ToString();
        }
    }
}
