// Stands in for the host's Topics collection (1-based, as the host's collections are).
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostTopics : Topics
    {
        private readonly List<HostTopic> _items;

        public HostTopics(IEnumerable<HostTopic> items)
        {
            _items = new List<HostTopic>(items);
        }

        public int Count => _items.Count;
        public bool IsValid => true;
        public Topic this[int index] => _items[index - 1];
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
