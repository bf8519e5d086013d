// Stands in for the host's CustomAttributes: the attributes a topic or a map holds, by namespace, in memory.
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    /// <summary>The attribute namespaces of one topic or map.</summary>
    public class HostAttributeStore
    {
        private readonly Dictionary<string, HostCustomAttributes> _namespaces = new Dictionary<string, HostCustomAttributes>();

        public CustomAttributes Get(string namespaceUri)
        {
            HostCustomAttributes attributes;
            if (!_namespaces.TryGetValue(namespaceUri, out attributes))
                _namespaces[namespaceUri] = attributes = new HostCustomAttributes(namespaceUri);
            return attributes;
        }

        public bool Contains(string namespaceUri)
        {
            HostCustomAttributes attributes;
            return _namespaces.TryGetValue(namespaceUri, out attributes) && attributes.Values.Count > 0;
        }

        /// <summary>"namespace name=value" for every attribute held.</summary>
        public IEnumerable<string> Lines()
        {
            return _namespaces.SelectMany(ns => ns.Value.Values.Select(v => ns.Key + " " + v.Key + "=" + v.Value));
        }
    }

    public class HostCustomAttributes : CustomAttributes
    {
        public HostCustomAttributes(string namespaceUri)
        {
            NamespaceUri = namespaceUri;
        }

        public string NamespaceUri { get; }
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
        public void DeleteAll() => Values.Clear();

        public bool IsValid => true;
        public bool HasAttribute(string pLocalName) => Values.ContainsKey(pLocalName);
        public void SetAttributeValue(string pLocalName, string pValue) => Values[pLocalName] = pValue;

        public string GetAttributeValue(string pLocalName)
        {
            string value;
            return Values.TryGetValue(pLocalName, out value) ? value : "";
        }

        public void DeleteAttribute(string pLocalName) => Values.Remove(pLocalName);
    }
}
