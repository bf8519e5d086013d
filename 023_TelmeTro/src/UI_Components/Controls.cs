// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System.Collections.Generic;
using System.Windows.Forms;
using DraraVan.Connectors;
using TelmeTro.SiteConnections;

namespace TelmeTro.UI_Components
{
    public class CustomListView : System.Windows.Forms.ListView
    {
    }

    /// <summary>The site connections as a tree; choosing one connects to its site and raises SiteSelected.</summary>
    public class SPSiteBrowser : System.Windows.Forms.UserControl
    {
        public delegate void SiteSelectedHandler(object Sender, Site selectedSite);
        public event SiteSelectedHandler SiteSelected;

        private readonly TreeView _treeSites = new TreeView();
        private Site _selectedSite;

        public SPSiteBrowser()
        {
            _treeSites.Dock = DockStyle.Fill;
            _treeSites.HideSelection = false;
            _treeSites.AfterSelect += treeSites_AfterSelect;
            Controls.Add(_treeSites);
        }

        public bool IncludeSubsites { get; set; }

        public bool MultiSelect { get; set; }

        public Site SelectedSite
        {
            get { return _selectedSite; }
        }

        public void LoadSiteConnections(SPSiteConnections siteConnections)
        {
            _treeSites.Nodes.Clear();
            if (siteConnections != null)
            {
                foreach (SPSiteConnection connection in siteConnections.Items)
                {
                    AddSiteConnection(connection);
                }
            }
        }

        public void AddSiteConnection(SPSiteConnection siteConnection)
        {
            TreeNode node = _treeSites.Nodes.Add(siteConnection.SiteUrl, siteConnection.DisplayName);
            node.Tag = siteConnection;
        }

        private void treeSites_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SPSiteConnection connection = e.Node?.Tag as SPSiteConnection;
            if (connection != null)
            {
                _selectedSite = SPUtils.GetGALVOMEXSite(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, connection);
                SiteSelected?.Invoke(this, _selectedSite);
            }
        }
    }

    /// <summary>The site connections to pick a list view from, for one list type.</summary>
    public class SPListViewBrowser : System.Windows.Forms.UserControl
    {
        public delegate void SelectionChangedEventHandler(object Sender);
        public event SelectionChangedEventHandler SelectionChanged;

        private readonly ListBox _lstSites = new ListBox();
        private Data.SPSiteListView _selectedSiteListView;

        public SPListViewBrowser()
        {
            _lstSites.Dock = DockStyle.Fill;
            _lstSites.DisplayMember = "DisplayName";
            _lstSites.SelectedIndexChanged += (s, e) => SelectionChanged?.Invoke(this);
            Controls.Add(_lstSites);
        }

        public List.ListTypes ListType { get; set; }

        public Data.SPSiteListView SelectedSiteListView
        {
            get { return _selectedSiteListView; }
            set { _selectedSiteListView = value; }
        }

        public void Initialize(SPSiteConnections siteConnections)
        {
            _lstSites.Items.Clear();
            if (siteConnections != null)
            {
                foreach (SPSiteConnection connection in siteConnections.Items)
                {
                    _lstSites.Items.Add(connection);
                }
            }
        }

        public new bool Dispose()
        {
            base.Dispose();
            return true;
        }
    }

    public class frmOptionPane : System.Windows.Forms.UserControl
    {
    }
}
