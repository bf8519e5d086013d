// Stands in for the host's Document: one map held in memory (a tree of HostTopic), its selection and path.
using System.IO;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostDocument : Document
    {
        public HostDocument(HostApplication application, string centralTopicText)
        {
            Application = application;
            HostCentralTopic = new HostTopic(this, null, centralTopicText);
            HostSelection = new HostSelection();
            Name = "Map";
        }

        public HostApplication Application { get; }
        public HostTopic HostCentralTopic { get; }
        public HostSelection HostSelection { get; }
        /// <summary>The file the map was opened from; empty for a new map.</summary>
        public string FullName { get; set; } = "";

        public string Guid { get; } = System.Guid.NewGuid().ToString("B");
        public bool IsValid => true;

        /// <summary>The map's custom attributes, by namespace.</summary>
        public HostAttributeStore Attributes { get; } = new HostAttributeStore();
        public CustomAttributes GetAttributes(string pNamespaceUri) => Attributes.Get(pNamespaceUri);
        public bool ContainsAttributesNamespace(string pNamespaceUri) => Attributes.Contains(pNamespaceUri);
        public string Name { get; set; }
        public string Path => FullName.Length == 0 ? "" : System.IO.Path.GetDirectoryName(FullName);
        public Topic CentralTopic => HostCentralTopic;
        public Selection Selection => HostSelection;
        public MmDocumentType Type => MmDocumentType.mmDocumentTypeMap;
        public bool IsBrowsable { get; set; } = true;
        public bool IsFlowchart => false;
        public bool IsEditable => true;
        public string MjServiceID => "";
        public ExternalDocument ExternalDocument { get; } = new HostExternalDocument();
        public DocumentProperties Properties { get; } = new HostDocumentProperties();

        /// <summary>The whole map as the host's XML: ap:Map with its DocumentGroup and the central topic.</summary>
        public string Xml => MapXml.DocumentXml(this);

        public void Activate()
        {
            Application.HostActiveDocument = this;
        }
    }
}
