#region

using System.Collections.Generic;
using System.IO;
using System.Xml;

#endregion

namespace Elnerex.MmPlayerExport.Utilities
{
    /// <summary>
    /// Base of the filters that copy a map document from a reader to a writer node by node; a filter
    /// replaces the parts it handles and copies the rest as read.
    /// </summary>
    internal abstract class DocumentFilter
    {
        protected const string MindManagerCoreNamespaceUri = "http://schemas.elnerex.com/MindManager/Core/2003";
        protected const string MindManagerCoreNamespacePrefix = "cor";
        protected const string Base64LocalName = "Base64";
        protected const string UriLocalName = "Uri";
        protected const string XsiNamespaceUri = "http://www.w3.org/2001/XMLSchema-instance";
        protected const string XsiNamespacePrefix = "xsi";
        protected const string NilLocalName = "nil";

        private readonly XmlReader _documentReader;
        private readonly XmlWriter _documentWriter;
        private readonly Dictionary<string, byte[]> _binaries;

        protected DocumentFilter(XmlReader reader, XmlWriter writer, Dictionary<string, byte[]> binaries)
        {
            _documentReader = reader;
            _documentWriter = writer;
            _binaries = binaries;
        }

        /// <summary>Reads an XML fragment (a buffered element) from the stream.</summary>
        protected DocumentFilter(Stream stream, XmlWriter writer, Dictionary<string, byte[]> binaries)
            : this(XmlReader.Create(stream, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }),
                writer, binaries)
        {
        }

        protected XmlReader DocumentReader
        {
            get { return _documentReader; }
        }

        protected XmlWriter DocumentWriter
        {
            get { return _documentWriter; }
        }

        protected Dictionary<string, byte[]> Binaries
        {
            get { return _binaries; }
        }

        public abstract void Filter();

        /// <summary>
        /// Writes the reader's current node alone (an element's start tag with its attributes) and leaves
        /// the reader where it is.
        /// </summary>
        protected static void ReadWriteXmlNode(XmlReader reader, XmlWriter writer)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    bool isEmpty = reader.IsEmptyElement;
                    writer.WriteAttributes(reader, true);
                    if (isEmpty)
                        writer.WriteEndElement();
                    break;
                case XmlNodeType.EndElement:
                    writer.WriteFullEndElement();
                    break;
                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;
                case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
                    break;
                case XmlNodeType.EntityReference:
                    writer.WriteEntityRef(reader.Name);
                    break;
                case XmlNodeType.XmlDeclaration:
                case XmlNodeType.ProcessingInstruction:
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;
                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;
                case XmlNodeType.DocumentType:
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
                    break;
            }
        }

        /// <summary>
        /// Writes the element the reader is on with all it holds; the reader is left on its end tag, so the
        /// caller's next Read moves past it.
        /// </summary>
        protected static void ReadWriteElement(XmlReader reader, XmlWriter writer)
        {
            using (var subtree = reader.ReadSubtree())
                writer.WriteNode(subtree, true);
        }

        /// <summary>Reads the element the reader is on into a document of its own (reader left on its end tag).</summary>
        protected static XmlDocument ReadElementIntoXmlDocument(XmlReader reader)
        {
            var document = new XmlDocument();
            using (var subtree = reader.ReadSubtree())
                document.Load(subtree);
            return document;
        }
    }
}
