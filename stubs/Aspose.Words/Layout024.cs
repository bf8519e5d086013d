// Stands in for Aspose.Words (paid key, not used): page layout is a renderer's work. The stand-in counts pages
// by the page breaks the document holds (explicit breaks and section starts), extracts those pages, and updates
// the fields it can work out without a layout (table of contents from the headings; others keep their result).
using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words.Fields;

namespace Aspose.Words
{
    public partial class Document
    {
        private List<List<Node>> Pages()
        {
            var pages = new List<List<Node>> { new List<Node>() };
            foreach (var section in Sections.OfType<Section>())
            {
                if (pages.Last().Count > 0) pages.Add(new List<Node>());
                foreach (var node in section.Body.ChildNodes)
                {
                    pages.Last().Add(node);
                    if (node is Paragraph p && p.GetChildNodes(NodeType.Run, false).OfType<Run>().Any(r => r.Text.Contains('\f')) && node.NextSibling != null)
                        pages.Add(new List<Node>());
                }
            }
            return pages;
        }

        /// <summary>The number of pages as far as the document's own page breaks tell.</summary>
        public int PageCount => Pages().Count;

        public Document ExtractPages(int index, int count)
        {
            var result = new Document();
            var body = result.FirstSection.Body;
            body.RemoveAllChildren();
            foreach (var node in Pages().Skip(index).Take(count).SelectMany(n => n))
                body.AppendChild(result.ImportNode(node, true, ImportFormatMode.KeepSourceFormatting));
            body.EnsureMinimum();
            return result;
        }

        /// <summary>Fills each table of contents with the document's headings (up to the levels its \o switch names).</summary>
        public void UpdateFields()
        {
            foreach (var start in GetChildNodes(NodeType.FieldStart, true).OfType<FieldStart>().ToList())
            {
                if (start.FieldType != FieldType.FieldTOC) continue;
                var field = Field.Of(start);
                int maxLevel = 9;
                var levels = field.Argument("\\o");
                if (levels != null && levels.Contains('-') && int.TryParse(levels.Split('-')[1], out var upper)) maxLevel = upper;
                var headings = GetChildNodes(NodeType.Paragraph, true).OfType<Paragraph>()
                    .Where(p => p.ParagraphFormat.OutlineLevel != OutlineLevel.BodyText && (int)p.ParagraphFormat.OutlineLevel < maxLevel && p != start.ParentNode)
                    .Select(p => new string(' ', 2 * (int)p.ParagraphFormat.OutlineLevel) + string.Concat(p.Runs.OfType<Run>().Select(r => r.Text)).Trim())
                    .Where(t => t.Trim().Length > 0);
                field.Result = string.Join("\u000b", headings);
            }
        }
    }
}
