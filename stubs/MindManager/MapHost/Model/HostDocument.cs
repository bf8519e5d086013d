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
        /// <summary>The stand-in's maps are open for editing by every contributor.</summary>
        public bool IsEditableFor(MmContributorPermissions contributorPermissions) => true;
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
        public HostMapMarkerGroups HostMapMarkerGroups { get; } = new HostMapMarkerGroups();
        public MapMarkerGroups MapMarkerGroups => HostMapMarkerGroups;
        public Topic VisibleCentralTopic { get { return HostCentralTopic; } set { throw new System.NotSupportedException("Document.VisibleCentralTopic set"); } }
        /// <summary>The map's floating topics (top-level topics beside the central topic).</summary>
        public System.Collections.Generic.List<HostTopic> HostFloatingTopics { get; } = new System.Collections.Generic.List<HostTopic>();
        public Topics FloatingTopics => new HostTopics(HostFloatingTopics);
        public Topics get_FloatingTopics(bool includeFiltered = false) => new HostTopics(HostFloatingTopics);
        public Topics AllFloatingTopics => new HostTopics(HostFloatingTopics);
        public Topics UnfilteredFloatingTopics => new HostTopics(HostFloatingTopics);
        public Calendar Calendar { get; } = new HostCalendar();

        public HostTopic AddFloatingTopic(string text)
        {
            var topic = new HostTopic(this, null, text) { IsFloating = true };
            HostFloatingTopics.Add(topic);
            return topic;
        }
        public Selection Selection => HostSelection;
        public MmDocumentType Type => MmDocumentType.mmDocumentTypeMap;
        public bool IsBrowsable { get; set; } = true;
        public bool IsFlowchart => false;
        public bool IsEditable => true;
        public string MjServiceID => "";
        public ExternalDocument ExternalDocument { get; } = new HostExternalDocument();
        public DocumentProperties Properties { get; } = new HostDocumentProperties();
        /// <summary>MapHost has no pointer resting on a link title.</summary>
        public int HoveredLinkTitleIndex => 0;

        /// <summary>The whole map as the host's XML: ap:Map with its DocumentGroup and the central topic.</summary>
        public string Xml => MapXml.DocumentXml(this);

        public void Activate()
        {
            Application.HostActiveDocument = this;
        }
    }
}
