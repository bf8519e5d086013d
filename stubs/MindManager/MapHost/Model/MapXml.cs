// Stands in for the host's map XML (Document.Xml, Topic.Xml): the plain subset the stand-in holds, in the
// host's application namespace.
using System.Text;
using System.Xml;

namespace Elnerex.MindManager.Host
{
    public static class MapXml
    {
        public const string ApplicationNamespace = "http://schemas.elnerex.com/MindManager/Application/2003";

        public static string DocumentXml(HostDocument document)
        {
            return Write(writer =>
            {
                writer.WriteStartElement("ap", "Map", ApplicationNamespace);
                writer.WriteStartElement("ap", "DocumentGroup", ApplicationNamespace);
                writer.WriteStartElement("ap", "Document", ApplicationNamespace);
                writer.WriteAttributeString("Name", document.Name);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("ap", "OneTopic", ApplicationNamespace);
                WriteTopic(writer, document.HostCentralTopic);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
        }

        public static string TopicXml(HostTopic topic)
        {
            return Write(writer => WriteTopic(writer, topic));
        }

        private static void WriteTopic(XmlWriter writer, HostTopic topic)
        {
            writer.WriteStartElement("ap", "Topic", ApplicationNamespace);
            writer.WriteAttributeString("OId", topic.Guid);
            if (topic.Children.Count > 0)
            {
                writer.WriteStartElement("ap", "SubTopics", ApplicationNamespace);
                foreach (HostTopic child in topic.Children) WriteTopic(writer, child);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("ap", "Text", ApplicationNamespace);
            writer.WriteAttributeString("PlainText", topic.Text);
            writer.WriteEndElement();
            if (topic.NotesText.Length > 0)
            {
                writer.WriteStartElement("ap", "NotesGroup", ApplicationNamespace);
                writer.WriteStartElement("ap", "NotesXhtmlData", ApplicationNamespace);
                writer.WriteAttributeString("PreviewPlainText", topic.NotesText);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private static string Write(System.Action<XmlWriter> write)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                write(writer);
            }
            return text.ToString();
        }
    }
}
