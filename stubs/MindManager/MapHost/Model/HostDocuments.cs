// Stands in for the host's Documents collection: the maps open in the stand-in host.
using System.Collections;
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostDocuments : Documents
    {
        private readonly HostApplication _application;
        internal readonly List<HostDocument> Items = new List<HostDocument>();

        public HostDocuments(HostApplication application)
        {
            _application = application;
        }

        public int Count => Items.Count;

        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        /// <summary>Opens the outline file as the active map.</summary>
        public Document Open(string pFileName) => MapFormats.OpenOutline(_application, pFileName);

        /// <summary>Creates a map with a central topic and makes it the active map.</summary>
        public Document Add(bool Visible = true)
        {
            var document = new HostDocument(_application, "Central Topic");
            Items.Add(document);
            _application.HostActiveDocument = document;
            return document;
        }
    }
}
