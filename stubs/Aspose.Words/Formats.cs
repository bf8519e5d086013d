// Stands in for Aspose.Words (paid key, not used): plain readers and writers of RTF, HTML, MHTML and text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Words
{
    internal static class Formats
    {
        internal static LoadFormat Detect(byte[] bytes)
        {
            var head = Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 2048)).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (bytes.Length > 4 && bytes[0] == (byte)'P' && bytes[1] == (byte)'K')
                return LoadFormat.Docx;
            if (head.StartsWith("{\\rtf"))
                return LoadFormat.Rtf;
            if (head.StartsWith("MIME-Version", StringComparison.OrdinalIgnoreCase) || head.IndexOf("multipart/related", StringComparison.OrdinalIgnoreCase) >= 0)
                return LoadFormat.Mhtml;
            if (head.StartsWith("<"))
                return LoadFormat.Html;
            return bytes.Any(b => b == 0) ? LoadFormat.Unknown : LoadFormat.Text;
        }

        internal static string Decode(byte[] bytes, Encoding encoding)
        {
            using (var reader = new System.IO.StreamReader(new System.IO.MemoryStream(bytes), encoding, true))
                return reader.ReadToEnd();
        }

        // ---- building ----

        private class Builder
        {
            private readonly Body m_body;
            private Paragraph m_paragraph;
            internal Font Font = new Font();

            internal Builder(Document document) { m_body = document.FirstSection.Body; }

            internal Paragraph Paragraph => m_paragraph ?? (m_paragraph = (Paragraph)m_body.AppendChild(new Paragraph()));

            internal void Text(string text)
            {
                if (string.IsNullOrEmpty(text)) return;
                Paragraph.AppendChild(new Run(text) { Font = Font.Clone() });
            }

            internal void Mark(Node node) => Paragraph.AppendChild(node);

            internal void EndParagraph()
            {
                var unused = Paragraph;
                m_paragraph = null;
            }
        }

        // ---- text ----

        internal static void ReadText(Document document, string text)
        {
            var builder = new Builder(document);
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
            {
                builder.Text(line);
                builder.EndParagraph();
            }
        }

        // ---- HTML ----

        private static readonly Regex s_token = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z0-9]+)([^>]*)>|([^<]+)", RegexOptions.Singleline);
        private static readonly HashSet<string> s_blocks = new HashSet<string> { "p", "div", "li", "h1", "h2", "h3", "h4", "h5", "h6", "tr", "table", "ul", "ol", "blockquote" };

        internal static void ReadHtml(Document document, string html)
        {
            var builder = new Builder(document);
            var body = Regex.Match(html, @"<body\b[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (body.Success) html = body.Groups[1].Value;
            html = Regex.Replace(html, @"<(head|style|script)\b.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var fonts = new Stack<Font>();
            bool hasText = false;
            foreach (Match token in s_token.Matches(html))
            {
                if (token.Groups[4].Success)
                {
                    var text = Regex.Replace(WebUtility.HtmlDecode(token.Groups[4].Value), @"\s+", " ");
                    if (!hasText) text = text.TrimStart();
                    if (text.Length == 0) continue;
                    builder.Text(text);
                    hasText = true;
                    continue;
                }
                if (!token.Groups[2].Success) continue;
                var name = token.Groups[2].Value.ToLowerInvariant();
                var closing = token.Groups[1].Value == "/";
                if (name == "br" || s_blocks.Contains(name))
                {
                    if (hasText || name == "br") builder.EndParagraph();
                    hasText = false;
                    continue;
                }
                if (name == "b" || name == "strong" || name == "i" || name == "em" || name == "u")
                {
                    if (!closing)
                    {
                        fonts.Push(builder.Font);
                        builder.Font = builder.Font.Clone();
                        if (name == "b" || name == "strong") builder.Font.Bold = true;
                        else if (name == "u") builder.Font.Underline = Underline.Single;
                        else builder.Font.Italic = true;
                    }
                    else if (fonts.Count > 0) builder.Font = fonts.Pop();
                    continue;
                }
                if (name == "a")
                {
                    var href = Regex.Match(token.Groups[3].Value, "href\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
                    if (!closing && href.Success)
                    {
                        var url = WebUtility.HtmlDecode(href.Groups[2].Success ? href.Groups[2].Value : href.Groups[3].Value);
                        builder.Mark(new FieldStart());
                        builder.Paragraph.AppendChild(new Run("HYPERLINK \"" + url + "\""));
                        builder.Mark(new FieldSeparator());
                        hasText = true;
                    }
                    else if (closing && builder.Paragraph.GetChildNodes(NodeType.FieldStart, false).Count > builder.Paragraph.GetChildNodes(NodeType.FieldEnd, false).Count)
                    {
                        builder.Mark(new FieldEnd());
                    }
                }
            }
        }

        internal static string WriteHtml(Document document)
        {
            var html = new StringBuilder("<html><body>");
            foreach (Paragraph paragraph in document.GetChildNodes(NodeType.Paragraph, true))
            {
                html.Append("<p>");
                bool inCode = false;
                var code = new StringBuilder();
                foreach (var node in paragraph.ChildNodes)
                {
                    switch (node)
                    {
                        case FieldStart _: inCode = true; code.Clear(); break;
                        case FieldSeparator _:
                            inCode = false;
                            var link = Regex.Match(code.ToString(), "HYPERLINK\\s+\"([^\"]*)\"");
                            html.Append(link.Success ? "<a href=\"" + WebUtility.HtmlEncode(link.Groups[1].Value) + "\">" : "<span>");
                            break;
                        case FieldEnd _: html.Append(html.ToString().LastIndexOf("<a ", StringComparison.Ordinal) > html.ToString().LastIndexOf("</a>", StringComparison.Ordinal) ? "</a>" : "</span>"); break;
                        case Run run:
                            if (inCode) { code.Append(run.Text); break; }
                            var text = WebUtility.HtmlEncode(run.Text);
                            if (run.Font.Bold) text = "<b>" + text + "</b>";
                            if (run.Font.Italic) text = "<i>" + text + "</i>";
                            if (run.Font.Underline != Underline.None) text = "<u>" + text + "</u>";
                            html.Append(text);
                            break;
                    }
                }
                html.Append("</p>");
            }
            return html.Append("</body></html>").ToString();
        }

        // ---- MHTML ----

        internal static string WriteMhtml(Document document)
        {
            var body = Convert.ToBase64String(Encoding.UTF8.GetBytes(WriteHtml(document)), Base64FormattingOptions.InsertLineBreaks);
            return "MIME-Version: 1.0\r\nContent-Type: multipart/related; boundary=\"----=_Part\"; type=\"text/html\"\r\n\r\n"
                + "------=_Part\r\nContent-Type: text/html; charset=\"utf-8\"\r\nContent-Transfer-Encoding: base64\r\nContent-Location: document.html\r\n\r\n"
                + body + "\r\n\r\n------=_Part--\r\n";
        }

        internal static string HtmlOfMhtml(string mhtml)
        {
            var part = Regex.Match(mhtml, @"Content-Type:\s*text/html[^\r\n]*\r?\n(.*?)\r?\n\r?\n(.*?)(\r?\n--|$)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (!part.Success) return mhtml;
            var headers = part.Groups[1].Value;
            var content = part.Groups[2].Value;
            if (headers.IndexOf("base64", StringComparison.OrdinalIgnoreCase) >= 0)
                return Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(content, @"\s", string.Empty)));
            return content;
        }

        // ---- RTF ----

        private static readonly HashSet<string> s_skipped = new HashSet<string> { "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable", "themedata", "datastore", "latentstyles", "generator", "rsidtbl", "xmlnstbl", "mmathPr" };

        private class RtfState
        {
            internal Font Font = new Font();
            internal bool Skip;
            internal int SkipChars = 1;
            internal string Field;
        }

        internal static void ReadRtf(Document document, string rtf)
        {
            var builder = new Builder(document);
            var states = new Stack<RtfState>();
            var state = new RtfState();
            var codePage = Encoding.GetEncoding(1252);
            var pendingBytes = new List<byte>();
            int skipNext = 0;
            var code = new StringBuilder();

            Action flushBytes = () =>
            {
                if (pendingBytes.Count == 0) return;
                var text = codePage.GetString(pendingBytes.ToArray());
                pendingBytes.Clear();
                if (!state.Skip) AppendRtfText(builder, state, text, code);
            };

            for (int i = 0; i < rtf.Length; i++)
            {
                var ch = rtf[i];
                if (ch == '{')
                {
                    flushBytes();
                    states.Push(state);
                    state = new RtfState { Font = state.Font.Clone(), Skip = state.Skip, SkipChars = state.SkipChars, Field = state.Field == "inst" || state.Field == "rslt" ? state.Field : null };
                }
                else if (ch == '}')
                {
                    flushBytes();
                    var closing = state;
                    state = states.Count > 0 ? states.Pop() : new RtfState();
                    if (closing.Field == "inst" && state.Field != "inst")
                    {
                        builder.Paragraph.AppendChild(new Run(code.ToString().Trim()));
                        builder.Mark(new FieldSeparator());
                        code.Clear();
                    }
                    else if (closing.Field == "field" && state.Field != "field")
                    {
                        builder.Mark(new FieldEnd());
                    }
                }
                else if (ch == '\\')
                {
                    var match = Regex.Match(rtf.Substring(i + 1, Math.Min(40, rtf.Length - i - 1)), @"^([a-zA-Z]+)(-?\d+)? ?|^'([0-9a-fA-F]{2})|^(.)", RegexOptions.Singleline);
                    i += match.Length;
                    if (match.Groups[3].Success)
                    {
                        if (skipNext > 0) { skipNext--; continue; }
                        pendingBytes.Add(byte.Parse(match.Groups[3].Value, NumberStyles.HexNumber));
                        continue;
                    }
                    flushBytes();
                    if (match.Groups[4].Success)
                    {
                        var symbol = match.Groups[4].Value;
                        if (symbol == "*") state.Skip = true;
                        else if (symbol == "~") Emit(builder, state, "\u00A0", code);
                        else if (symbol == "\\" || symbol == "{" || symbol == "}") Emit(builder, state, symbol, code);
                        else if (symbol == "\n" || symbol == "\r") { if (!state.Skip) builder.EndParagraph(); }
                        continue;
                    }
                    var word = match.Groups[1].Value;
                    var hasParameter = match.Groups[2].Success;
                    var parameter = hasParameter ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 1;
                    switch (word)
                    {
                        case "ansicpg": try { codePage = Encoding.GetEncoding(parameter); } catch (Exception) { } break;
                        case "par": if (!state.Skip) builder.EndParagraph(); break;
                        case "line": Emit(builder, state, "\v", code); break;
                        case "tab": Emit(builder, state, "\t", code); break;
                        case "b": state.Font.Bold = parameter != 0; break;
                        case "i": state.Font.Italic = parameter != 0; break;
                        case "ul": state.Font.Underline = parameter != 0 ? Underline.Single : Underline.None; break;
                        case "ulnone": state.Font.Underline = Underline.None; break;
                        case "plain": state.Font = new Font(); break;
                        case "uc": state.SkipChars = parameter; break;
                        case "u":
                            Emit(builder, state, ((char)(parameter < 0 ? parameter + 65536 : parameter)).ToString(), code);
                            skipNext = state.SkipChars;
                            break;
                        case "field":
                            state.Field = "field";
                            if (!state.Skip) builder.Mark(new FieldStart());
                            break;
                        case "fldinst": state.Field = "inst"; state.Skip = false; code.Clear(); break;
                        case "fldrslt": state.Field = "rslt"; state.Skip = false; break;
                        default:
                            if (s_skipped.Contains(word)) state.Skip = true;
                            break;
                    }
                }
                else if (ch == '\r' || ch == '\n')
                {
                }
                else
                {
                    if (skipNext > 0) { skipNext--; continue; }
                    flushBytes();
                    Emit(builder, state, ch.ToString(), code);
                }
            }
        }

        private static void Emit(Builder builder, RtfState state, string text, StringBuilder code)
        {
            if (state.Skip) return;
            AppendRtfText(builder, state, text, code);
        }

        private static void AppendRtfText(Builder builder, RtfState state, string text, StringBuilder code)
        {
            if (state.Field == "inst") { code.Append(text); return; }
            builder.Font = state.Font;
            var runs = builder.Paragraph.ChildNodes;
            if (runs.Count > 0 && runs[runs.Count - 1] is Run last && SameFont(last.Font, state.Font))
                last.Text += text;
            else
                builder.Text(text);
        }

        private static bool SameFont(Font a, Font b) => a.Bold == b.Bold && a.Italic == b.Italic && a.Underline == b.Underline;

        internal static string WriteRtf(Document document)
        {
            var rtf = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0 Calibri;}}\\f0\\fs22 ");
            var paragraphs = document.GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>().ToList();
            for (int p = 0; p < paragraphs.Count; p++)
            {
                rtf.Append("\\pard\\plain\\f0\\fs22 ");
                foreach (var node in paragraphs[p].ChildNodes)
                {
                    switch (node)
                    {
                        case FieldStart _: rtf.Append("{\\field{\\*\\fldinst "); break;
                        case FieldSeparator _: rtf.Append("}{\\fldrslt "); break;
                        case FieldEnd _: rtf.Append("}}"); break;
                        case Run run:
                            var inCode = rtf.ToString().LastIndexOf("\\fldinst", StringComparison.Ordinal) > rtf.ToString().LastIndexOf("\\fldrslt", StringComparison.Ordinal);
                            if (inCode) { rtf.Append(EscapeRtf(run.Text)); break; }
                            rtf.Append('{');
                            var styled = run.Font.Bold || run.Font.Italic || run.Font.Underline != Underline.None;
                            if (run.Font.Bold) rtf.Append("\\b");
                            if (run.Font.Italic) rtf.Append("\\i");
                            if (run.Font.Underline != Underline.None) rtf.Append("\\ul");
                            rtf.Append(styled ? " " : string.Empty).Append(EscapeRtf(run.Text)).Append('}');
                            break;
                    }
                }
                if (p < paragraphs.Count - 1) rtf.Append("\\par\r\n");
            }
            return rtf.Append("}").ToString();
        }

        private static string EscapeRtf(string text)
        {
            var escaped = new StringBuilder();
            foreach (var ch in text)
            {
                if (ch == '\\' || ch == '{' || ch == '}') escaped.Append('\\').Append(ch);
                else if (ch == '\t') escaped.Append("\\tab ");
                else if (ch == '\v') escaped.Append("\\line ");
                else if (ch == '\u00A0') escaped.Append("\\~");
                else if (ch > 127) escaped.Append("\\u").Append(((int)ch > 32767 ? (int)ch - 65536 : (int)ch).ToString(CultureInfo.InvariantCulture)).Append('?');
                else escaped.Append(ch);
            }
            return escaped.ToString();
        }
    }
}
