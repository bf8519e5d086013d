// Stands in for the host's relationships: a topic's AllRelationships adds a relationship between two topics
// of a map (with a callout topic holding its text); the map holds them (Document.Range of relationships).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostRelationships : Relationships
    {
        private readonly HostTopic _topic;
        public HostRelationships(HostTopic topic) { _topic = topic; }
        public bool IsValid => true;
        public IEnumerator GetEnumerator() => _topic.HostDocument.HostRelationshipItems
            .Where(r => r.ConnectedObject1 == (object)_topic || r.ConnectedObject2 == (object)_topic).ToList().GetEnumerator();

        public Relationship AddToTopic(Topic pTopic, string pCalloutText = "")
        {
            var relationship = new HostRelationship(_topic.HostDocument, _topic, (HostTopic)pTopic);
            if (!string.IsNullOrEmpty(pCalloutText)) relationship.AllCalloutTopics.Add(pCalloutText);
            _topic.HostDocument.HostRelationshipItems.Add(relationship);
            return relationship;
        }

        public Relationship AddToBoundary(Boundary pBoundary, string pCalloutText = "") { throw new NotSupportedException(); }
        public Relationship AddToBackgroundObject(BackgroundObject pBackgroundObject, string pCalloutText = "") { throw new NotSupportedException(); }
    }

    public class HostRelationship : Relationship
    {
        private readonly HostDocument _document;
        private readonly List<HostTopic> _callouts = new List<HostTopic>();

        public HostRelationship(HostDocument document, HostTopic from, HostTopic to)
        {
            _document = document;
            ConnectedObject1 = from;
            ConnectedObject2 = to;
        }

        public IDocumentObject ConnectedObject1 { get; }
        public IDocumentObject ConnectedObject2 { get; }
        public Topics AllCalloutTopics => new HostTopics(_callouts, _document);
        public Topics UnfilteredCalloutTopics => AllCalloutTopics;
        public List<HostTopic> Callouts => _callouts;
        public HostAttributeStore Attributes { get; } = new HostAttributeStore();
        public CustomAttributes GetAttributes(string pNamespaceUri) => Attributes.Get(pNamespaceUri);
        public MmConnectionShape Shape1 { get; set; }
        public MmConnectionShape Shape2 { get; set; }
        public MmDependencyType DependencyType => default(MmDependencyType);
        public bool IsLocked => false;
        public bool IsValid => _document.HostRelationshipItems.Contains(this);
        public string Guid { get; } = System.Guid.NewGuid().ToString("B");
        public MmDocumentObjectType Type => MmDocumentObjectType.mmDocumentObjectTypeRelationship;
        public Document Document => _document;
        public void Delete() => _document.HostRelationshipItems.Remove(this);
    }

    /// <summary>Objects of a map, 1-based (Document.Range).</summary>
    public class HostRange : Range
    {
        private readonly List<object> _items;
        public HostRange(IEnumerable<object> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public object this[int index] => _items[index - 1];
        public object FindByGuid(string pGuid) => _items.Find(o => (o as DocumentObject)?.Guid == pGuid);
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
