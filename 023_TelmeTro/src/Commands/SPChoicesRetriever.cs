// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System.Collections.Generic;
using TelmeTro.Data;
using TelmeTro.SiteConnections;
using DraraVan.Connectors;

namespace TelmeTro.Commands
{
    /// <summary>
    /// Reads, in the background, the choice values of the columns of the lists a filter page applies
    /// to (the sync definition's site list views), so the filter drop-downs can offer them.
    /// </summary>
    public class SPChoicesRetriever : SPSchemaRetriever
    {
        private readonly List<SPSiteListView> _siteListViews = new List<SPSiteListView>();

        public SPChoicesRetriever(List.ListTypes listType)
        {
            ListType = listType;
        }

        public List.ListTypes ListType { get; set; }

        public SPSiteConnections SiteConnections { get; set; }

        public List<SPSiteListView> SiteListViews
        {
            get { return _siteListViews; }
        }

        public void CopySiteListViews(List<SPSiteListView> siteListViews)
        {
            if (siteListViews != null)
            {
                _siteListViews.AddRange(siteListViews);
            }
        }

        protected override bool startExecution()
        {
            SPListViews = new List<SPSiteListView>(_siteListViews);
            return base.startExecution();
        }
    }
}
