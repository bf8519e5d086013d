// Stands in for Aspose.Words (paid key, not used): the document tree (document, section, body,
// paragraph, runs and field marks) with the members the parts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    public enum NodeType
    {
        Any = 0,
        Document,
        Section,
        Body,
        Paragraph,
        Run,
        FieldStart,
        FieldSeparator,
        FieldEnd,
        Unknown,
        Table,
        Row,
        Cell,
        Shape,
        HeaderFooter,
        BookmarkStart,
        BookmarkEnd,
        GroupShape,
        Comment,
        Footnote
    }

    public abstract partial class Node
    {
        public abstract NodeType NodeType { get; }
        public CompositeNode ParentNode { get; internal set; }

        public void Remove()
        {
            ParentNode?.RemoveChild(this);
        }
    }

    public abstract partial class CompositeNode : Node
    {
        private readonly List<Node> m_children = new List<Node>();

        public NodeCollection ChildNodes => new NodeCollection(m_children.ToList());

        public Node AppendChild(Node node)
        {
            node.ParentNode = this;
            m_children.Add(node);
            return node;
        }

        public Node RemoveChild(Node node)
        {
            m_children.Remove(node);
            node.ParentNode = null;
            return node;
        }

        /// <summary>
        /// The child nodes of the type (all with <see cref="NodeType.Any" />), or all descendants when deep.
        /// </summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            var found = new List<Node>();
            Collect(nodeType, isDeep, found);
            return new NodeCollection(found);
        }

        internal IEnumerable<Node> Children => m_children;

        private void Collect(NodeType nodeType, bool isDeep, List<Node> found)
        {
            foreach (var child in m_children)
            {
                if (nodeType == NodeType.Any || child.NodeType == nodeType)
                    found.Add(child);
                if (isDeep && child is CompositeNode composite)
                    composite.Collect(nodeType, true, found);
            }
        }
    }

    public partial class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> m_nodes;
        internal NodeCollection(List<Node> nodes) { m_nodes = nodes; }
        public int Count => m_nodes.Count;
        public Node this[int index] => m_nodes[index];
        public IEnumerator<Node> GetEnumerator() => m_nodes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Section : CompositeNode
    {
        public override NodeType NodeType => NodeType.Section;
        public Body Body => Children.OfType<Body>().FirstOrDefault();
    }

    public partial class Body : CompositeNode
    {
        public override NodeType NodeType => NodeType.Body;
        public IEnumerable<Paragraph> Paragraphs => Children.OfType<Paragraph>();
    }

    public partial class Paragraph : CompositeNode
    {
        public override NodeType NodeType => NodeType.Paragraph;
    }

    public partial class Font
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Underline Underline { get; set; }

        internal Font Clone() => new Font { Bold = Bold, Italic = Italic, Underline = Underline };
    }

    public enum Underline
    {
        None = 0,
        Single,
        Words, Double, Dotted, Thick, Dash, DotDash, DotDotDash, Wavy, DottedHeavy, DashHeavy, DotDashHeavy,
        DotDotDashHeavy, WavyHeavy, DashLong, WavyDouble, DashLongHeavy
    }

    public partial class Run : Node
    {
        public Run() { }
        public Run(string text) { Text = text; }
        public override NodeType NodeType => NodeType.Run;
        public string Text { get; set; } = string.Empty;
        public Font Font { get; internal set; } = new Font();
    }

    /// <summary>
    /// A field is FieldStart, the runs of its code, FieldSeparator, the runs of its result, FieldEnd.
    /// </summary>
    public partial class FieldStart : FieldChar
    {
        public override NodeType NodeType => NodeType.FieldStart;
    }

    public partial class FieldSeparator : FieldChar
    {
        public override NodeType NodeType => NodeType.FieldSeparator;
    }

    public partial class FieldEnd : FieldChar
    {
        public override NodeType NodeType => NodeType.FieldEnd;
    }
}
