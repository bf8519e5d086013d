// Stands in for the host's Topic: text, subtopics and the data the host keeps per topic, in memory.
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic : Topic, DocumentObject
    {
        public HostTopic(HostDocument document, HostTopic parent, string text)
        {
            HostDocument = document;
            HostParent = parent;
            Text = text;
        }

        public HostDocument HostDocument { get; }
        public HostTopic HostParent { get; private set; }
        public List<HostTopic> Children { get; } = new List<HostTopic>();
        /// <summary>The topic's hyperlinks and attachments (HostLinks.cs).</summary>
        public List<HostHyperlink> HostHyperlinkItems { get; } = new List<HostHyperlink>();
        public List<HostAttachment> HostAttachmentItems { get; } = new List<HostAttachment>();
        public Hyperlinks Hyperlinks => new HostHyperlinks(this);
        public Hyperlink Hyperlink => HostHyperlinkItems.Count == 0 ? null : HostHyperlinkItems[0];
        public bool HasHyperlink => HostHyperlinkItems.Count > 0;
        public Hyperlink CreateHyperlink(string pAddress) => Hyperlinks.AddHyperlink(pAddress);
        public Attachments Attachments => new HostAttachments(HostAttachmentItems);
        /// <summary>Plain notes text; empty when the topic has no notes.</summary>
        public string NotesText { get; set; } = "";

        public string Guid { get; } = System.Guid.NewGuid().ToString("B");
        /// <summary>False once the topic was deleted from the map.</summary>
        public bool IsValid { get; private set; } = true;
        public MmDocumentObjectType Type => MmDocumentObjectType.mmDocumentObjectTypeTopic;
        public Document Document => HostDocument;
        public string Text { get; set; }
        /// <summary>A floating topic: top-level, not below the central topic (HostDocument.HostFloatingTopics).</summary>
        public bool IsFloating { get; set; }
        public bool IsCentralTopic => HostParent == null && !IsFloating;
        public bool IsVisibleCentralTopic => HostParent == null && !IsFloating;
        /// <summary>The topic's task fields.</summary>
        public HostTask HostTask { get; } = new HostTask();
        public Task Task { get { return HostTask; } set { throw new System.NotSupportedException("Topic.Task set"); } }
        public Topic ParentTopic => HostParent;
        public bool IsMainTopic => HostParent != null && HostParent.HostParent == null;
        public bool IsSubTopic => HostParent != null && HostParent.HostParent != null;
        public bool IsFloatingTopic => false;
        public bool IsCalloutTopic => false;
        public bool IsFlowchart => false;
        /// <summary>The stock icons the topic carries (markers and user icons).</summary>
        public List<MmStockIcon> StockIcons { get; } = new List<MmStockIcon>();
        public Icons AllIcons => new HostIcons(StockIcons);
        public Icons UserIcons => new HostIcons(StockIcons);
        public HostColor HostTextColor { get; } = new HostColor();
        public HostColor HostFillColor { get; } = new HostColor();
        public Color TextColor => HostTextColor;
        public Color FillColor => HostFillColor;
        /// <summary>The picture file the topic's image was made from; empty when it has none.</summary>
        public string ImagePath { get; set; } = "";
        public Image CreateImage(string pPath)
        {
            ImagePath = pPath;
            _image = null;
            return Image;
        }
        public Topics SubTopics => new HostTopics(Children);
        public Topics get_SubTopics(bool includeFiltered = false) => new HostTopics(Children);
        /// <summary>The relationships that start or end at the topic (the map holds them).</summary>
        public Relationships AllRelationships => new HostRelationships(this);
        public Relationships UnfilteredRelationships => new HostRelationships(this);

        /// <summary>The topic's notes (plain text, kept in NotesText).</summary>
        public Notes Notes => new HostNotes(this);

        /// <summary>The topic's custom attributes, by namespace.</summary>
        public HostAttributeStore Attributes { get; } = new HostAttributeStore();
        public CustomAttributes GetAttributes(string pNamespaceUri) => Attributes.Get(pNamespaceUri);
        public CustomAttributes get_Attributes(string pNamespaceUri) => Attributes.Get(pNamespaceUri);
        public bool get_HasAttributesNamespace(string pNamespaceUri) => Attributes.Contains(pNamespaceUri);

        /// <summary>All subtopics of this topic, at every level below it.</summary>
        public Topics AllSubTopics
        {
            get
            {
                var all = new List<HostTopic>();
                Collect(this, all);
                return new HostTopics(all, this);
            }
        }

        /// <summary>The topic and its subtopics as the host's XML (root ap:Topic).</summary>
        public string Xml
        {
            get { return MapXml.TopicXml(this); }
            set { throw new System.NotSupportedException("Topic.Xml set"); }
        }

        public Topic AddSubTopic(string pText)
        {
            var topic = new HostTopic(HostDocument, this, pText);
            Children.Add(topic);
            return topic;
        }

        /// <summary>Moves the topic under the new parent (last subtopic).</summary>
        public void MoveTo(HostTopic parent)
        {
            HostParent?.Children.Remove(this);
            HostParent = parent;
            parent.Children.Add(this);
        }

        public void Delete()
        {
            HostParent?.Children.Remove(this);
            HostDocument.HostSelection.Items.Remove(this);
            IsValid = false;
        }

        public void SelectOnly()
        {
            HostDocument.HostSelection.Items.Clear();
            HostDocument.HostSelection.Items.Add(this);
        }

        private static void Collect(HostTopic topic, List<HostTopic> all)
        {
            foreach (HostTopic child in topic.Children)
            {
                all.Add(child);
                Collect(child, all);
            }
        }
    }
}
