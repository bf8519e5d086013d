/*
 * Sync-definition stage for choosing several site connections. The list shows every application
 * connection and pre-checks those already in the definition. uiToModel replaces the definition's
 * connections with the checked items, copies the checkbox options, and then notifies the stage
 * model.
 */
using System;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
  public partial class StageUISelectMultipleSites : BaseSyncDefStageUI
  {
    /// <summary>
    /// Backs ShowContentSearchOptions; the search-options panel starts hidden in the designer.
    /// </summary>
    private bool _showContentSearchOptions = false;

    public StageUISelectMultipleSites(BaseSyncDefStage stageModel)
      : base(stageModel)
    {
      InitializeComponent();
      loadResources();
    }

    private void loadResources()
    {
      lblPromptChooseConnection.Text = TelmeTro.Wiz_SelectMultipleSites_Prompt;
      btnGotoSiteManager.Text = TelmeTro.Wiz_SelectSites_NewSite;
      chkIncludeSubsites.Text = TelmeTro.Wiz_SelectMultipleSites_IncludeSubsites;
      chkSearchEntireServer.Text = TelmeTro.Wiz_ApplySearchToServers;
      lblSearchServerNote.Text = TelmeTro.Wiz_ContentSearchServerNote;

    }

    /// <summary>
    /// Clears the list before refilling it, so repeated calls leave no duplicates. If the
    /// definition has no connection set, every item starts unchecked.
    /// </summary>
    private void updateSiteConnectionList()
    {
      lstSiteConnections.Items.Clear();
      foreach (SiteConnections.SPSiteConnection sc in SiteConnections.AppSiteConnections.Connections.Items)
      {
        SiteConnections.SPSiteConnections connections = _stageModel.SyncDefinition.SiteConnections;
        bool connectionFound = false;
        if (connections != null)
        {
          connectionFound = _stageModel.SyncDefinition.SiteConnections.ContainsSiteConnectionKey(sc.Key);
        }
        lstSiteConnections.Items.Add(sc, connectionFound);
      }
    }
    /// <summary>
    /// The setter shows or hides the search-options panel at once.
    /// </summary>
    public bool ShowContentSearchOptions
    {
      get
      {
        return _showContentSearchOptions;
      }

      set
      {
        _showContentSearchOptions = value;
        pnlContentSearchOptions.Visible = _showContentSearchOptions;
      }
    }

    /// <summary>
    /// After the add-connection UI closes, the list is rebuilt from the sync definition. Checks
    /// come from the model, not from the boxes ticked before the click.
    /// </summary>
    private void btnGotoSiteManager_Click(object sender, EventArgs e)
    {
      global::TelmeTro.SiteConnections.AppSiteConnections.UIAddConnection("", "");
      updateSiteConnectionList();
    }

    protected override void modelToUI()
    {
      updateSiteConnectionList();
      chkIncludeSubsites.Checked = _stageModel.SyncDefinition.IncludeSubSites;
      // The checkbox is the inverse of SearchSiteOnly: checked means the search is not limited to
      // the site.
      chkSearchEntireServer.Checked = !_stageModel.SyncDefinition.SearchSiteOnly;
      chkSearchAllSites.Checked = _stageModel.SyncDefinition.SearchAllDefinedSites;
    }

    protected override bool uiToModel()
    {
      // A new set is built each time, so unchecked connections are dropped rather than merged with
      // earlier ones.
      SiteConnections.SPSiteConnections connections = new SiteConnections.SPSiteConnections();
      int count = lstSiteConnections.CheckedIndices.Count;
      count = lstSiteConnections.CheckedItems.Count;
      foreach (SiteConnections.SPSiteConnection sc in lstSiteConnections.CheckedItems)
      {
        connections.AddSiteConnection(sc);
      }
      _stageModel.SyncDefinition.SiteConnections = connections;
      _stageModel.SyncDefinition.IncludeSubSites = chkIncludeSubsites.Checked;
      _stageModel.SyncDefinition.SearchSiteOnly = !chkSearchEntireServer.Checked;
      _stageModel.SyncDefinition.SearchAllDefinedSites = chkSearchAllSites.Checked;
      // Called only after every definition field has been written.
      _stageModel.HandleModelUpdate();
      return true;
    }

    private void lstSiteConnections_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      handleDataEntry();
    }

    private void lstSiteConnections_Validated(object sender, EventArgs e)
    {
    }

    private void lstSiteConnections_SelectedIndexChanged(object sender, EventArgs e)
    {
      Utils.DebugWriteLine("lstSiteConnections_SelectedIndexChanged");
    }

    private void lstSiteConnections_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Only Space and Return report data entry; navigation keys do not.
    /// </summary>
    private void lstSiteConnections_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
      {
        handleDataEntry();
      }
    }

    /// <summary>
    /// With CheckOnClick on, a click toggles the item, and data entry is reported on mouse-up.
    /// </summary>
    private void lstSiteConnections_MouseUp(object sender, MouseEventArgs e)
    {
      handleDataEntry();
    }

    private void lblPromptChooseConnection_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Needs Ctrl, Alt and Shift held together. Once shown, the All Sites box stays visible.
    /// </summary>
    private void lblPromptChooseConnection_DoubleClick(object sender, EventArgs e)
    {
      if ((Control.ModifierKeys & (Keys.Control)) == (Keys.Control) &&
          (Control.ModifierKeys & (Keys.Alt)) == (Keys.Alt) &&
          (Control.ModifierKeys & (Keys.Shift)) == (Keys.Shift))
      {
        chkSearchAllSites.Visible = true;
      }
    }

    private void chkSearchAllSites_CheckedChanged(object sender, EventArgs e)
    {

    }

    private void chkSearchEntireServer_CheckedChanged(object sender, EventArgs e)
    {

    }

    private void StageUISelectMultipleSites_Load(object sender, EventArgs e)
    {

    }

  }
}
