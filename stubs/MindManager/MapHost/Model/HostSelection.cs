// Stands in for the host's Selection: the selected objects of a map (MapHost --select adds to it).
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostSelection : Selection
    {
        public List<DocumentObject> Items { get; } = new List<DocumentObject>();
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public bool this[IDocumentObject pDocumentObject] => Items.Contains(pDocumentObject as DocumentObject);
        public bool IsEmpty => Items.Count == 0;
        public bool HasTopic => Items.Exists(o => o is HostTopic);
        public Topic PrimaryTopic => Items.Find(o => o is HostTopic) as Topic;
        public object this[int index] => Items[index - 1];
        public void Add(object pObject) { if (pObject is DocumentObject o && !Items.Contains(o)) Items.Add(o); }
        public void RemoveAll() => Items.Clear();
    }
}
