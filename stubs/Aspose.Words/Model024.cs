// Stands in for Aspose.Words (paid key, not used): the document model members the Word add-in (024) calls:
// a tree of sections, paragraphs, runs, fields, bookmarks, tables, lists, styles and images, built with
// DocumentBuilder; Word files are read and written by DocumentFormat.OpenXml (Docx.cs). Page layout is a
// renderer's work: page count, page extraction and field update are plain (Layout024.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Lists;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public abstract partial class Node
    {
        public Node PreviousSibling => ParentNode?.SiblingOf(this, -1);
        public Node NextSibling => ParentNode?.SiblingOf(this, 1);
        public Document Document { get { Node n = this; while (n.ParentNode != null) n = n.ParentNode; return n as Document ?? m_ownerDocument; } }
        internal Document m_ownerDocument;
        public virtual string GetText() => string.Empty;
        public Range Range => new Range(this);
        public virtual Node Clone(bool isCloneChildren) => (Node)MemberwiseClone();
        public string ToString(SaveFormat saveFormat)
        {
            var doc = new Document();
            doc.FirstSection.Body.RemoveAllChildren();
            var copy = doc.ImportNode(this, true, ImportFormatMode.KeepSourceFormatting);
            if (copy is Paragraph || copy is Table) doc.FirstSection.Body.AppendChild(copy);
            else { var p = new Paragraph(doc); doc.FirstSection.Body.AppendChild(p); if (!(copy is CompositeNode)) p.AppendChild(copy); }
            using (var stream = new MemoryStream())
            {
                doc.Save(stream, saveFormat);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    public abstract partial class CompositeNode
    {
        internal Node SiblingOf(Node node, int step)
        {
            int i = m_children.IndexOf(node) + step;
            return i >= 0 && i < m_children.Count && m_children.Contains(node) ? m_children[i] : null;
        }
        public Node FirstChild => m_children.FirstOrDefault();
        public Node LastChild => m_children.LastOrDefault();
        public bool HasChildNodes => m_children.Count > 0;
        public int Count => m_children.Count;
        public Node InsertAfter(Node newChild, Node refChild)
        {
            newChild.ParentNode?.RemoveChild(newChild);
            newChild.ParentNode = this;
            int i = refChild == null ? 0 : m_children.IndexOf(refChild) + 1;
            m_children.Insert(i, newChild);
            return newChild;
        }
        public Node InsertBefore(Node newChild, Node refChild)
        {
            newChild.ParentNode?.RemoveChild(newChild);
            newChild.ParentNode = this;
            int i = refChild == null ? m_children.Count : m_children.IndexOf(refChild);
            m_children.Insert(i, newChild);
            return newChild;
        }
        public Node PrependChild(Node newChild) => InsertAfter(newChild, null);
        public void RemoveAllChildren() { foreach (var c in m_children.ToList()) RemoveChild(c); }
        public Node GetChild(NodeType nodeType, int index, bool isDeep)
        {
            var nodes = GetChildNodes(nodeType, isDeep);
            return index >= 0 && index < nodes.Count ? nodes[index] : null;
        }
        public override string GetText() => string.Concat(m_children.Select(c => c.GetText()));
        public override Node Clone(bool isCloneChildren)
        {
            var copy = (CompositeNode)MemberwiseClone();
            copy.CloneFields();
            copy.ResetChildren();
            if (isCloneChildren)
                foreach (var c in m_children) copy.AppendChild(c.Clone(true));
            return copy;
        }
        internal virtual void CloneFields() { }
        private void ResetChildren() { var f = typeof(CompositeNode).GetField("m_children", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance); f.SetValue(this, new List<Node>()); }
    }

    public partial class NodeCollection
    {
        public Node[] ToArray() => m_nodes.ToArray();
    }

    public class Range
    {
        private readonly Node m_node;
        internal Range(Node node) { m_node = node; }
        public string Text => m_node.GetText();
        public BookmarkCollection Bookmarks => new BookmarkCollection(m_node);
        public FieldCollection Fields => new FieldCollection(m_node);
    }

    public class Bookmark
    {
        internal Bookmark(BookmarkStart start) { BookmarkStart = start; }
        public string Name { get => BookmarkStart.Name; set { var end = BookmarkEnd; BookmarkStart.Name = value; if (end != null) end.Name = value; } }
        public BookmarkStart BookmarkStart { get; }
        public BookmarkEnd BookmarkEnd => BookmarkStart.Document?.GetChildNodes(NodeType.BookmarkEnd, true).OfType<BookmarkEnd>().FirstOrDefault(e => e.Name == BookmarkStart.Name);
        public string Text => string.Empty;
        public void Remove() { BookmarkEnd?.Remove(); BookmarkStart.Remove(); }
    }

    public class BookmarkCollection : IEnumerable<Bookmark>
    {
        private readonly List<Bookmark> m_items;
        internal BookmarkCollection(Node node)
        {
            m_items = node is CompositeNode c ? c.GetChildNodes(NodeType.BookmarkStart, true).OfType<BookmarkStart>().Select(s => new Bookmark(s)).ToList()
                : new List<Bookmark>();
        }
        public int Count => m_items.Count;
        public Bookmark this[int index] => m_items[index];
        public Bookmark this[string name] => m_items.FirstOrDefault(b => b.Name == name);
        public IEnumerator<Bookmark> GetEnumerator() => m_items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BookmarkStart : Node
    {
        public BookmarkStart(DocumentBase doc, string name) { Name = name; }
        public override NodeType NodeType => NodeType.BookmarkStart;
        public string Name { get; set; }
    }

    public class BookmarkEnd : Node
    {
        public BookmarkEnd(DocumentBase doc, string name) { Name = name; }
        public override NodeType NodeType => NodeType.BookmarkEnd;
        public string Name { get; set; }
    }

    /// <summary>The document a node is created for (Document).</summary>
    public abstract class DocumentBase : CompositeNode { }

    public partial class Section
    {
        public Section() { }
        public Section(DocumentBase doc) { }
        public PageSetup PageSetup { get; private set; } = new PageSetup();
        public HeaderFooterCollection HeadersFooters => new HeaderFooterCollection(this);
        internal override void CloneFields() { PageSetup = PageSetup.Clone(); }
    }

    public partial class Body
    {
        public Body() { }
        public Body(DocumentBase doc) { }
        public Paragraph FirstParagraph => Children.OfType<Paragraph>().FirstOrDefault();
        public Paragraph LastParagraph => Children.OfType<Paragraph>().LastOrDefault();
        public void EnsureMinimum() { if (FirstParagraph == null) AppendChild(new Paragraph()); }
    }

    public class HeaderFooter : CompositeNode
    {
        public HeaderFooter(DocumentBase doc, HeaderFooterType headerFooterType) { HeaderFooterType = headerFooterType; }
        public override NodeType NodeType => NodeType.HeaderFooter;
        public HeaderFooterType HeaderFooterType { get; }
        public bool IsHeader => HeaderFooterType == HeaderFooterType.HeaderPrimary || HeaderFooterType == HeaderFooterType.HeaderFirst || HeaderFooterType == HeaderFooterType.HeaderEven;
    }

    public class HeaderFooterCollection : IEnumerable<HeaderFooter>
    {
        private readonly Section m_section;
        internal HeaderFooterCollection(Section section) { m_section = section; }
        public HeaderFooter this[HeaderFooterType type] => m_section.ChildNodes.OfType<HeaderFooter>().FirstOrDefault(h => h.HeaderFooterType == type);
        public void Add(HeaderFooter headerFooter) => m_section.AppendChild(headerFooter);
        public IEnumerator<HeaderFooter> GetEnumerator() => m_section.ChildNodes.OfType<HeaderFooter>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Paragraph
    {
        public Paragraph() { }
        public Paragraph(DocumentBase doc) { }
        public ParagraphFormat ParagraphFormat { get; private set; } = new ParagraphFormat();
        public ListFormat ListFormat => new ListFormat(this);
        internal List ListRef { get; set; }
        internal int ListLevel { get; set; }
        public bool IsListItem => ListRef != null;
        public bool IsInCell => ParentNode is Cell;
        public bool BreakIsStyleSeparator { get; internal set; }
        public Font ParagraphBreakFont { get; private set; } = new Font();
        public NodeCollection Runs => GetChildNodes(NodeType.Run, false);
        public override string GetText() => base.GetText() + (ParentNode is Cell c && c.LastChild == this ? "\a" : "\r");
        internal override void CloneFields() { ParagraphFormat = ParagraphFormat.Clone(); ParagraphBreakFont = ParagraphBreakFont.Clone(); }
    }

    public partial class Run
    {
        public Run(DocumentBase doc) { }
        public Run(DocumentBase doc, string text) { Text = text; }
        public Paragraph ParentParagraph => ParentNode as Paragraph;
        public override string GetText() => Text;
        public override Node Clone(bool isCloneChildren) { var r = (Run)MemberwiseClone(); r.Font = Font.Clone(); r.ParentNode = null; return r; }
    }

    public partial class Font
    {
        public string Name { get => NameAscii; set { NameAscii = NameOther = NameFarEast = NameBi = value; } }
        public string NameAscii { get; set; } = "Calibri";
        public string NameBi { get; set; } = "Calibri";
        public string NameFarEast { get; set; } = "Calibri";
        public string NameOther { get; set; } = "Calibri";
        public double Size { get; set; } = 11;
        public Color Color { get; set; } = Color.Empty;
        public Color HighlightColor { get; set; } = Color.Empty;
        public Color UnderlineColor { get; set; } = Color.Empty;
        public bool AllCaps { get; set; }
        public bool Hidden { get; set; }
        public bool ItalicBi { get; set; }
        public bool StrikeThrough { get; set; }
        public bool DoubleStrikeThrough { get; set; }
        public int LocaleId { get; set; } = 1033;
        public Style Style { get; set; }
        public void ClearFormatting()
        {
            var d = new Font();
            Bold = Italic = AllCaps = Hidden = ItalicBi = StrikeThrough = DoubleStrikeThrough = false;
            Underline = Underline.None; Name = d.Name; Size = d.Size; Color = HighlightColor = UnderlineColor = Color.Empty; LocaleId = d.LocaleId;
        }
        internal void CopyFrom(Font f)
        {
            Bold = f.Bold; Italic = f.Italic; Underline = f.Underline; NameAscii = f.NameAscii; NameBi = f.NameBi; NameFarEast = f.NameFarEast;
            NameOther = f.NameOther; Size = f.Size; Color = f.Color; HighlightColor = f.HighlightColor; UnderlineColor = f.UnderlineColor;
            AllCaps = f.AllCaps; Hidden = f.Hidden; ItalicBi = f.ItalicBi; StrikeThrough = f.StrikeThrough; DoubleStrikeThrough = f.DoubleStrikeThrough;
            LocaleId = f.LocaleId;
        }
        internal Font CloneFull() { var f = new Font(); f.CopyFrom(this); f.Style = Style; return f; }
    }

    public class ParagraphFormat
    {
        public ParagraphAlignment Alignment { get; set; }
        public double LeftIndent { get; set; }
        public double RightIndent { get; set; }
        public double FirstLineIndent { get; set; }
        public double SpaceAfter { get; set; }
        public double SpaceBefore { get; set; }
        private OutlineLevel? m_outlineLevel;
        public OutlineLevel OutlineLevel
        {
            get => m_outlineLevel ?? Style?.ParagraphFormat.m_outlineLevel ?? OutlineLevel.BodyText;
            set => m_outlineLevel = value;
        }
        internal Document OwnerDocument { get; set; }
        internal Style OwnStyle;
        public Style Style { get => OwnStyle ?? OwnerDocument?.Styles["Normal"]; set => OwnStyle = value; }
        public string StyleName
        {
            get => Style?.Name ?? "Normal";
            set => OwnStyle = OwnerDocument?.Styles[value] ?? throw new ArgumentException("There is no style " + value + ".");
        }
        public StyleIdentifier StyleIdentifier
        {
            get => Style?.StyleIdentifier ?? StyleIdentifier.Normal;
            set => OwnStyle = OwnerDocument?.Styles.FirstOrDefault(s => s.StyleIdentifier == value);
        }
        public void ClearFormatting()
        {
            Alignment = ParagraphAlignment.Left; LeftIndent = RightIndent = FirstLineIndent = SpaceAfter = SpaceBefore = 0;
            m_outlineLevel = null; OwnStyle = null;
        }
        internal ParagraphFormat Clone() => (ParagraphFormat)MemberwiseClone();
        internal void CopyFrom(ParagraphFormat f)
        {
            Alignment = f.Alignment; LeftIndent = f.LeftIndent; RightIndent = f.RightIndent; FirstLineIndent = f.FirstLineIndent;
            SpaceAfter = f.SpaceAfter; SpaceBefore = f.SpaceBefore; m_outlineLevel = f.m_outlineLevel; OwnStyle = f.OwnStyle;
        }
    }

    public class Style
    {
        internal Style(StyleCollection styles, string name, StyleType type, StyleIdentifier id)
        {
            Styles = styles; Name = name; Type = type; StyleIdentifier = id;
            Font = new Font { Style = this };
            ParagraphFormat = new ParagraphFormat();
        }
        internal StyleCollection Styles { get; }
        public Document Document => Styles?.Document;
        public string Name { get; set; }
        public StyleType Type { get; }
        public StyleIdentifier StyleIdentifier { get; internal set; }
        public string BaseStyleName { get; set; }
        public Font Font { get; }
        public ParagraphFormat ParagraphFormat { get; }
        public bool BuiltIn => StyleIdentifier != StyleIdentifier.User;
    }

    public class StyleCollection : IEnumerable<Style>
    {
        private readonly List<Style> m_styles = new List<Style>();
        internal StyleCollection(Document document)
        {
            Document = document;
            Add(StyleType.Paragraph, "Normal").StyleIdentifier = StyleIdentifier.Normal;
            var title = Add(StyleType.Paragraph, "Title"); title.Font.Size = 28; title.StyleIdentifier = StyleIdentifier.User;
            for (int i = 1; i <= 9; i++)
            {
                var h = Add(StyleType.Paragraph, "Heading " + i);
                h.StyleIdentifier = (StyleIdentifier)i;
                h.Font.Bold = true; h.Font.Size = Math.Max(11, 17 - i);
                h.ParagraphFormat.OutlineLevel = (OutlineLevel)(i - 1);
                h.ParagraphFormat.SpaceBefore = 12;
            }
            for (int i = 1; i <= 9; i++)
            {
                var t = Add(StyleType.Paragraph, "TOC " + i);
                t.StyleIdentifier = StyleIdentifier.Toc1 + (i - 1);
                t.ParagraphFormat.LeftIndent = 11 * (i - 1);
            }
            Add(StyleType.Paragraph, "List Paragraph").ParagraphFormat.LeftIndent = 36;
            Add(StyleType.Character, "Hyperlink").Font.Color = Color.Blue;
        }
        internal Document Document { get; }
        public int Count => m_styles.Count;
        public Style this[string name] => m_styles.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        public Style this[int index] => m_styles[index];
        public Style this[StyleIdentifier sti] => m_styles.FirstOrDefault(s => s.StyleIdentifier == sti);
        public Style Add(StyleType type, string name)
        {
            if (this[name] != null) throw new ArgumentException("A style with this name already exists.");
            var style = new Style(this, name, type, StyleIdentifier.User);
            m_styles.Add(style);
            return style;
        }
        public Style AddCopy(Style style)
        {
            string name = style.Name;
            if (this[name] != null) { int n = 1; while (this[name + "_" + n] != null) n++; name = name + "_" + n; }
            var copy = new Style(this, name, style.Type, this[style.Name] == null ? style.StyleIdentifier : StyleIdentifier.User) { BaseStyleName = style.BaseStyleName };
            copy.Font.CopyFrom(style.Font);
            copy.ParagraphFormat.CopyFrom(style.ParagraphFormat);
            copy.ParagraphFormat.OwnStyle = null;
            m_styles.Add(copy);
            return copy;
        }
        public IEnumerator<Style> GetEnumerator() => m_styles.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PageSetup
    {
        public double PageWidth { get; set; } = 612;
        public double PageHeight { get; set; } = 792;
        public double LeftMargin { get; set; } = 72;
        public double RightMargin { get; set; } = 72;
        public double TopMargin { get; set; } = 72;
        public double BottomMargin { get; set; } = 72;
        public double HeaderDistance { get; set; } = 36;
        public double FooterDistance { get; set; } = 36;
        internal PageSetup Clone() => (PageSetup)MemberwiseClone();
    }

    public class CompatibilityOptions
    {
        public Settings.MsWordVersion OptimizedFor { get; private set; } = Settings.MsWordVersion.Word2019;
        public void OptimizeFor(Settings.MsWordVersion version) { OptimizedFor = version; }
    }

    /// <summary>The licence of the replaced library: refused (no key is ever accepted).</summary>
    public class License
    {
        public void SetLicense(Stream stream) => throw new InvalidOperationException("The license is not valid.");
        public void SetLicense(string licenseName) => throw new InvalidOperationException("The license is not valid.");
    }

    public partial class Document : DocumentBase
    {
        private StyleCollection m_styles;
        private ListCollection m_lists;
        public StyleCollection Styles => m_styles ?? (m_styles = new StyleCollection(this));
        public ListCollection Lists => m_lists ?? (m_lists = new ListCollection(this));
        public CompatibilityOptions CompatibilityOptions { get; } = new CompatibilityOptions();
        public NodeCollection Sections => GetChildNodes(NodeType.Section, false);
        public Section LastSection => Children.OfType<Section>().LastOrDefault();
        public bool HasMacros { get; internal set; }
        internal byte[] VbaProject { get; set; }
        public void RemoveMacros() { HasMacros = false; VbaProject = null; }

        public Document(string fileName) : this()
        {
            using (var stream = File.OpenRead(fileName))
                Load(stream, null);
        }

        public void EnsureMinimum()
        {
            if (FirstSectionOrNull == null) AppendChild(new Section());
            if (FirstSection.Body == null) FirstSection.AppendChild(new Body());
            FirstSection.Body.EnsureMinimum();
        }
        internal Section FirstSectionOrNull => Children.OfType<Section>().FirstOrDefault();

        /// <summary>A copy of the node and its children for this document (styles and lists are looked up by name).</summary>
        public Node ImportNode(Node srcNode, bool isImportChildren, ImportFormatMode importFormatMode)
        {
            var copy = srcNode.Clone(isImportChildren);
            copy.ParentNode = null;
            foreach (var p in (copy is CompositeNode c ? c.GetChildNodes(NodeType.Paragraph, true).OfType<Paragraph>() : Enumerable.Empty<Paragraph>())
                .Concat(copy is Paragraph cp ? new[] { cp } : new Paragraph[0]))
            {
                var style = p.ParagraphFormat.OwnStyle;
                p.ParagraphFormat.OwnerDocument = this;
                if (style != null && style.Document != this)
                    p.ParagraphFormat.OwnStyle = Styles[style.Name] ?? Styles.AddCopy(style);
                if (p.ListRef != null && p.ListRef.Document != this)
                    p.ListRef = Lists.AddCopy(p.ListRef);
            }
            return copy;
        }

        public void Save(string fileName) => Save(fileName, SaveFormatOf(fileName));
        public void Save(string fileName, SaveFormat saveFormat)
        {
            using (var stream = File.Create(fileName))
                Save(stream, saveFormat);
        }
        public void Save(string fileName, Saving.SaveOptions saveOptions)
        {
            if (saveOptions == null) { Save(fileName); return; }
            using (var stream = File.Create(fileName))
                Save(stream, saveOptions);
        }
        private static SaveFormat SaveFormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".docm": return SaveFormat.Docm;
                case ".dotx": return SaveFormat.Dotx;
                case ".dotm": return SaveFormat.Dotm;
                case ".rtf": return SaveFormat.Rtf;
                case ".htm": case ".html": return SaveFormat.Html;
                case ".mht": case ".mhtml": return SaveFormat.Mhtml;
                case ".txt": return SaveFormat.Text;
                default: return SaveFormat.Docx;
            }
        }
    }

    public class DocumentBuilder
    {
        private Paragraph m_paragraph;
        private Node m_node;
        private readonly Stack<Table> m_tables = new Stack<Table>();

        public DocumentBuilder() : this(new Document()) { }
        public DocumentBuilder(Document doc)
        {
            Document = doc;
            doc.EnsureMinimum();
            MoveToDocumentEnd();
        }

        public Document Document { get; }
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public ListFormat ListFormat => new ListFormat(this);
        internal List CurrentList { get; set; }
        internal int CurrentListLevel { get; set; }
        public CellFormat CellFormat { get; } = new CellFormat();
        public RowFormat RowFormat { get; } = new RowFormat();
        public PageSetup PageSetup => (CurrentParagraph?.Ancestor<Section>() ?? Document.FirstSection).PageSetup;
        public Paragraph CurrentParagraph => m_paragraph;
        public Node CurrentNode => m_node;
        public bool IsAtStartOfParagraph => m_node == m_paragraph?.FirstChild;
        public bool IsAtEndOfParagraph => m_node == null;

        private void Inline(Node node)
        {
            if (m_node != null) m_paragraph.InsertBefore(node, m_node);
            else m_paragraph.AppendChild(node);
        }

        private void Enter(Paragraph paragraph, Node node)
        {
            m_paragraph = paragraph;
            m_node = node;
            paragraph.ParagraphFormat.OwnerDocument = Document;
            ParagraphFormat.OwnerDocument = Document;
            ParagraphFormat.CopyFrom(paragraph.ParagraphFormat);
            CurrentList = paragraph.ListRef;
            CurrentListLevel = paragraph.ListLevel;
        }

        private void SyncParagraph()
        {
            if (m_paragraph == null) return;
            m_paragraph.ParagraphFormat.OwnerDocument = Document;
            m_paragraph.ListRef = CurrentList;
            m_paragraph.ListLevel = CurrentListLevel;
        }

        internal void ApplyToCurrentParagraph()
        {
            SyncParagraph();
        }

        public void Write(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            var parts = text.Replace("\r\n", "\r").Split('\r', '\n');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0) InsertParagraph();
                if (parts[i].Length == 0) continue;
                var run = new Run(Document, parts[i]);
                run.Font = Font.CloneFull();
                Inline(run);
            }
        }

        public void Writeln(string text) { Write(text); InsertParagraph(); }
        public void Writeln() => InsertParagraph();

        public Paragraph InsertParagraph()
        {
            SyncParagraph();
            var para = new Paragraph(Document);
            para.ParagraphFormat.OwnerDocument = Document;
            para.ParagraphFormat.CopyFrom(m_paragraph.ParagraphFormat);
            para.ParagraphBreakFont.CopyFrom(Font);
            para.ListRef = CurrentList;
            para.ListLevel = CurrentListLevel;
            // the nodes after the cursor move to the new paragraph
            var rest = new List<Node>();
            for (var n = m_node; n != null; n = n.NextSibling) rest.Add(n);
            m_paragraph.ParentNode.InsertAfter(para, m_paragraph);
            foreach (var n in rest) para.AppendChild(n);
            Enter(para, para.FirstChild);
            return para;
        }

        public void InsertBreak(BreakType breakType)
        {
            switch (breakType)
            {
                case BreakType.ParagraphBreak:
                    InsertParagraph();
                    break;
                case BreakType.LineBreak:
                    Write("\v".Replace("\v", "\u000b"));
                    break;
                case BreakType.PageBreak:
                case BreakType.ColumnBreak:
                    Inline(new Run(Document, "\f") { Font = Font.CloneFull() });
                    break;
                default:
                    InsertParagraph();
                    break;
            }
        }

        public Shape InsertHorizontalRule()
        {
            var shape = new Shape(Document, ShapeType.Line) { Width = PageSetup.PageWidth - PageSetup.LeftMargin - PageSetup.RightMargin, Height = 1, IsHorizontalRule = true };
            Inline(shape);
            return shape;
        }

        public void InsertHtml(string html) => InsertHtml(html, false);
        public void InsertHtml(string html, bool useBuilderFormatting)
        {
            var doc = new Document();
            doc.FirstSection.Body.RemoveAllChildren();
            Formats.ReadHtml(doc, html ?? string.Empty);
            var body = doc.FirstSection.Body;
            var paragraphs = body.ChildNodes.ToList();
            for (int i = 0; i < paragraphs.Count; i++)
            {
                if (i > 0) InsertParagraph();
                if (paragraphs[i] is Paragraph p)
                    foreach (var n in p.ChildNodes.ToList())
                    {
                        if (n is Run r && useBuilderFormatting) { var f = Font.CloneFull(); f.Bold |= r.Font.Bold; f.Italic |= r.Font.Italic; if (r.Font.Underline != Underline.None) f.Underline = r.Font.Underline; r.Font = f; }
                        p.RemoveChild(n);
                        Inline(n);
                    }
            }
        }

        public Shape InsertImage(Stream stream) => InsertImage(stream, -1, -1);
        public Shape InsertImage(Stream stream, double width, double height)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            var shape = new Shape(Document, ShapeType.Image);
            shape.ImageData.ImageBytes = data.ToArray();
            using (var image = Image.FromStream(new MemoryStream(shape.ImageData.ImageBytes)))
            {
                shape.Width = width > 0 ? width : image.Width * 72.0 / Math.Max(1f, image.HorizontalResolution);
                shape.Height = height > 0 ? height : image.Height * 72.0 / Math.Max(1f, image.VerticalResolution);
            }
            Inline(shape);
            return shape;
        }

        public Table StartTable()
        {
            var table = new Table(Document);
            m_paragraph.ParentNode.InsertBefore(table, m_paragraph);
            m_tables.Push(table);
            return table;
        }

        public Cell InsertCell()
        {
            var table = m_tables.Peek();
            var row = table.LastRow == null || table.LastRow.IsEnded ? (Row)table.AppendChild(new Row(Document)) : table.LastRow;
            row.RowFormat.CopyFrom(RowFormat);
            var cell = (Cell)row.AppendChild(new Cell(Document));
            cell.CellFormat.CopyFrom(CellFormat);
            var para = (Paragraph)cell.AppendChild(new Paragraph(Document));
            para.ParagraphFormat.OwnerDocument = Document;
            para.ParagraphFormat.CopyFrom(ParagraphFormat);
            Enter(para, null);
            return cell;
        }

        public Row EndRow()
        {
            var row = m_tables.Peek().LastRow;
            row.IsEnded = true;
            return row;
        }

        public Table EndTable()
        {
            var table = m_tables.Pop();
            var after = table.NextSibling as Paragraph;
            if (after == null) { after = new Paragraph(Document); table.ParentNode.InsertAfter(after, table); }
            Enter(after, after.FirstChild);
            return table;
        }

        public BookmarkStart StartBookmark(string bookmarkName)
        {
            var start = new BookmarkStart(Document, bookmarkName);
            Inline(start);
            return start;
        }

        public BookmarkEnd EndBookmark(string bookmarkName)
        {
            var end = new BookmarkEnd(Document, bookmarkName);
            Inline(end);
            return end;
        }

        public Field InsertField(string fieldCode) => InsertField(fieldCode, null);
        public Field InsertField(string fieldCode, string fieldValue)
        {
            var start = new FieldStart(FieldCodes.TypeOf(fieldCode));
            Inline(start);
            Inline(new Run(Document, " " + fieldCode.Trim() + " ") { Font = Font.CloneFull() });
            var separator = new FieldSeparator(start.FieldType);
            Inline(separator);
            if (!string.IsNullOrEmpty(fieldValue))
                Inline(new Run(Document, fieldValue) { Font = Font.CloneFull() });
            var end = new FieldEnd(start.FieldType);
            Inline(end);
            return Field.Of(start);
        }

        public Field InsertHyperlink(string text, string urlOrBookmarkName, bool isBookmark)
        {
            var code = isBookmark ? "HYPERLINK \\l \"" + urlOrBookmarkName + "\"" : "HYPERLINK \"" + urlOrBookmarkName + "\"";
            return InsertField(code, text);
        }

        public Field InsertTableOfContents(string switches)
        {
            var field = InsertField("TOC " + switches, null);
            return field;
        }

        public void InsertStyleSeparator()
        {
            // The text after the separator goes on in a new paragraph that keeps the style of the builder.
            var font = Font.CloneFull();
            m_paragraph.ParagraphBreakFont.Hidden = true;
            m_paragraph.BreakIsStyleSeparator = true;
            InsertParagraph();
            Font.CopyFrom(font);
        }

        public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            var section = CurrentParagraph?.Ancestor<Section>() ?? Document.FirstSection;
            var hf = section.HeadersFooters[headerFooterType];
            if (hf == null) { hf = new HeaderFooter(Document, headerFooterType); section.HeadersFooters.Add(hf); }
            if (hf.FirstChild == null) hf.AppendChild(new Paragraph(Document));
            var para = (Paragraph)hf.LastChild;
            Enter(para, null);
        }

        public void MoveTo(Node node)
        {
            if (node is Paragraph p) { Enter(p, p.FirstChild); return; }
            if (node is CompositeNode c && !(node is Shape))
            {
                var first = c.GetChildNodes(NodeType.Paragraph, true).OfType<Paragraph>().FirstOrDefault();
                if (first != null) { Enter(first, first.FirstChild); return; }
            }
            var parent = node.ParentNode as Paragraph ?? node.Ancestor<Paragraph>();
            if (parent != null) Enter(parent, node);
        }

        public void MoveToDocumentStart()
        {
            var p = Document.FirstSection.Body.FirstParagraph ?? (Paragraph)Document.FirstSection.Body.AppendChild(new Paragraph(Document));
            Enter(p, p.FirstChild);
        }

        public void MoveToDocumentEnd()
        {
            var p = Document.LastSection.Body.LastParagraph ?? (Paragraph)Document.LastSection.Body.AppendChild(new Paragraph(Document));
            Enter(p, null);
        }
    }

    internal static class NodeExtensions
    {
        internal static T Ancestor<T>(this Node node) where T : Node
        {
            for (var p = node.ParentNode; p != null; p = p.ParentNode)
                if (p is T t) return t;
            return null;
        }
    }
}

namespace Aspose.Words
{
    using Aspose.Words.Fields;
    /// <summary>A field mark: start, separator or end.</summary>
    public abstract class FieldChar : Node { public FieldType FieldType { get; internal set; } }

    public partial class FieldStart
    {
        public FieldStart() { }
        internal FieldStart(FieldType type) { FieldType = type; }
        public Field GetField() => Field.Of(this);
    }
    public partial class FieldSeparator { public FieldSeparator() { } internal FieldSeparator(FieldType type) { FieldType = type; } }
    public partial class FieldEnd { public FieldEnd() { } internal FieldEnd(FieldType type) { FieldType = type; } }

}

namespace Aspose.Words.Saving
{
    public abstract partial class SaveOptions
    {
        public static SaveOptions CreateSaveOptions(SaveFormat saveFormat)
        {
            return saveFormat == SaveFormat.Rtf ? (SaveOptions)new RtfSaveOptions() : new FormatSaveOptions(saveFormat);
        }
        public bool PrettyFormat { get; set; }
        public bool UpdateFields { get; set; } = true;
    }

    internal class FormatSaveOptions : SaveOptions
    {
        private readonly SaveFormat m_format;
        internal FormatSaveOptions(SaveFormat format) { m_format = format; }
        public override SaveFormat SaveFormat => m_format;
    }

    public class OoxmlSaveOptions : SaveOptions
    {
        private readonly SaveFormat m_format;
        public OoxmlSaveOptions() : this(SaveFormat.Docx) { }
        public OoxmlSaveOptions(SaveFormat saveFormat) { m_format = saveFormat; }
        public override SaveFormat SaveFormat => m_format;
        public OoxmlCompliance Compliance { get; set; }
    }

    public class HtmlSaveOptions : SaveOptions
    {
        private readonly SaveFormat m_format;
        public HtmlSaveOptions() : this(SaveFormat.Html) { }
        public HtmlSaveOptions(SaveFormat saveFormat) { m_format = saveFormat; }
        public override SaveFormat SaveFormat => m_format;
        public bool ExportImagesAsBase64 { get; set; }
        public string ImagesFolder { get; set; }
        public bool ExportRoundtripInformation { get; set; }
        public string ResourceFolder { get; set; }
        public System.Text.Encoding Encoding { get; set; } = System.Text.Encoding.UTF8;
    }
}

namespace Aspose.Words.Tables
{
    public class PreferredWidth
    {
        private PreferredWidth(PreferredWidthType type, double value) { Type = type; Value = value; }
        public static readonly PreferredWidth Auto = new PreferredWidth(PreferredWidthType.Auto, 0);
        public static PreferredWidth FromPercent(double percent) => new PreferredWidth(PreferredWidthType.Percent, percent);
        public static PreferredWidth FromPoints(double points) => new PreferredWidth(PreferredWidthType.Points, points);
        public PreferredWidthType Type { get; }
        public double Value { get; }
    }

    internal class BorderSetting
    {
        public LineStyle LineStyle; public double LineWidth; public Color Color;
    }

    public class Table : CompositeNode
    {
        public Table(DocumentBase doc) { }
        public override NodeType NodeType => NodeType.Table;
        public NodeCollection Rows => GetChildNodes(NodeType.Row, false);
        public Row FirstRow => Rows.OfType<Row>().FirstOrDefault();
        public Row LastRow => Rows.OfType<Row>().LastOrDefault();
        public TableAlignment Alignment { get; set; }
        public double LeftIndent { get; set; }
        public double LeftPadding { get; set; } = 5.4;
        public double RightPadding { get; set; } = 5.4;
        public double TopPadding { get; set; }
        public double BottomPadding { get; set; }
        public double DistanceLeft { get; set; }
        public double DistanceRight { get; set; }
        public double DistanceTop { get; set; }
        public double DistanceBottom { get; set; }
        public PreferredWidth PreferredWidth { get; set; } = PreferredWidth.Auto;
        public AutoFitBehavior AutoFitBehavior { get; private set; } = AutoFitBehavior.AutoFitToContents;
        internal Dictionary<BorderType, BorderSetting> Borders { get; private set; } = new Dictionary<BorderType, BorderSetting>();
        internal Color? ShadingColor { get; private set; }
        public void AutoFit(AutoFitBehavior behavior) { AutoFitBehavior = behavior; if (behavior == AutoFitBehavior.AutoFitToWindow) PreferredWidth = PreferredWidth.FromPercent(100); }
        public void SetBorders(LineStyle lineStyle, double lineWidth, Color color)
        {
            foreach (BorderType t in new[] { BorderType.Left, BorderType.Right, BorderType.Top, BorderType.Bottom, BorderType.Horizontal, BorderType.Vertical })
                SetBorder(t, lineStyle, lineWidth, color, true);
        }
        public void SetBorder(BorderType borderType, LineStyle lineStyle, double lineWidth, Color color, bool isOverrideCellBorders)
        {
            Borders[borderType] = new BorderSetting { LineStyle = lineStyle, LineWidth = lineWidth, Color = color };
        }
        public void ClearBorders() { Borders = new Dictionary<BorderType, BorderSetting>(); foreach (BorderType t in new[] { BorderType.Left, BorderType.Right, BorderType.Top, BorderType.Bottom, BorderType.Horizontal, BorderType.Vertical }) Borders[t] = new BorderSetting { LineStyle = LineStyle.None }; }
        public void SetShading(TextureIndex texture, Color foregroundColor, Color backgroundColor) { ShadingColor = texture == TextureIndex.TextureSolid ? foregroundColor : backgroundColor; }
        internal override void CloneFields() { Borders = new Dictionary<BorderType, BorderSetting>(Borders); }
    }

    public class Row : CompositeNode
    {
        public Row(DocumentBase doc) { }
        public override NodeType NodeType => NodeType.Row;
        public NodeCollection Cells => GetChildNodes(NodeType.Cell, false);
        public Cell FirstCell => Cells.OfType<Cell>().FirstOrDefault();
        public Table ParentTable => ParentNode as Table;
        public RowFormat RowFormat { get; private set; } = new RowFormat();
        internal bool IsEnded { get; set; }
        internal override void CloneFields() { RowFormat = RowFormat.Clone(); }
    }

    public class Cell : CompositeNode
    {
        public Cell(DocumentBase doc) { }
        public override NodeType NodeType => NodeType.Cell;
        public CellFormat CellFormat { get; private set; } = new CellFormat();
        public Paragraph FirstParagraph => ChildNodes.OfType<Paragraph>().FirstOrDefault();
        public Paragraph LastParagraph => ChildNodes.OfType<Paragraph>().LastOrDefault();
        public NodeCollection Paragraphs => GetChildNodes(NodeType.Paragraph, false);
        public Row ParentRow => ParentNode as Row;
        public void EnsureMinimum() { if (FirstParagraph == null) AppendChild(new Paragraph()); }
        internal override void CloneFields() { CellFormat = CellFormat.Clone(); }
    }

    public class CellFormat
    {
        public CellMerge HorizontalMerge { get; set; }
        public CellMerge VerticalMerge { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public PreferredWidth PreferredWidth { get; set; } = PreferredWidth.Auto;
        public double Width { get; set; }
        public Color? Shading { get; set; }
        public void ClearFormatting() { HorizontalMerge = VerticalMerge = CellMerge.None; VerticalAlignment = CellVerticalAlignment.Top; PreferredWidth = PreferredWidth.Auto; Width = 0; Shading = null; }
        internal CellFormat Clone() => (CellFormat)MemberwiseClone();
        internal void CopyFrom(CellFormat f) { HorizontalMerge = f.HorizontalMerge; VerticalMerge = f.VerticalMerge; VerticalAlignment = f.VerticalAlignment; PreferredWidth = f.PreferredWidth; Width = f.Width; Shading = f.Shading; }
    }

    public class RowFormat
    {
        public bool HeadingFormat { get; set; }
        public bool AllowBreakAcrossPages { get; set; } = true;
        public double Height { get; set; }
        public void ClearFormatting() { HeadingFormat = false; AllowBreakAcrossPages = true; Height = 0; }
        internal RowFormat Clone() => (RowFormat)MemberwiseClone();
        internal void CopyFrom(RowFormat f) { HeadingFormat = f.HeadingFormat; AllowBreakAcrossPages = f.AllowBreakAcrossPages; Height = f.Height; }
    }
}

namespace Aspose.Words.Lists
{
    public class ListLevel
    {
        public Font Font { get; } = new Font();
        public string NumberFormat { get; set; }
        public double NumberPosition { get; set; }
        public double TextPosition { get; set; }
        public double TabPosition { get; set; }
        public NumberStyle NumberStyle { get; set; }
        public ListTrailingCharacter TrailingCharacter { get; set; }
        public int StartAt { get; set; } = 1;
        internal ListLevel Clone() { var l = (ListLevel)MemberwiseClone(); return l; }
    }

    public class ListLevelCollection : IEnumerable<ListLevel>
    {
        private readonly List<ListLevel> m_levels;
        internal ListLevelCollection(List<ListLevel> levels) { m_levels = levels; }
        public int Count => m_levels.Count;
        public ListLevel this[int index] => m_levels[index];
        public IEnumerator<ListLevel> GetEnumerator() => m_levels.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class List
    {
        private readonly List<ListLevel> m_levels = new List<ListLevel>();
        internal List(Document document, int id, ListTemplate template)
        {
            Document = document; ListId = id; Template = template;
            string[] bullets = { "\u2022", "o", "\u25aa" };
            bool bullet = template.ToString().StartsWith("Bullet") || template == ListTemplate.OutlineBullets;
            for (int i = 0; i < 9; i++)
            {
                var level = new ListLevel { NumberPosition = 18 * i, TextPosition = 18 * (i + 1), TabPosition = 18 * (i + 1), TrailingCharacter = ListTrailingCharacter.Tab };
                if (bullet) { level.NumberStyle = NumberStyle.Bullet; level.NumberFormat = bullets[i % 3]; }
                else
                {
                    bool legal = template == ListTemplate.OutlineLegal || template == ListTemplate.OutlineHeadingsLegal;
                    level.NumberStyle = template == ListTemplate.NumberUppercaseRomanDot ? NumberStyle.UppercaseRoman
                        : template == ListTemplate.NumberLowercaseRomanDot ? NumberStyle.LowercaseRoman
                        : template == ListTemplate.NumberUppercaseLetterDot ? NumberStyle.UppercaseLetter
                        : template == ListTemplate.NumberLowercaseLetterDot || template == ListTemplate.NumberLowercaseLetterParenthesis ? NumberStyle.LowercaseLetter
                        : NumberStyle.Arabic;
                    string close = template == ListTemplate.NumberArabicParenthesis || template == ListTemplate.NumberLowercaseLetterParenthesis ? ")" : ".";
                    level.NumberFormat = legal ? string.Concat(Enumerable.Range(0, i + 1).Select(k => ((char)k).ToString() + (k < i ? "." : ""))) : ((char)i).ToString() + close;
                }
                m_levels.Add(level);
            }
        }
        public Document Document { get; }
        public int ListId { get; }
        internal ListTemplate Template { get; }
        public ListLevelCollection ListLevels => new ListLevelCollection(m_levels);
        public bool IsMultiLevel => true;
        internal List CopyTo(Document document, int id)
        {
            var copy = new List(document, id, Template);
            copy.m_levels.Clear();
            copy.m_levels.AddRange(m_levels.Select(l => l.Clone()));
            return copy;
        }
    }

    public class ListCollection : IEnumerable<List>
    {
        private readonly List<List> m_lists = new List<List>();
        internal ListCollection(Document document) { Document = document; }
        public Document Document { get; }
        public int Count => m_lists.Count;
        public List this[int index] => m_lists[index];
        public List Add(ListTemplate listTemplate) { var l = new List(Document, m_lists.Count + 1, listTemplate); m_lists.Add(l); return l; }
        public List AddCopy(List srcList) { var l = srcList.CopyTo(Document, m_lists.Count + 1); m_lists.Add(l); return l; }
        public IEnumerator<List> GetEnumerator() => m_lists.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The list formatting of a paragraph, or of the builder's current paragraph.</summary>
    public class ListFormat
    {
        private readonly Paragraph m_paragraph;
        private readonly DocumentBuilder m_builder;
        internal ListFormat(Paragraph paragraph) { m_paragraph = paragraph; }
        internal ListFormat(DocumentBuilder builder) { m_builder = builder; }
        public List List
        {
            get => m_builder != null ? m_builder.CurrentList : m_paragraph.ListRef;
            set
            {
                if (m_builder != null) { m_builder.CurrentList = value; if (value == null) m_builder.CurrentListLevel = 0; m_builder.ApplyToCurrentParagraph(); }
                else { m_paragraph.ListRef = value; if (value == null) m_paragraph.ListLevel = 0; }
            }
        }
        public int ListLevelNumber
        {
            get => m_builder != null ? m_builder.CurrentListLevel : m_paragraph.ListLevel;
            set
            {
                value = Math.Max(0, Math.Min(8, value));
                if (m_builder != null) { m_builder.CurrentListLevel = value; m_builder.ApplyToCurrentParagraph(); }
                else m_paragraph.ListLevel = value;
            }
        }
        public bool IsListItem => List != null;
        public ListLevel ListLevel => List?.ListLevels[ListLevelNumber];
        public void ListIndent() => ListLevelNumber = ListLevelNumber + 1;
        public void ListOutdent() => ListLevelNumber = ListLevelNumber - 1;
        public void RemoveNumbers() => List = null;
    }
}

namespace Aspose.Words.Fields
{
    internal static class FieldCodes
    {
        internal static FieldType TypeOf(string code)
        {
            var word = (code ?? string.Empty).Trim().Split(' ')[0].ToUpperInvariant();
            switch (word)
            {
                case "HYPERLINK": return FieldType.FieldHyperlink;
                case "TOC": return FieldType.FieldTOC;
                case "TC": return FieldType.FieldTOCEntry;
                case "PAGE": return FieldType.FieldPage;
                case "PRIVATE": return FieldType.FieldPrivate;
                case "SEQ": return FieldType.FieldSequence;
                case "": return FieldType.FieldNone;
                default: return FieldType.FieldOther;
            }
        }
    }

    public class FieldCollection : IEnumerable<Field>
    {
        private readonly List<Field> m_fields;
        internal FieldCollection(Node node)
        {
            m_fields = node is CompositeNode c ? c.GetChildNodes(NodeType.FieldStart, true).OfType<FieldStart>().Select(Field.Of).ToList() : new List<Field>();
        }
        public int Count => m_fields.Count;
        public Field this[int index] => m_fields[index];
        public IEnumerator<Field> GetEnumerator() => m_fields.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A field: FieldStart, the runs of its code, FieldSeparator, the runs of its result, FieldEnd (in one paragraph).</summary>
    public class Field
    {
        internal Field(FieldStart start) { Start = start; }
        internal static Field Of(FieldStart start) => start.FieldType == FieldType.FieldHyperlink ? new FieldHyperlink(start) : new Field(start);
        public FieldStart Start { get; }
        public FieldChar Separator { get { for (var n = Start.NextSibling; n != null; n = n.NextSibling) { if (n is FieldSeparator s) return s; if (n is FieldEnd) return null; } return null; } }
        public FieldChar End { get { for (var n = Start.NextSibling; n != null; n = n.NextSibling) if (n is FieldEnd e) return e; return null; } }
        public FieldType Type => Start.FieldType;
        public string GetFieldCode()
        {
            var text = new System.Text.StringBuilder();
            for (var n = Start.NextSibling; n != null && !(n is FieldSeparator) && !(n is FieldEnd); n = n.NextSibling) text.Append(n.GetText());
            return text.ToString();
        }
        private IEnumerable<Node> ResultNodes()
        {
            var sep = Separator;
            if (sep == null) yield break;
            for (var n = sep.NextSibling; n != null && !(n is FieldEnd); n = n.NextSibling) yield return n;
        }
        public string Result
        {
            get => string.Concat(ResultNodes().Select(n => n.GetText()));
            set
            {
                var nodes = ResultNodes().ToList();
                var font = (nodes.OfType<Run>().FirstOrDefault()?.Font ?? new Font()).CloneFull();
                foreach (var n in nodes) n.Remove();
                if (!string.IsNullOrEmpty(value) && Separator != null)
                    Start.ParentNode.InsertAfter(new Run(Start.Document, value) { Font = font }, Separator);
            }
        }
        public string DisplayResult => Result;
        /// <summary>Removes the whole field (marks, code and result).</summary>
        public void Remove()
        {
            var end = End;
            for (Node n = Start; n != null;) { var next = n.NextSibling; n.Remove(); if (n == end) break; n = next; }
        }
        public void Update() { }
        public Node Unlink()
        {
            var end = End;
            var sep = Separator;
            for (var n = Start.NextSibling; n != null && n != sep && n != end;) { var next = n.NextSibling; n.Remove(); n = next; }
            sep?.Remove();
            end?.Remove();
            var after = Start.NextSibling;
            Start.Remove();
            return after;
        }
        internal string Argument(string switchName)
        {
            var code = GetFieldCode();
            int i = switchName == null ? code.IndexOf('"') : code.IndexOf(switchName, StringComparison.Ordinal);
            if (i < 0) return null;
            int q = code.IndexOf('"', i);
            int q2 = q < 0 ? -1 : code.IndexOf('"', q + 1);
            return q2 > q ? code.Substring(q + 1, q2 - q - 1) : null;
        }
    }

    public class FieldHyperlink : Field
    {
        internal FieldHyperlink(FieldStart start) : base(start) { }
        public string Address { get => Part(null); set => SetCode(value, SubAddress, Target); }
        public string SubAddress { get => Part("\\l"); set => SetCode(Address, value, Target); }
        public string Target { get => Part("\\t"); set => SetCode(Address, SubAddress, value); }
        /// <summary>The address is the quoted argument before any switch; \\l names the bookmark, \\t the target frame.</summary>
        private string Part(string switchName)
        {
            var code = GetFieldCode();
            if (switchName != null) return Argument(switchName);
            int sw = code.IndexOf('\\');
            int q = code.IndexOf('"');
            return q >= 0 && (sw < 0 || q < sw) ? Argument(null) : null;
        }
        private void SetCode(string address, string subAddress, string target)
        {
            var code = " HYPERLINK" + (address != null ? " \"" + address + "\"" : "") + (subAddress != null ? " \\l \"" + subAddress + "\"" : "") + (target != null ? " \\t \"" + target + "\"" : "") + " ";
            for (var n = Start.NextSibling; n != null && !(n is FieldSeparator) && !(n is FieldEnd);) { var next = n.NextSibling; n.Remove(); n = next; }
            Start.ParentNode.InsertAfter(new Run(Start.Document, code), Start);
        }
    }
}

namespace Aspose.Words.Drawing
{
    public class ImageData
    {
        public byte[] ImageBytes { get; set; }
        public bool HasImage => ImageBytes != null && ImageBytes.Length > 0;
        public Stream ToStream() => new MemoryStream(ImageBytes ?? new byte[0]);
        public Image ToImage() => Image.FromStream(ToStream());
    }

    public class Shape : CompositeNode
    {
        public Shape(DocumentBase doc, ShapeType shapeType) { ShapeType = shapeType; }
        public override NodeType NodeType => NodeType.Shape;
        public ShapeType ShapeType { get; }
        public ImageData ImageData { get; } = new ImageData();
        public bool HasImage => ImageData.HasImage;
        public bool IsImage => ShapeType == ShapeType.Image;
        internal bool IsHorizontalRule { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right => Left + Width;
        public double Bottom => Top + Height;
        public double DistanceLeft { get; set; }
        public double DistanceRight { get; set; }
        public double DistanceTop { get; set; }
        public double DistanceBottom { get; set; }
        public WrapType WrapType { get; set; } = WrapType.Inline;
        public RelativeVerticalPosition RelativeVerticalPosition { get; set; } = RelativeVerticalPosition.Paragraph;
        public RelativeHorizontalPosition RelativeHorizontalPosition { get; set; } = RelativeHorizontalPosition.Column;
        public override string GetText() => string.Empty;
    }
}
