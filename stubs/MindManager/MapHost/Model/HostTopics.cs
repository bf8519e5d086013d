// Stands in for the host's Topics collection (1-based, as the host's collections are).
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public class HostTopics : Topics
    {
        private readonly List<HostTopic> _items;

        private readonly List<HostTopic> _live;
        private readonly HostDocument _document;

        public HostTopics(IEnumerable<HostTopic> items)
        {
            _items = new List<HostTopic>(items);
        }

        /// <summary>A collection that Add extends (a relationship's callout topics, held in live).</summary>
        public HostTopics(List<HostTopic> live, HostDocument document) : this(live)
        {
            _live = live;
            _document = document;
        }

        private readonly HostTopic _parent;

        /// <summary>The subtopics of a topic: Add and Insert put topics under it.</summary>
        public HostTopics(IEnumerable<HostTopic> items, HostTopic parent) : this(items)
        {
            _parent = parent;
        }

        public void Insert(Topic pTopic)
        {
            if (_parent == null) throw new System.NotSupportedException("Topics.Insert on this collection");
            var topic = (HostTopic)pTopic;
            topic.MoveTo(_parent);
            _items.Add(topic);
        }

        public Topic Add(string pText)
        {
            if (_parent != null)
            {
                Topic child = _parent.AddSubTopic(pText);
                _items.Add((HostTopic)child);
                return child;
            }
            if (_live == null) throw new System.NotSupportedException("Topics.Add on this collection");
            var topic = new HostTopic(_document, null, pText);
            _live.Add(topic);
            _items.Add(topic);
            return topic;
        }

        public int Count => _items.Count;
        public bool IsValid => true;
        public Topic this[int index] => _items[index - 1];
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
