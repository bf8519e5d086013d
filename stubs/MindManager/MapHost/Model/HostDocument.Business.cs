// Stands in for the host's Document: transactions and document bars (see HostEvents.cs, HostPanes.cs).
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    public partial class HostDocument
    {
        public HostDocumentBars HostDocumentBars { get; } = new HostDocumentBars();
        public DocumentBars DocumentBars => HostDocumentBars;
        public Transaction NewTransaction(string pUndoCaption) => new HostTransaction(this);

        /// <summary>The map's relationships (Topic.AllRelationships adds them).</summary>
        public System.Collections.Generic.List<HostRelationship> HostRelationshipItems { get; } = new System.Collections.Generic.List<HostRelationship>();

        /// <summary>The map's topics (the central topic, its subtopics, the floating topics) or its relationships.</summary>
        public Range Range(MmRange Range, bool includeFiltered = false)
        {
            var items = new System.Collections.Generic.List<object>();
            if (Range == MmRange.mmRangeAllTopics || Range == MmRange.mmRangeAll)
            {
                items.Add(HostCentralTopic);
                foreach (Topic topic in HostCentralTopic.AllSubTopics) items.Add(topic);
                foreach (HostTopic floating in HostFloatingTopics)
                {
                    items.Add(floating);
                    foreach (Topic topic in floating.AllSubTopics) items.Add(topic);
                }
            }
            if (Range == MmRange.mmRangeAllRelationships || Range == MmRange.mmRangeAll)
                items.AddRange(HostRelationshipItems);
            return new HostRange(items);
        }

        /// <summary>The map's topic or relationship of that Guid (null when none).</summary>
        public IDocumentObject FindByGuid(string pGuid) => Range(MmRange.mmRangeAll).FindByGuid(pGuid) as IDocumentObject;

        /// <summary>Saves the map as an outline under the file name and raises the host's save event.</summary>
        public void SaveAs(string pFileName, bool pSaveForVersion = false)
        {
            // A full name stays as the add-in gave it (the host answers FullName so); a relative one is made full.
            FullName = System.IO.Path.IsPathRooted(pFileName) ? pFileName : System.IO.Path.GetFullPath(pFileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            Save();
        }

        public void SaveAsWithVersionOption(bool pSaveForVersion, string pFileName, bool pSaveAsCopy)
        {
            string fullName = FullName;
            SaveAs(pFileName, pSaveForVersion);
            if (pSaveAsCopy) FullName = fullName;
        }

        public void SaveWithVersionOption(bool pSaveForVersion) => Save();

        /// <summary>The stand-in's maps hold no images: nothing to reduce.</summary>
        public void OptimizeForWeb(bool pShowProgress) { }

        public MmViewMode ActiveViewMode => MmViewMode.mmViewMode_OriginalMap;

        public void Close()
        {
            Application.HostDocuments.Items.Remove(this);
            if (Application.HostActiveDocument == this)
                Application.HostActiveDocument = Application.HostDocuments.Items.Count == 0 ? null : Application.HostDocuments.Items[Application.HostDocuments.Items.Count - 1];
        }

        public void Save()
        {
            MapFormats.SaveOutline(this, FullName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            Application.HostEvents.Raise(MmEventFlag.mmEventFlagDocumentSave, this);
        }
    }
}
