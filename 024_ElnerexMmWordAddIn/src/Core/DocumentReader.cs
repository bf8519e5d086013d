using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Data;
using AsposeWord = Aspose.Words;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// Reads a Word document (a file, a new empty document, or the document a DocumentWriter is building): its
    /// paragraphs, tables and styles. The sister of DocumentWriter.
    /// </summary>
    internal class DocumentReader : IDocReader
    {
        internal AsposeWord.Document m_document;
        private AsposeWord.DocumentBuilder m_documentBuilder;

        internal DocumentReader()
        {
            DataManager.InitDataManager();

            m_document = new AsposeWord.Document();
            m_documentBuilder = new AsposeWord.DocumentBuilder(m_document);
        }

        internal DocumentReader(string filePath)
        {
            DataManager.InitDataManager();

            // The file may be open in Word: it is read shared and closed after loading.
            using (var inputFile = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                m_document = new AsposeWord.Document(inputFile);
            }
            m_documentBuilder = new AsposeWord.DocumentBuilder(m_document);
        }

        internal DocumentReader(AsposeWord.Document rawDocument, AsposeWord.Node currentNode)
        {
            DataManager.InitDataManager();

            m_document = rawDocument;
            m_documentBuilder = new AsposeWord.DocumentBuilder(m_document);
            if (currentNode != null)
            {
                m_documentBuilder.MoveTo(currentNode);
            }
        }

        internal ILogger Logger { get; set; }

        /// <summary>The names of the document's paragraph styles.</summary>
        public List<string> ParagraphStyleList => m_document.Styles
            .Where(s => s.Type == AsposeWord.StyleType.Paragraph).Select(s => s.Name).ToList();

        /// <summary>The names of the document's built-in paragraph styles.</summary>
        public List<string> BuiltInParagraphStyleList => m_document.Styles
            .Where(s => s.Type == AsposeWord.StyleType.Paragraph && s.BuiltIn).Select(s => s.Name).ToList();

        public IEnumerable<Paragraph> AllParagraphs => m_document.GetChildNodes(AsposeWord.NodeType.Paragraph, true)
            .OfType<AsposeWord.Paragraph>().Select(p => new Paragraph(p, m_documentBuilder) { Logger = Logger }).ToList();

        /// <summary>The paragraphs outside tables.</summary>
        public IEnumerable<Paragraph> TopLevelParagraphs => m_document.GetChildNodes(AsposeWord.NodeType.Paragraph, true)
            .OfType<AsposeWord.Paragraph>().Where(p => !IsInTable(p))
            .Select(p => new Paragraph(p, m_documentBuilder) { Logger = Logger }).ToList();

        public IEnumerable<Table> AllTables => m_document.GetChildNodes(AsposeWord.NodeType.Table, true)
            .OfType<AsposeWord.Tables.Table>().Select(t => new Table(t, m_documentBuilder) { Logger = Logger }).ToList();

        public IEnumerable<Table> TopLevelTables => m_document.GetChildNodes(AsposeWord.NodeType.Table, true)
            .OfType<AsposeWord.Tables.Table>().Where(t => !IsInTable(t))
            .Select(t => new Table(t, m_documentBuilder) { Logger = Logger }).ToList();

        /// <summary>True when any paragraph holds text or a table is there.</summary>
        public bool HasContent => AllParagraphs.Any(p => !string.IsNullOrWhiteSpace(p.GetText())) || AllTables.Any();

        public bool HasMacros => m_document.HasMacros;

        public int PageCount => m_document.PageCount;

        /// <summary>A new document holding copies of the nodes (hidden text dropped unless asked for).</summary>
        public IDocWriter CreateDocumentFromNodes(IEnumerable<BaseDocumentNode> nodes, bool copyHiddenText, out int importedNodesCount)
        {
            importedNodesCount = 0;
            var writer = new DocumentWriter() { Logger = Logger };
            foreach (var node in nodes ?? Enumerable.Empty<BaseDocumentNode>())
            {
                var paragraph = node as Paragraph;
                string text = paragraph != null ? paragraph.GetText(copyHiddenText) : null;
                if (text != null)
                {
                    writer.CurrentParagraph.StyleName = paragraph.StyleName;
                    writer.AddText(text.TrimEnd('\r', '\n'));
                    writer.EndParagraph(false);
                    importedNodesCount++;
                }
            }
            return writer;
        }

        /// <summary>
        /// The Word style an item of the map is written in by default: the title for the central topic, the headings
        /// for the topic levels and Normal for the rest.
        /// </summary>
        internal string GetDefaultStyleName(TemplateStyleItem styleItem, bool useMapStyle)
        {
            switch (styleItem)
            {
                case TemplateStyleItem.CentralTopic:
                    return "Title";
                case TemplateStyleItem.TopicLevel1:
                case TemplateStyleItem.TopicLevel2:
                case TemplateStyleItem.TopicLevel3:
                case TemplateStyleItem.TopicLevel4:
                case TemplateStyleItem.TopicLevel5:
                case TemplateStyleItem.TopicLevel6:
                case TemplateStyleItem.TopicLevel7:
                case TemplateStyleItem.TopicLevel8:
                case TemplateStyleItem.TopicLevel9:
                    return "Heading " + (styleItem - TemplateStyleItem.TopicLevel1 + 1);
                default:
                    return "Normal";
            }
        }

        private static bool IsInTable(AsposeWord.Node node)
        {
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (parent.NodeType == AsposeWord.NodeType.Cell)
                {
                    return true;
                }
            }
            return false;
        }

        public void Dispose()
        {
            m_documentBuilder = null;
            m_document = null;
        }
    }
}
