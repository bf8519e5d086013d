// Stands in for the host's Relationships collection: the stand-in map holds no relationships, so a topic's
// relationships are an empty collection; adding one is not supported.
using System;
using System.Collections;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostRelationships : Relationships
    {
        public bool IsValid => true;
        public IEnumerator GetEnumerator() => new object[0].GetEnumerator();
        public Relationship AddToTopic(Topic pTopic, string pCalloutText = "") { throw new NotSupportedException(); }
        public Relationship AddToBoundary(Boundary pBoundary, string pCalloutText = "") { throw new NotSupportedException(); }
        public Relationship AddToBackgroundObject(BackgroundObject pBackgroundObject, string pCalloutText = "") { throw new NotSupportedException(); }
    }
}
