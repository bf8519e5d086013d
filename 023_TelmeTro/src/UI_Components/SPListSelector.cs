/*
 * Shows the SharePoint lists of a set of site connections in a checkable three-column list view
 * (site, list, view) and lets the user pick a view per list through a combo box laid over the
 * third column. GetLists or RePopulateLists starts one SPListsRetriever per site URL, and each
 * retriever's ExecutionFinished callback counts down _unfinishedListRetrievers. When the count
 * reaches zero after every retriever has been started, populateLists asks each qualifying list to
 * read its views, and each list's ReadViewsCompleted callback adds one row on the UI thread,
 * taking its view and checked state from _selections or the sync definition.
 * _ignoreSelectionChange is raised around programmatic changes so that only user edits raise
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraraVan.Utilities;
using DraraVan.Connectors;
using TelmeTro.SiteConnections;
using TelmeTro.Data;
using TelmeTro.Commands;
using TelmeTro.ErrorsAndReporting;


namespace TelmeTro.UI_Components
{
    public partial class SPListSelector : UserControl
    {
        #region events
        /// <summary>
        /// Raised through handleSelectionChange when a row's check state or a row's view changes,
        /// unless _ignoreSelectionChange is set at that moment.
        /// </summary>
        public delegate void SelectionChangedEventHandler(Object Sender);
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Raised from the finally block of populateLists, so it fires after every rebuild,
        /// including one that produced no rows.
        /// </summary>
        public delegate void ListRetrievalFinishedEventHandler(Object Sender);
        public event ListRetrievalFinishedEventHandler ListRetrievalFinished;

        #endregion

        #region Private member variables

        /// <summary>
        /// Stays null until assigned, and while it is null createListRetrievers starts nothing.
        /// </summary>
        private SPSiteConnections _siteConnections = null;
        private List<SPSiteListView> _siteListViews = new List<SPSiteListView>();
        private List<DraraVan.Connectors.List.ListTypes> _listTypes = new List<DraraVan.Connectors.List.ListTypes>();
        /// <summary>
        /// Keyed by site URL; the sorted key order lets createListRetrievers walk the keys by index
        /// while removing entries.
        /// </summary>
        private SortedList<string, SPListsRetriever> _listsRetrievers = new SortedList<string, SPListsRetriever>();
        /// <summary>
        /// Marks the shown lists as stale or interrupted so that RePopulateLists fetches again;
        /// only createListRetrievers clears it, at the start of a new run.
        /// </summary>
        private bool _listRetrievalIncomplete = false;
        /// <summary>
        /// The two fields below gate population: rows are built only once every retriever of the
        /// run has been started and the count of pending retrievers has dropped back to zero.
        /// </summary>
        private bool _allRetrieversExecuted = false;
        private int _unfinishedListRetrievers = 0;
        /// <summary>
        /// While true, handleSelectionChange swallows check and view changes made by code.
        /// </summary>
        private bool _ignoreSelectionChange = false;
        private bool _includeSubSites = false;
        /// <summary>
        /// Keyed by list ID; a list found here is checked when its row is added and shown with the
        /// stored view instead of the list's default view.
        /// </summary>
        private Dictionary<string, SPSiteListView> _selections = new Dictionary<string, SPSiteListView>();
        /// <summary>
        /// The view cell of the row whose view is being edited through cbViewNames; the combo
        /// handlers write the chosen text back into it.
        /// </summary>
        private ListViewItem.ListViewSubItem _lvSubItem = null;
        private SyncDefinition _mapPartDefinition;

        #endregion

        #region constructors

        public SPListSelector()
        {
            InitializeComponent();

            // Replaces the designer's placeholder column captions with resource strings.
            loadResources();
        }

        #endregion

        #region private methods

        private void loadResources()
        {
            spSiteNameHeader.Text = TelmeTro.SPListSelector_SiteHeader;
            spListNameHeader.Text = TelmeTro.SPListSelector_ListHeader;
            spViewNameHeader.Text = TelmeTro.SPListSelector_ViewHeader;
        }

        /// <summary>
        /// Stores the definition for the later lookups done while rows are added, and seeds
        /// _selections from its site list views; a duplicate ListID in the definition makes
        /// Dictionary.Add throw, and a null definition leaves _selections unchanged.
        /// </summary>
        public void initializeFromSyncDef(SyncDefinition mapPartDefinition)
        {
            _mapPartDefinition = mapPartDefinition;

            if (mapPartDefinition != null)
            {
                _selections.Clear();
                foreach (SPSiteListView siteListView in mapPartDefinition.SiteListViews)
                {
                    _selections.Add(siteListView.ListID, new SPSiteListView(siteListView.ListID, siteListView.ListDisplayName, siteListView.ViewID, siteListView.ViewDisplayName));
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortedList<string, List> SelectedLists
        {
            get
            {
                // Rebuilds _siteListViews from the checked rows first, then fetches each list from
                // the retriever of its site; a checked list whose site URL has no retriever makes
                // the indexer throw KeyNotFoundException, and two entries with the same list ID
                // make SortedList.Add throw.
                updateSiteListViews();

                SortedList<string, List> result = new SortedList<string, List>();

                foreach (SPSiteListView siteListView in _siteListViews)
                {
                    string url = siteListView.SiteConnection.SiteUrl;
                    List list = SPUtils.GetListByID(_listsRetrievers[url].Site, siteListView.ListID);
                    result.Add(list.ID, list);
                }
                return result;
            }
            
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<SPSiteListView> SelectedSiteListViews
        {
            get
            {
                // The getter returns the field itself after clearing and refilling it, so a caller
                // holding an earlier result sees it rebuilt on every read.
                updateSiteListViews();
                return _siteListViews;
            }
            set
            {
                // Suppresses SelectionChanged while the assigned list is applied; selectLists may
                // remove entries from the caller's own list.
                _ignoreSelectionChange = true;
                try
                {
                    _siteListViews = value;
                    selectLists(_siteListViews);
                }
                finally
                {
                    _ignoreSelectionChange = false;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SPSiteConnections SiteConnections
        {
            get { return _siteConnections; }
            set
            {
                // Once retrieval is marked incomplete it stays so; otherwise it becomes incomplete
                // when there was no previous set or the site URLs differ. The setter itself
                // fetches nothing; RePopulateLists acts on the flag.
                if (!_listRetrievalIncomplete)
                    _listRetrievalIncomplete = _siteConnections == null || !_siteConnections.UrlsMatch(value);

                _siteConnections = value;
            }
        }

        public bool IncludeSubSites
        {
            get { return _includeSubSites; }
            set { _includeSubSites = value; }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<List.ListTypes> ListTypes
        {
            get { return _listTypes; }
            set { _listTypes = value; }
        }

        /// <summary>
        /// Assigns the fields directly, bypassing the SiteConnections setter's URL comparison, then
        /// runs the parameterless GetLists; exceptions are reported and turned into false.
        /// </summary>
        public bool GetLists(SPSiteConnections siteConnections, List<List.ListTypes> listTypes, List<SPSiteListView> selectedSiteListViews)
        {
            bool success = true;
            try
            {
                _siteConnections = siteConnections;
                _listTypes = listTypes;
                _siteListViews = selectedSiteListViews;
                success = GetLists();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, Utils.StringFormat(TelmeTro.ErrMsg_Initialization, "SharePoint List Selector.", ex.Message));
                success = false;
            }
            return success;
        }

        public bool GetLists()
        {
            bool success = true;
            try
            {
                // The wait cursor is cleared only once rows are populated or an error occurs, so
                // it stays on while any retriever is still running.
                Application.UseWaitCursor = true;

                // Cancels the running retrievers but keeps them, so createListRetrievers can
                // inspect each one's Cancelled and Success state and replace only those that need
                // it.
                cancelListRetrievers(false);

                return createListRetrievers();
            }
            catch (Exception ex)
            {
                _listRetrievalIncomplete = true;
                ErrorHandling.HandleException(ex, Utils.StringFormat(TelmeTro.ErrMsg_Initialization, "SharePoint List Selector.", ex.Message));
                Application.UseWaitCursor = false;
                success = false;
            }
            return success;
        }

        public void RePopulateLists()
        {
            // Refetches when the last run was interrupted or nothing was ever fetched; otherwise
            // it rebuilds the rows from the lists already held by the existing retrievers.
            if (_listRetrievalIncomplete || _listsRetrievers == null || _listsRetrievers.Count == 0)
            {
                GetLists();
            }
            else
                populateLists();
        }


        /// <summary>
        /// Stores the given list and prunes it in place through selectLists, so the caller's list
        /// object changes too.
        /// </summary>
        public void SelectLists(List<SPSiteListView> siteListViews)
        {
            _siteListViews = siteListViews;
            selectLists(_siteListViews);
        }

        public void SelectLists()
        {
            selectLists(_siteListViews);
        }


        #endregion

        #region system methods
        
        protected override void Dispose(bool disposing)
        {
            try
            {
                cancelListRetrievers();
                // cancelListRetrievers checks for null, so a later call on the disposed control
                // skips the retrievers.
                _listsRetrievers = null;

                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disposing SPListSelector.");
            }
        }

        #endregion

        #region retrieving Lists

        private bool disposeListsRetrievers()
        {
            bool success = true;
            try
            {
                // Disposes every retriever before clearing the map; the ExecutionFinished
                // subscriptions are left as they are.
                foreach (SPListsRetriever listsRetriever in _listsRetrievers.Values)
                {
                    listsRetriever.Dispose();
                }

                _listsRetrievers.Clear();
            }
            catch (Exception ex)
            {
                success = false;
                Logging.LogException(ex, "Error disposing of the List retriever in the SPListSelector.");
            }
            return success;
        }

        private bool createListRetrievers()
        {
            bool success = true;
            try
            {
                // Resets the run state; the pending count is incremented below only for retrievers
                // newly started in this run.
                _allRetrieversExecuted = false;
                _unfinishedListRetrievers = 0;
                _listRetrievalIncomplete = false;
                
                if (_siteConnections != null)
                {
                    foreach (SPSiteConnection siteConnection in _siteConnections.Items)
                    {
                        // A retriever kept from an earlier run is reused only if it finished
                        // successfully and was not cancelled; otherwise it is unsubscribed,
                        // disposed and replaced by a fresh one below.
                        if (_listsRetrievers.ContainsKey(siteConnection.SiteUrl))
                        {
                            if (_listsRetrievers[siteConnection.SiteUrl].Cancelled || !_listsRetrievers[siteConnection.SiteUrl].Success)
                            {
                                _listsRetrievers[siteConnection.SiteUrl].ExecutionFinished -= new ExecutionFinishedEventHandler(_listRetriever_ExecutionFinished);
                                _listsRetrievers[siteConnection.SiteUrl].Dispose();
                                _listsRetrievers.Remove(siteConnection.SiteUrl);
                            }
                        }

                        if (!_listsRetrievers.ContainsKey(siteConnection.SiteUrl))
                        {
                            SPListsRetriever listRetriever = new SPListsRetriever(SPUtils.GetGALVOMEXSite(GALVOMEXLogReporter.SubReporter, siteConnection));
                            listRetriever.IsSilent = true;
                            listRetriever.ExecutionFinished += new ExecutionFinishedEventHandler(_listRetriever_ExecutionFinished);
                            _listsRetrievers.Add(siteConnection.SiteUrl, listRetriever);
                            // The count is raised before Execute, so a completion callback that
                            // arrives during the loop still decrements a count that includes its
                            // own retriever.
                            _unfinishedListRetrievers++;
                            listRetriever.Execute(false);
                        }
                    }

                    // Walks the keys from the end so that removing an entry does not shift the
                    // indexes still to be visited; retrievers for URLs no longer in the connection
                    // set are disposed.
                    for (int i = _listsRetrievers.Count; i > 0; i--)
                    {
                        string key = _listsRetrievers.Keys[i - 1];
                        if (!_siteConnections.ContainsSiteConnectionUrl(key))
                        {
                            _listsRetrievers[key].Dispose();
                            _listsRetrievers.Remove(key);
                        }
                    }
                    // Until this is set, a completion callback that drives the count to zero
                    // cannot trigger population while retrievers are still being started.
                    _allRetrieversExecuted = true;
                }
            }
            catch (Exception ex)
            {
                success = false;
                cancelListRetrievers();
                Application.UseWaitCursor = false;

                ErrorHandling.HandleException(ex, Utils.StringFormat(TelmeTro.ErrMsg_ReadingSPLists, ex.Message));
            }
            finally
            {
                // Covers the case where every site already had a reusable retriever and no
                // callback will come, so the rows are built right here.
                if (_allRetrieversExecuted && _unfinishedListRetrievers == 0)
                {
                    populateLists();
                    Application.UseWaitCursor = false;
                }
            }
            return success;
        }

        private void cancelListRetrievers(bool dispose = true)
        {
            try
            {
                // Any cancel, even one without disposal, marks the run incomplete so the next
                // RePopulateLists fetches again.
                _listRetrievalIncomplete = true;

                if (_listsRetrievers != null)
                {
                    foreach (SPListsRetriever listRetriever in _listsRetrievers.Values)
                    {
                        listRetriever.Cancel(true);
                    }

                    // With dispose set, the map is emptied as well, so SelectedLists and
                    // populateLists then find no retrievers.
                    if (dispose)
                        disposeListsRetrievers();
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error cancelling list retrievers.");
            }
        }

        private void _listRetriever_ExecutionFinished(object Sender)
        {
            SPListsRetriever listRetriever = Sender as SPListsRetriever;
            // Each retriever reports once per run; unsubscribing here means a reused retriever is
            // not counted twice.
            listRetriever.ExecutionFinished -= new ExecutionFinishedEventHandler(_listRetriever_ExecutionFinished);

            try
            {
                // Decrements for every finished retriever, including cancelled and failed ones, so
                // the zero check in the finally block is still reached.
                _unfinishedListRetrievers--;

                // A cancelled retriever cancels and disposes all the others, leaving the map empty
                // and the run marked incomplete.
                if (listRetriever.Cancelled)
                {
                    Logging.Log("Retrieving lists cancelled.  Cancelling all list retrievers.");
                    cancelListRetrievers();
                }
                else if (!listRetriever.Success)
                {
                    string siteUrl = (listRetriever.Site == null ? "" : SPUtils.GetSiteUriString(listRetriever.Site));
                    UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_RetrievingSiteLists, siteUrl));
                }

            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Error populating SharePoint lists.", false);
                Application.UseWaitCursor = false;
            }
            finally
            {
                // The last retriever to finish triggers population; with three sites, the third
                // callback takes the count from 1 to 0 and builds the rows.
                if (_allRetrieversExecuted && _unfinishedListRetrievers == 0)
                {
                    populateLists();
                    Application.UseWaitCursor = false;
                }
            }
        }

        private void addToLists(SPListsRetriever listRetriever)
        {
            foreach (List lst in listRetriever.Site.Lists)
            {
                // Hidden lists and lists outside the type filter never get a row.
                if (!lst.Hidden && isCorrectListType(lst))
                {
                    addSPListToListControl(lst);
                }
            }
        }

        private bool isCorrectListType(List lst)
        {
            List.ListTypes listType;
            bool result = false;

            // A null or empty filter accepts every list type.
            if (_listTypes == null || _listTypes.Count < 1)
                result = true;
            else
            {
                listType = SPUtils.GetListType(lst);

                foreach (List.ListTypes aListType in _listTypes)
                {
                    if (listType == aListType)
                    {
                        // A Posts list whose root path contains "Style Library" is rejected even
                        // when Posts is in the filter.
                        if (listType == List.ListTypes.Posts && lst.RootPath.Contains("Style Library"))
                                    continue;
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        private void populateLists()
        {
            // Suppression covers clearing the rows and applying the stored selection.
            _ignoreSelectionChange = true;
            try
            {
                prepareListList();

                foreach (SPListsRetriever listRetriever in _listsRetrievers.Values)
                {
                    addToLists(listRetriever);
                }

                // With no rows the stored selection is left unpruned; the finally block still
                // raises ListRetrievalFinished.
                if (lstListItems.Items.Count == 0)
                    return;

                // Drops from _siteListViews any entry for which Utils.CheckListViewItem returns
                // false against the current rows.
                selectLists(_siteListViews);
            }
            finally
            {
                _ignoreSelectionChange = false;
                fireRetrievalFinished();
            }
        }

       private void fireRetrievalFinished()
        {
            if (ListRetrievalFinished != null)
                ListRetrievalFinished(this);
        }

        private void prepareListList()
        {
            lstListItems.Items.Clear();
        }

        private void addSPListToListControl(List aList)
        {
            // No row is added here; the row is created in aList_ReadViewsCompleted once the list
            // reports that its views are read.
            aList.ReadViewsCompleted += new BaseConnector.DraraVanSharePointCallback(aList_ReadViewsCompleted);
            aList.ReadViews(false);
        }

        private bool mapPartDefinitionHasList(string listID)
        {
            if (_mapPartDefinition == null)
            {
                return false;
            }

            foreach (SPSiteListView siteListView in _mapPartDefinition.SiteListViews)
            {
                if (siteListView.ListID == listID)
                {
                    return true;
                }
            }
            return false;
        }

        private SPSiteListView getMapPartDefinitionList(string listID)
        {
            if (_mapPartDefinition == null)
            {
                return null;
            }

            foreach (SPSiteListView siteListView in _mapPartDefinition.SiteListViews)
            {
                if (siteListView.ListID == listID)
                {
                    return siteListView;
                }
            }
            return null;
        }

        private void aList_ReadViewsCompleted(object sender)
        {
            List aList = sender as List;
            aList.ReadViewsCompleted -= new BaseConnector.DraraVanSharePointCallback(aList_ReadViewsCompleted);

            Action action = (() =>
            {
                // The list is matched back to its site connection by the container URI; when no
                // connection matches, the list gets no row.
                SPSiteConnection siteConnection = _siteConnections.GetSiteConnectionByUrl(aList.Container.Uri.OriginalString);
                if (siteConnection != null)
                {
                    // Adding the row and its subitem is kept out of SelectionChanged.
                    _ignoreSelectionChange = true;

                    ListViewItem item = lstListItems.Items.Add(aList.ID, siteConnection.DisplayName, 0);
                    item.SubItems.Add(aList.DisplayName);

                    _ignoreSelectionChange = false;

                    SPSiteListView siteListView = null;
                    bool fromMapPart = false;
                    // A list without a default view gets an empty view cell; otherwise the view
                    // comes from _selections first, then from the sync definition, and only then
                    // from the list's default view.
                    if (aList.DefaultView == null)
                    {
                        item.SubItems.Add("");
                        siteListView = new SPSiteListView(siteConnection, aList.ID, "", aList.Views);
                        siteListView.ListDisplayName = aList.DisplayName;
                        siteListView.ViewDisplayName = "";
                    }
                    else
                    {
                        string viewID = aList.DefaultView.ID;
                        string viewDisplayName = aList.DefaultView.DisplayName;

                        if (_selections.ContainsKey(aList.ID))
                        {
                            SPSiteListView userSelectedSiteListView = _selections[aList.ID];
                            viewID = userSelectedSiteListView.ViewID;
                            viewDisplayName = userSelectedSiteListView.ViewDisplayName;
                        }
                        else if (mapPartDefinitionHasList(aList.ID))
                        {
                            // Remembered so that a list chosen by the sync definition, and not yet
                            // in _selections, is added to _selections below and therefore shows up
                            // checked.
                            fromMapPart = true;
                            SPSiteListView mapPartSiteListView = getMapPartDefinitionList(aList.ID);
                            viewID = mapPartSiteListView.ViewID;
                            viewDisplayName = mapPartSiteListView.ViewDisplayName;
                        }

                        item.SubItems.Add(viewDisplayName);

                        siteListView = new SPSiteListView(siteConnection, aList.ID, viewID, aList.Views);
                        siteListView.ListDisplayName = aList.DisplayName;
                        siteListView.ViewDisplayName = viewDisplayName;
                    }
                    
                    item.Tag = siteListView;

                    if (fromMapPart)
                    {
                        _selections[aList.ID] = siteListView;
                    }

                    if (_selections.ContainsKey(aList.ID))
                    {
                        // Checking the row raises ItemChecked; the flag keeps that from reaching
                        // SelectionChanged.
                        _ignoreSelectionChange = true;
                        item.Checked = true;
                        _ignoreSelectionChange = false;
                    }

                    try
                    {
                        // Feeds lstListItems_MouseUp a click near the right edge of the top row;
                        // at the designer width of 421, x is about 411, past the first two columns
                        // (264 after a resize), so the handler opens cbViewNames over the top
                        // row's view cell. A failure, such as a missing top item, is only logged.
                        Point point = lstListItems.TopItem.Position;
                        int x = point.X + (lstListItems.Width - 10);
                        int y = point.Y + 5;

                        MouseEventArgs me = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);

                        _ignoreSelectionChange = true;
                        lstListItems_MouseUp(this, me);
                    }
                    catch(Exception ex)
                    {
                        Logging.LogException(ex);
                    }
                    finally
                    {
                        _ignoreSelectionChange = false;
                    }
                }
            });

            // Retriever callbacks may arrive off the UI thread, so the row work is marshalled with
            // Invoke when needed.
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        private void selectLists(List<SPSiteListView> siteListViews)
        {
            int index = 0;
            // The loop runs for the original count while index advances only past kept entries.
            // For [A, B, C] with B rejected: A is kept (index 1), B is removed, and C, now at
            // index 1, is kept.
            for(int count = siteListViews.Count, i = 0; i < count; i++)
            {
                if(Utils.CheckListViewItem(lstListItems, siteListViews[index].ListID))
                    index++;
                else
                    siteListViews.Remove(siteListViews[index]);
            }
        }

        private void updateSiteListViews()
        {
            // Rebuilds from the checked rows in display order, reusing each row's Tag object;
            // checked rows whose list is in _selections are also marked as selected.
            _siteListViews.Clear();
            foreach (ListViewItem item in lstListItems.CheckedItems)
            {
                SPSiteListView siteListView = item.Tag as SPSiteListView;

                _siteListViews.Add(siteListView);

                foreach (KeyValuePair<string, SPSiteListView> kvp in _selections)
                {
                    if (kvp.Key == siteListView.ListID)
                    {
                        item.Selected = true;
                    }
                }
            }

        }

        #endregion

        private void handleSelectionChange()
        {
            try
            {
                // Changes made by code while the flag is set are dropped, not queued.
                if (_ignoreSelectionChange)
                    return;
                if (SelectionChanged != null)
                    SelectionChanged(this);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }
        #region event handlers

        private void lstListItems_Resize(object sender, EventArgs e)
        {
            // Splits the width minus 25 into three equal columns; at a width of 421 each column is
            // (421 - 25) / 3 = 132. An open combo box is moved and resized to match the third
            // column.
            int colWidth = (lstListItems.Width - 25) / 3;
            lstListItems.Columns[0].Width = colWidth;
            lstListItems.Columns[1].Width = colWidth;
            lstListItems.Columns[2].Width = colWidth;
            if (cbViewNames.Visible)
            {
                cbViewNames.Left = colWidth * 2;
                cbViewNames.Width = colWidth;
            }
        }

        private void lstListItems_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void lstListItems_Click(object sender, EventArgs e)
        {
        }

        private void lstListItems_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            handleSelectionChange();
        }

        private void lstListItems_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lstListItems_MouseUp(object sender, MouseEventArgs e)
        {
            // Uses a fixed x of 20 so a click anywhere along a row resolves to that row, whatever
            // column it lands in.
            ListViewItem item = lstListItems.GetItemAt(20, e.Y);
            if (item != null)
            {
                // Clicks in the site or list column are ignored; only the view column opens the
                // combo box.
                int widthToViewColumn = lstListItems.Columns[0].Width + lstListItems.Columns[1].Width;
                if (e.X < widthToViewColumn)
                    return;

                _lvSubItem = item.SubItems[2];
                Rectangle rect = _lvSubItem.Bounds;
                // Subitem bounds are relative to the list view, so they are shifted by its
                // position to place the combo box in this control's coordinates.
                rect.Y += lstListItems.Top;
                rect.X += lstListItems.Left;
                cbViewNames.Bounds = rect;
                cbViewNames.Items.Clear();
                SPSiteListView siteListView = item.Tag as SPSiteListView;

                foreach (SPViewOption viewOption in siteListView.Views)
                {
                    int index = cbViewNames.Items.Add(viewOption.ViewDisplayName);
                    if (viewOption.IsInitialSelection)
                    {
                        cbViewNames.SelectedIndex = index;
                    }
                }

                // The combo shows the cell's current text, which may come from a stored selection
                // rather than from the option flagged as the initial selection.
                cbViewNames.Text = _lvSubItem.Text;
                cbViewNames.Visible = true;
                cbViewNames.BringToFront();
                cbViewNames.Focus();
            }
        }

        private void cbViewNames_Leave(object sender, EventArgs e)
        {
            if (_lvSubItem != null)
            {
                // Writes the chosen view back into the cell and then pushes every row's cell text
                // into its Tag.
                _lvSubItem.Text = cbViewNames.Text;
                updateSPSiteListView();
            }
            cbViewNames.Visible = false;
        }

        private void cbViewNames_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_lvSubItem != null)
            {
                _lvSubItem.Text = cbViewNames.Text;
                updateSPSiteListView();
            }
            cbViewNames.Visible = false;
        }

        private void cbViewNames_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                // Enter only hides the combo, keeping the text already written to the cell; Escape
                // copies the cell's text back into the combo first, which drops a pending choice.
                case '\r':
                    cbViewNames.Visible = false;
                    break;
                case (char)27:// escape
                    if (_lvSubItem != null)
                    {
                        cbViewNames.Text = _lvSubItem.Text;
                        updateSPSiteListView();
                    }
                    cbViewNames.Visible = false;
                    break;
            }
        }

        private void cbViewNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Syncs the Tags before raising SelectionChanged, so listeners read the new view.
            updateSPSiteListView();
            handleSelectionChange();
        }

        /// <summary>
        /// For every row, the view named in the third column is selected on the row's
        /// SPSiteListView; a highlighted row, and with MultiSelect off there is at most one, is
        /// also stored in _selections so the choice survives a rebuild.
        /// </summary>
        private void updateSPSiteListView()
        {
            foreach (ListViewItem item in lstListItems.Items)
            {
                SPSiteListView siteListView = item.Tag as SPSiteListView;
                if (siteListView != null)
                {
                    ListViewItem.ListViewSubItem subItem = item.SubItems[2];
                    siteListView.SelectViewOptionByDisplayName(subItem.Text);
                    if (item.Selected)
                    {
                        _selections[siteListView.ListID] = siteListView;
                    }
                }
            }
        }
        #endregion
    }
}
