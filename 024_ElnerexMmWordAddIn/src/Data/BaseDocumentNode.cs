/*
 * Wraps an Aspose.Words node and a shared DocumentBuilder to give navigation (siblings, parent,
 * children), removal, HTML and RTF export, and equality based on the wrapped node. Every
 * navigation and child query goes through CreateNode, which picks a wrapper subclass from the
 * node's runtime class and hands on the same builder and logger. Errors in navigation, child
 * lookup and removal are logged through Logger when it is set, and come back as null, a partial or
 * empty list, or false instead of an exception. RTF export copies the node into a fresh document,
 * strips hidden runs, private fields and bookmarks, wraps the copy in the containers a body
 * accepts, and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Aspose.Words.Fields;
using Elnerex.IO.Log;

namespace Elnerex.MmWordAddIn.Data {
    internal class BaseDocumentNode: IEquatable<BaseDocumentNode> {
        #region Private fields
        protected Node m_node;
        protected DocumentBuilder m_documentBuilder;
        internal Elnerex.AddInLibrary.ILogger Logger { get; set; }
        /// <summary>
        /// Each read builds a fresh wrapper through CreateNode, so two reads give different
        /// objects; the overloaded == still treats them as equal because it compares the wrapped
        /// nodes.
        /// </summary>
        public BaseDocumentNode PreviousSibling => GetPreviousSibling();
        public BaseDocumentNode NextSibling => GetNextSibling();
        public BaseDocumentNode Parent => GetParent();
        #endregion

        #region Public methods
        /// <summary>
        /// The base wrapper reports Unknown, and CreateNode falls back to this base class for node
        /// kinds it does not map.
        /// </summary>
        public virtual NodeType NodeType => NodeType.Unknown;
        #endregion

        #region Non-public methods
        protected BaseDocumentNode (Node node, DocumentBuilder documentBuilder) {
            m_node = node;
            m_documentBuilder = documentBuilder;
        }

        protected internal Node GetNode() {
            return m_node;
        }

        /// <summary>
        /// Chooses the wrapper from the node's runtime class, so a Section or Body, for example,
        /// gets a plain BaseDocumentNode. The logger is copied so the new wrapper logs to the same
        /// place as this one.
        /// </summary>
        protected BaseDocumentNode CreateNode(Node node) {
            BaseDocumentNode type = null;
            if (node is Aspose.Words.Tables.Table) {
                type = new Table(node as Aspose.Words.Tables.Table, m_documentBuilder);
            } else if (node is Aspose.Words.Tables.Row) {
                type = new Row(node as Aspose.Words.Tables.Row, m_documentBuilder);
            } else if (node is Aspose.Words.Tables.Cell) {
                type = new Cell(node as Aspose.Words.Tables.Cell, m_documentBuilder);
            } else if (node is Aspose.Words.Paragraph) {
                type = new Paragraph(node as Aspose.Words.Paragraph, m_documentBuilder);
            } else if (node is Aspose.Words.Drawing.Shape) {
                type = new Shape(node as Aspose.Words.Drawing.Shape, m_documentBuilder);
            } else if (node is Run) {
                type = new TextNode(node as Run, m_documentBuilder);
            } else {
                type = new BaseDocumentNode(node, m_documentBuilder);
            }
            type.Logger = Logger;
            return type;
        }

        public String ToHtml() {
            // Unlike the other members, this does not catch exceptions from Aspose.
            return GetNode().ToString(Aspose.Words.SaveFormat.Html);            
        }

        public String ToRtf() {
            String res = String.Empty;
            Node node = GetNode();
            Aspose.Words.Document doc = new Aspose.Words.Document();
            // A new Document starts with one empty paragraph; removing it means the output holds
            // only the imported content.
            doc.FirstSection.Body.FirstParagraph.Remove();

            // Deep import into the new document, so the removals below change only the copy and
            // never the source document.
            Node node1 = doc.ImportNode(node, true, ImportFormatMode.KeepSourceFormatting);
            CompositeNode root = node1 as CompositeNode;
            Boolean hasSequences = false;
            if (null != root) {
                // Hidden runs are dropped so hidden text does not appear in the RTF.
                root.GetChildNodes(Aspose.Words.NodeType.Run, true).Cast<Run>().ForEach(run => {
                    if (run.Font.Hidden) {
                        run.Remove();
                    }
                });
                
                try {
                    // Private fields are removed and sequence fields are only flagged for later.
                    // If the field walk throws, the error is swallowed, and hasSequences keeps
                    // whatever was set before the failure.
                    root.Range.Fields.ForEach(item => {
                        if (item.Type == Aspose.Words.Fields.FieldType.FieldPrivate) {
                            item.Remove();
                        } else if (item.Type == Aspose.Words.Fields.FieldType.FieldSequence) {
                            hasSequences = true;
                        }
                    });
                } catch {}
                
                // Each bookmark removal has its own guard, so one failure does not stop the
                // remaining removals.
                root.Range.Bookmarks.ForEach(item => {
                    try {
                        item.Remove();
                    } catch {}
                });                
            }
            // Row, cell, run and shape nodes cannot sit directly in the body, so they are wrapped
            // in the block-level containers they need.
            Node block = node1;
            // The checks chain. A Cell is first put into a new Row, and that Row then meets the
            // next check and goes into a new Table, giving Table, Row, Cell. Paragraphs and tables
            // are appended as they are.
            if (block is Aspose.Words.Tables.Cell) {
                Aspose.Words.Tables.Row wrapRow = new Aspose.Words.Tables.Row(doc);
                wrapRow.AppendChild(block);
                block = wrapRow;
            }
            if (block is Aspose.Words.Tables.Row) {
                Aspose.Words.Tables.Table wrapTable = new Aspose.Words.Tables.Table(doc);
                wrapTable.AppendChild(block);
                block = wrapTable;
            } else if (block is Run || block is Aspose.Words.Drawing.Shape) {
                Aspose.Words.Paragraph wrapParagraph = new Aspose.Words.Paragraph(doc);
                wrapParagraph.AppendChild(block);
                block = wrapParagraph;
            }
            doc.FirstSection.Body.AppendChild(block);
            if (hasSequences) {
                // hasSequences can only become true when root is a composite node, so root is
                // non-null here. The HTML round trip is skipped when the content holds any image
                // shape.
                Boolean isWorkaroundRequired = !root.GetChildNodes(Aspose.Words.NodeType.Shape, true).Cast<Aspose.Words.Drawing.Shape>().Any(shape => shape.IsImage);
                if (isWorkaroundRequired) {
                    // Aspose.Words issue - a workaround to fix fields
                    try {
                        using (MemoryStream ms = new MemoryStream()) {
                            // The document is saved to HTML and loaded again. If either step
                            // throws, the unchanged doc is used for the RTF.
                            doc.Save(ms, Aspose.Words.SaveFormat.Html);
                            ms.Position = 0;
                            doc = new Aspose.Words.Document(ms);                    
                        }
                    } catch {}
                }
            }
            using (MemoryStream ms = new MemoryStream()) {
                doc.Save(ms, Aspose.Words.SaveFormat.Rtf);
                ms.Position = 0;
                // StreamReader decodes as UTF-8 unless a byte-order mark says otherwise.
                using (StreamReader sr = new StreamReader(ms)) {
                    res = sr.ReadToEnd();
                }
            }
            return res;
        }
    
        public Boolean Remove() {
            // Returns false and logs the exception when the Aspose removal throws, so callers
            // check the result rather than catch.
            Boolean result = true;
            try {
                GetNode().Remove();
            } catch (Exception ex) {
                result = false;
                Logger?.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Defaults to direct children of any kind. A node that is not composite gives an empty
        /// list. If an exception is thrown partway through, the wrappers collected so far are
        /// returned. Example: on a paragraph, (Text, false) gives wrappers for its direct runs
        /// only.
        /// </summary>
        public IEnumerable<BaseDocumentNode> GetChildNodes(NodeType nodeType = NodeType.Any, Boolean isDeep = false) {
            List<BaseDocumentNode> res = new List<BaseDocumentNode>();
	        try {
                Aspose.Words.NodeType type = ToAsposeNodeType(nodeType);
                if (m_node is CompositeNode root) {
                    root.GetChildNodes(type, isDeep).ForEach(node => {
                        res.Add(CreateNode(node));
                    });
                }
            } catch (Exception ex) {
                Logger?.LogException(ex);
            }
            return res;
        }

        private BaseDocumentNode GetPreviousSibling() {
            BaseDocumentNode res = null;
	        try {
                // Null at either end of the sibling list, which leaves res null.
                Node node = m_node.PreviousSibling;
                if (node != null) {
                    res = CreateNode(node);
                }
            } catch (Exception ex) {
                Logger?.LogException(ex);
            }
            return res;
        }

        private BaseDocumentNode GetNextSibling() {
            BaseDocumentNode res = null;
	        try {
                Node node = m_node.NextSibling;
                if (node != null) {
                    res = CreateNode(node);
                }
            } catch (Exception ex) {
                Logger?.LogException(ex);
            }
            return res;
        }

        private BaseDocumentNode GetParent() {
            BaseDocumentNode res = null;
	        try {
                // Null for a node with no parent, such as a document root or a detached node.
                CompositeNode parent = m_node.ParentNode;
                if (parent != null) {
                    res = CreateNode(parent);
                }
            } catch (Exception ex) {
                Logger?.LogException(ex);
            }
            return res;
        }

        /// <summary>
        /// Text maps to Run. Unknown and any value not listed map to Any, so GetChildNodes(Unknown)
        /// returns every child.
        /// </summary>
        private static Aspose.Words.NodeType ToAsposeNodeType(NodeType nodeType) {
            Aspose.Words.NodeType asposeType = Aspose.Words.NodeType.Any;
            switch (nodeType) {
                case NodeType.Unknown:
                    asposeType = Aspose.Words.NodeType.Any;
                    break;
                case NodeType.Table:
                    asposeType = Aspose.Words.NodeType.Table;
                    break;
                case NodeType.Row:
                    asposeType = Aspose.Words.NodeType.Row;
                    break;
                case NodeType.Cell:
                    asposeType = Aspose.Words.NodeType.Cell;
                    break;
                case NodeType.Paragraph:
                    asposeType = Aspose.Words.NodeType.Paragraph;
                    break;
                case NodeType.Shape:
                    asposeType = Aspose.Words.NodeType.Shape;
                    break;
                case NodeType.Text:
                    asposeType = Aspose.Words.NodeType.Run;
                    break;
                case NodeType.Any:
                    asposeType = Aspose.Words.NodeType.Any;
                    break;
            }
            return asposeType;
        }
        #endregion

        #region IEquatable implementation
        public Boolean Equals(BaseDocumentNode other) {
            // Wrappers of different subclasses are equal when they hold the same Aspose node. A
            // null other gives false unless this wrapper itself holds a null node.
            return other?.GetNode() == GetNode();
        }

        public override Boolean Equals(Object obj) {
            return Equals(obj as BaseDocumentNode);
        }

        public override Int32 GetHashCode() {
            // Derived from the wrapped node, so equal wrappers hash alike and work as dictionary
            // keys.
            return GetNode().GetHashCode();
        }

        public static Boolean operator ==(BaseDocumentNode documentNode1, BaseDocumentNode documentNode2) {
            // The casts to Object stop this test from calling the operator again. Two nulls are
            // equal, and one null with one non-null is not.
            if (((Object)documentNode1 == null) || ((Object)documentNode2 == null)) {
                return Object.Equals(documentNode1, documentNode2);
            }
            return documentNode1.Equals(documentNode2);
        }

        public static Boolean operator !=(BaseDocumentNode documentNode1, BaseDocumentNode documentNode2) {
            // Same null handling as ==, with the result negated.
            if (((Object)documentNode1 == null) || ((Object)documentNode2 == null)) {
                return !Object.Equals(documentNode1, documentNode2);
            }
            return !documentNode1.Equals(documentNode2);
        }
        #endregion IEquatable implementation
    }
}
