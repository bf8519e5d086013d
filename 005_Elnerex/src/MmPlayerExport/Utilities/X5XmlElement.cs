/*
 * Holds an XML element's identity as a namespace URI and a local name, both fixed at construction
 * and exposed read-only. Clone returns a distinct object that holds the same two strings. Because
 * nothing can change either field, a clone always stays equal in content to its source.
 */
using System.Diagnostics.CodeAnalysis;

namespace Elnerex.MmPlayerExport.Utilities
{
    /// <summary>
    /// Represents an X5 xml element
    /// </summary>
    internal class X5XmlElement
    {
        private readonly string _namespaceUri;
        private readonly string _localName;

        [SuppressMessage(category: "Microsoft.Performance",
            checkId: "CA1811:AvoidUncalledPrivateCode",
            Justification = "CA1811 lists false positives for ctor having params.")]
        public X5XmlElement(string namespaceUri, string localName)
        {
            _namespaceUri = namespaceUri;
            _localName = localName;
        }

        public X5XmlElement Clone()
        {
            return new X5XmlElement(_namespaceUri, _localName);
        }

        public string NamespaceUri
        {
            get { return _namespaceUri; }
        }

        public string LocalName
        {
            get { return _localName; }
        }
    }
}
