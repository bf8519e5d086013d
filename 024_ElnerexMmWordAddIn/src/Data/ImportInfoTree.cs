/*
 * Builds a tree of import records, one for each imported topic, that pairs the topic writer with
 * the Word paragraph it came from, its scope and paragraph levels and its left indent. An
 * ImportInfoTree holds the root record. Children are created only through AddChildren, which links
 * each new record's Parent, and both the callout ancestor check and the subtree-to-set flattening
 * rely on that link.
 */
namespace Elnerex.MmWordAddIn.Data
{
    using System.Collections.Generic;
    using System.Linq;

    using Aspose.Words;

    using Elnerex.AddInLibrary;
    using Elnerex.AddInLibrary.Data;

    internal class ImportTopicInfo
    {
        /// <summary>
        /// Filled only through AddChildren, so every record in it has its Parent pointing back to
        /// this one.
        /// </summary>
        private List<ImportTopicInfo> m_childrenInfo = new List<ImportTopicInfo>();
        internal string OriginalId;

        internal ImportTopicInfo(ITopicWriter importedTopic)
        {
            this.ImportedTopic = importedTopic;
        }

        internal bool HasParagraph => this.Paragraph != null;
        internal bool HasParent => this.Parent != null;
        internal bool IsRoot => !this.HasParent;
        internal bool IsCallout => (this.ImportedTopic as ITopicReader)?.Type == TopicType.Callout;
        /// <summary>
        /// Passing null makes the walk run up to the root, checking all ancestors but not this
        /// record itself.
        /// </summary>
        internal bool IsCalloutDescendant => this.HasCalloutAncestor(null);
        internal bool HasChildren => this.m_childrenInfo.Count() > 0;
        internal bool HasTaskInfo => this.TaskInfo != null;
        internal bool HasNotesInfo => this.NotesInfo?.Any() ?? false;
        internal bool HasRelationships => this.Relationships?.Any() ?? false;
        internal ITopicWriter ParentTopic => this.Parent?.ImportedTopic;

        internal ITopicWriter ImportedTopic { get; }
        internal ImportTopicInfo Parent { get; private set; }
        internal Paragraph Paragraph { get; set; }
        internal int ScopeLevel { get; set; }
        internal int ParagraphLevel { get; set; }
        internal double ParagraphIndent { get; set; }
        internal TopicData.TaskInfo TaskInfo { get; set; }
        internal List<BaseDocumentNode> NotesInfo { get; set; }
        internal List<RelationshipInfo> Relationships;

        internal IEnumerable<ImportTopicInfo> Children => this.m_childrenInfo;

        internal ImportTopicInfo AddChildren(ITopicWriter importedTopic)
        {
            // Parent has a private setter, so this initializer is where a record gets linked to
            // its parent; a record made directly with the constructor stays a root.
            var newChildren = new ImportTopicInfo(importedTopic) { Parent = this };
            this.m_childrenInfo.Add(newChildren);
            return newChildren;
        }

        internal ImportTopicInfo AddChildren(ITopicWriter importedTopic, Paragraph paragraph, int scopeLevel, int paragraphLevel)
        {
            var newChildren = this.AddChildren(importedTopic);
            newChildren.FillInfo(paragraph, scopeLevel, paragraphLevel);
            return newChildren;
        }

        internal void FillInfo(Paragraph paragraph, int scopeLevel, int paragraphLevel)
        {
            this.Paragraph = paragraph;
            this.ScopeLevel = scopeLevel;
            this.ParagraphLevel = paragraphLevel;
            // A null paragraph gives an indent of 0.0 instead of throwing.
            this.ParagraphIndent = paragraph?.LeftIndent ?? 0.0;
        }

        /// <summary>
        /// Collects this record and every descendant by recursing into each child and merging its
        /// set; for a root with two children, one of which has a child of its own, the result holds
        /// four records.
        /// </summary>
        internal HashSet<ImportTopicInfo> ToHashSet()
        {
            var res = new HashSet<ImportTopicInfo>();
            res.Add(this);
            this.Children.ForEach(info => res.UnionWith(info.ToHashSet()));

            return res;
        }

        /// <summary>
        /// Walks from the parent upward and stops before reaching topAncestorToStopChecking, so
        /// that ancestor and anything above it are not checked; for the chain A (callout), B, C,
        /// calling this on C with A as the stop gives false, and with null gives true.
        /// </summary>
        internal bool HasCalloutAncestor(ImportTopicInfo topAncestorToStopChecking)
        {
            for (var ancestor = this.Parent; ancestor != topAncestorToStopChecking && ancestor != null; ancestor = ancestor.Parent)
                if (ancestor.IsCallout)
                    return true;

            return false;
        }
    }

    internal class ImportInfoTree
    {
        internal ImportInfoTree(ITopicWriter rootTopic)
        {
            this.RootItem = new ImportTopicInfo(rootTopic);
        }

        /// <summary>
        /// Empty means the root has neither children nor a paragraph of its own.
        /// </summary>
        internal bool IsEmpty => !this.RootItem.HasChildren && !this.RootItem.HasParagraph;
        internal ImportTopicInfo RootItem { get; }
    }
}
