// Stands in for the host's Topic: its business data (type, variation, custom properties), title state and
// control strips (see HostBusinessTypes.cs).
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostTopic : Title
    {
        private HostBusinessTopic _business;
        public HostBusinessTopic HostBusiness => _business ?? (_business = new HostBusinessTopic(this));
        public BusinessTopic BusinessTopic => HostBusiness;
        public DataContainer DataContainer => HostBusiness;
        public List<string> ControlStrips { get; } = new List<string>();

        public Title Title => this;
        public bool ReadOnly { get; set; }
        public string GetDisplayText(int options) => Text;

        public CustomAttributes this[string pNamespaceUri] => Attributes.Get(pNamespaceUri);
        public bool ContainsAttributesNamespace(string pNamespaceUri) => Attributes.Contains(pNamespaceUri);
        public bool ContainsControlStripType(string pUri) => ControlStrips.Contains(pUri);
        public void AddControlStripType(string pUri) { if (!ControlStrips.Contains(pUri)) ControlStrips.Add(pUri); }
        public void RemoveControlStripType(string pUri) => ControlStrips.Remove(pUri);
        public void CenterInView() { }
    }
}
