// Stands in for the host's own file formats: the plain outline MapHost opens and saves (one topic a line,
// two spaces a level, the central topic first) and OPML, which the host's file dialog saves and inserts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Elnerex.MindManager.Host
{
    public static class MapFormats
    {
        /// <summary>The file types the host's dialogs offer.</summary>
        public static readonly HostFileDialogFilter[] Filters =
        {
            new HostFileDialogFilter("Outline", "*.txt"),
            new HostFileDialogFilter("OPML (Outline Processor Markup Language)", "*.opml"),
        };

        public static HostDocument OpenOutline(HostApplication application, string path)
        {
            string[] lines = File.ReadAllLines(path);
            var stack = new List<HostTopic>();
            HostDocument document = null;
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0) continue;
                int level = (line.Length - line.TrimStart(' ').Length) / 2;
                string text = line.Trim();
                if (document != null && text.StartsWith("| "))
                {
                    // A data line of the topic above it, as Print shows it ("| key: value").
                    ReadData(document, stack[stack.Count - 1], text.Substring(2));
                    continue;
                }
                if (document == null)
                {
                    document = new HostDocument(application, text) { FullName = Path.GetFullPath(path), Name = Path.GetFileNameWithoutExtension(path) };
                    stack.Add(document.HostCentralTopic);
                    continue;
                }
                if (level == 0)
                {
                    // A further topic at the central topic's level is a floating topic.
                    stack.Clear();
                    stack.Add(document.AddFloatingTopic(text));
                    continue;
                }
                level = Math.Max(1, Math.Min(level, stack.Count));
                stack.RemoveRange(level, stack.Count - level);
                stack.Add((HostTopic)stack[level - 1].AddSubTopic(text));
            }
            if (document == null) throw new InvalidDataException("The outline " + path + " holds no topic.");
            HostTopic.ConnectRelationships(document);
            application.HostDocuments.Items.Add(document);
            application.HostActiveDocument = document;
            return document;
        }

        /// <summary>
        /// Reads one data line of a topic: "notes: text", "attribute: namespace name=value", "task priority: 1"
        /// (the other task fields as HostTask writes them), "property: Name=value" (a custom property), and on any
        /// topic "map attribute: namespace name=value" (an attribute of the map); "hyperlink: address" and
        /// "attachment: file" (a file beside the outline, embedded in the map); "icon: stock icon" and "image: file".
        /// </summary>
        private static void ReadData(HostDocument document, HostTopic topic, string data)
        {
            int colon = data.IndexOf(": ", StringComparison.Ordinal);
            string key = colon < 0 ? data : data.Substring(0, colon);
            string value = colon < 0 ? "" : data.Substring(colon + 2);
            if (key == "notes") topic.NotesText = value;
            else if (key == "floating topic") { } // the topic stands at level 0, which makes it floating
            else if (key == "attribute" || key == "map attribute")
            {
                int space = value.IndexOf(' '), equals = value.IndexOf('=');
                if (space < 0 || equals < space) throw new InvalidDataException("An attribute line reads 'namespace name=value': " + data);
                // A line break in an attribute's value is saved as the two characters \n (and \r), so the value stays on its line.
                (key == "attribute" ? topic.Attributes : document.Attributes).Get(value.Substring(0, space))
                    .SetAttributeValue(value.Substring(space + 1, equals - space - 1), value.Substring(equals + 1).Replace("\\r", "\r").Replace("\\n", "\n"));
            }
            else if (key == "hyperlink") topic.HostHyperlinkItems.Add(new HostHyperlink(topic, value));
            else if (key == "text label") topic.HostTextLabels.Labels.Add(value);
            // "formula: [Result] = SUM(Descendants[Name])", "comment: author: text", "callout: text", and
            // "relationship: text" (to the topic of that text, connected once the whole outline is read).
            else if (key == "formula") topic.Formulas.Add(value);
            else if (key == "comment") { int at = value.IndexOf(": ", StringComparison.Ordinal); topic.ReviewComments.Add(at < 0 ? value : value.Substring(at + 2), value.Substring(0, Math.Max(at, 0))); }
            else if (key == "callout") topic.CalloutItems.Add(new HostTopic(document, topic, value));
            else if (key == "relationship") topic.RelationshipTargets.Add(value);
            else if (key == "icon") topic.StockIcons.Add((Elnerex.MindManager.Interop.MmStockIcon)Enum.Parse(typeof(Elnerex.MindManager.Interop.MmStockIcon), value));
            // An image names its picture file beside the outline, as Print shows it.
            else if (key == "image") topic.ImagePath = Path.Combine(Path.GetDirectoryName(document.FullName), value);
            else if (key == "business type") topic.HostBusiness.LoadBusinessTypeUri(value);
            // An attachment names a file beside the outline (or a full path); its content is embedded in the map.
            else if (key == "attachment") topic.HostAttachmentItems.Add(new HostAttachment(topic, Path.Combine(Path.GetDirectoryName(document.FullName), value)));
            else if (key == "property")
            {
                int equals = value.IndexOf('=');
                if (equals < 0) throw new InvalidDataException("A property line reads 'Name=value': " + data);
                string name = value.Substring(0, equals);
                topic.HostBusiness.Properties.Add(new HostProperty { Uri = name, Name = name, Basic = true, Value = value.Substring(equals + 1) });
            }
            else if (!topic.HostTask.Read(key, value)) throw new InvalidDataException("Unknown data line: " + data);
        }

        public static void SaveOutline(HostDocument document, string path)
        {
            var text = new StringBuilder();
            WriteOutline(document.HostCentralTopic, 0, text);
            foreach (string line in document.Attributes.Lines()) text.AppendLine("  | map attribute: " + EscapeBreaks(line));
            foreach (HostTopic floating in document.HostFloatingTopics) WriteOutline(floating, 0, text);
            File.WriteAllText(path, text.ToString());
        }

        private static void WriteOutline(HostTopic topic, int level, StringBuilder text)
        {
            text.Append(' ', level * 2).AppendLine(topic.Text);
            foreach (string data in topic.DataLines()) text.Append(' ', level * 2 + 2).AppendLine("| " + (data.StartsWith("attribute: ") ? EscapeBreaks(data) : data));
            foreach (HostTopic child in topic.Children) WriteOutline(child, level + 1, text);
        }

        /// <summary>An attribute's line breaks as \r / \n, so a multi-line value (023's SyncDefinition) stays on its line.</summary>
        private static string EscapeBreaks(string line) => line.Replace("\r", "\\r").Replace("\n", "\\n");

        /// <summary>Saves the map as the given file type (the host's Save As).</summary>
        public static void Save(HostDocument document, string path, string extensions)
        {
            if (extensions.Contains("*.opml")) SaveOpml(document, path);
            else SaveOutline(document, path);
        }

        /// <summary>Inserts the file's topics below the target topic (the host's Insert File).</summary>
        public static void Insert(HostTopic target, string path, string extensions)
        {
            if (extensions.Contains("*.opml")) InsertOpml(target, path);
            else
            {
                HostDocument inserted = OpenOutline(target.HostDocument.Application, path);
                target.HostDocument.Application.HostDocuments.Items.Remove(inserted);
                target.HostDocument.Application.HostActiveDocument = target.HostDocument;
                Copy(inserted.HostCentralTopic, target);
            }
        }

        private static void Copy(HostTopic from, HostTopic toParent)
        {
            var copy = (HostTopic)toParent.AddSubTopic(from.Text);
            copy.NotesText = from.NotesText;
            foreach (HostTopic child in from.Children) Copy(child, copy);
        }

        public static void SaveOpml(HostDocument document, string path)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartElement("opml");
                writer.WriteAttributeString("version", "2.0");
                writer.WriteStartElement("head");
                writer.WriteElementString("title", document.HostCentralTopic.Text);
                writer.WriteEndElement();
                writer.WriteStartElement("body");
                WriteOutline(writer, document.HostCentralTopic);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        private static void WriteOutline(XmlWriter writer, HostTopic topic)
        {
            writer.WriteStartElement("outline");
            writer.WriteAttributeString("text", topic.Text);
            if (topic.NotesText.Length > 0) writer.WriteAttributeString("_note", topic.NotesText);
            foreach (HostTopic child in topic.Children) WriteOutline(writer, child);
            writer.WriteEndElement();
        }

        public static void InsertOpml(HostTopic target, string path)
        {
            var xml = new XmlDocument();
            xml.Load(path);
            XmlNode body = xml.SelectSingleNode("/opml/body");
            if (body == null) throw new InvalidDataException(path + " is not an OPML file (no opml/body).");
            foreach (XmlElement outline in body.SelectNodes("outline")) InsertOutline(target, outline);
        }

        private static void InsertOutline(HostTopic parent, XmlElement outline)
        {
            var topic = (HostTopic)parent.AddSubTopic(outline.GetAttribute("text"));
            topic.NotesText = outline.GetAttribute("_note");
            foreach (XmlElement child in outline.SelectNodes("outline")) InsertOutline(topic, child);
        }

        /// <summary>Prints every topic with the data the stand-in holds for it.</summary>
        public static void Print(HostDocument document, TextWriter output)
        {
            output.WriteLine("map '{0}':", document.Name);
            foreach (string line in document.Attributes.Lines()) output.WriteLine("  | map attribute: " + line);
            foreach (HostMapMarkerGroup group in document.HostMapMarkerGroups.Items)
                output.WriteLine("  | map marker group: " + group.Name + ": " + string.Join(", ", group.Items.ConvertAll(m => m.Label)));
            Print(document.HostCentralTopic, 1, output);
            foreach (HostTopic floating in document.HostFloatingTopics) Print(floating, 1, output);
        }

        private static void Print(HostTopic topic, int level, TextWriter output)
        {
            string indent = new string(' ', level * 2);
            output.WriteLine(indent + topic.Text);
            foreach (string data in topic.DataLines()) output.WriteLine(indent + "  | " + data);
            foreach (HostTopic child in topic.Children) Print(child, level + 1, output);
        }
    }
}
