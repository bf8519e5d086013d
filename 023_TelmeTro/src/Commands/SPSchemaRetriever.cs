/*
 * Reads and merges the column schemas of one or more SharePoint lists through an Amalgam, so
 * callers can query the merged columns and their choice values. The source is set either as loaded
 * lists through SPLists or as site and list-ID pairs through SPListViews. Each setter clears the
 * other source and builds a fresh Amalgam and ID list. With loaded lists, execution reads the
 * schemas directly. With views, it first tests the site connections, then gets the lists, adds the
 * ones matching the IDs and reads their schemas; the command ends when ReadSchemasCompleted fires.
 */
using System;
using System.Collections.Generic;
using TelmeTro.Data;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;

namespace TelmeTro.Commands
{
    public class SPSchemaRetriever : SPCommand
    {
        private Amalgam _amalgam = null;
        private SortedList<string, List> _spLists = null;
        private List<SPSiteListView> m_spListViews = null;
        /// <summary>
        /// IDs of the lists in the current source, rebuilt by initAmalgam; ContainsList and
        /// AreListsDifferent compare against it.
        /// </summary>
        private List<string> _spListIDs = new List<string>();

        public SPSchemaRetriever()  
        {
            _logCmdNamd = "SCHEMARET";
            _commandName = TelmeTro.Operation_RetrievingSPSchema;
            _operation = CommandErrors.SPOperation.ReadSchema;
        }

        public SortedList<string,List> SPLists
        {
            get { return _spLists; }
            set 
            { 
                _spLists = value;
                m_spListViews = null;
                initAmalgam();
            }
        }

        public List<SPSiteListView> SPListViews
        {
            get { return m_spListViews; }
            set 
            { 
                m_spListViews = value;
                _spLists = null;
                initAmalgam();
            }
        }

        /// <summary>
        /// Returns null when no source has been set or when reading the merged schema throws; the
        /// exception is only logged.
        /// </summary>
        public Dictionary<string, BaseColumn> MergedSchema
        {
            get
            {
                Dictionary<string, BaseColumn> schema=null;
                try
                {
                    if (_amalgam!=null)
                    {
                        schema = _amalgam.MergedSchema;
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogException(ex,"Error getting schemas");
                }
                return schema;
            }
        }

        /// <summary>
        /// Follows the same rule as MergedSchema: null when no source is set or when the lookup
        /// throws.
        /// </summary>
        public List<string> GetChoices(string spProperty)
        {
            List<string> ret = null;
            try
            {
                if (_amalgam != null)
                {
                    ret = _amalgam.GetChoiceValues(spProperty);
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error getting choices");
            }
            return ret;
        }

        public bool ContainsList(string listID)
        {
            return _spListIDs.Contains(listID);
        }

        /// <summary>
        /// A null argument counts as not different. Otherwise the counts must match and every ID
        /// must be known. Example: with stored IDs [A, B], the input {A, C} has an equal count, but
        /// C is unknown, so the result is true.
        /// </summary>
        public bool AreListsDifferent(SortedList<string, List> spLists)
        {
            bool ret = false;
            if (spLists != null)
            {
                if (spLists.Count != _spListIDs.Count)
                {
                    ret = true;
                }
                else
                {
                    foreach (List spList in spLists.Values)
                    {
                        if (!_spListIDs.Contains(spList.ID))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        protected override bool startExecution()
        {
            try
            {
                base.startExecution();
                if (_spLists != null)
                {
                    readSchemas();
                }
                else if (_spListIDs != null && _spListIDs.Count > 0)
                {
                    BaseConnector.DraraVanSharePointCallback testConnectionCompletedHandler = null;
                    // Each handler removes itself and goes on only while its sender is still the
                    // current _amalgam. A setter called meanwhile replaces _amalgam, and callbacks
                    // from the old one are then ignored.
                    testConnectionCompletedHandler = (sender) =>
                    {
                        Amalgam amalgam = sender as Amalgam;
                        if (amalgam != null)
                        {
                            amalgam.TestConnectionsCompleted -= testConnectionCompletedHandler;
                            if (amalgam == _amalgam)
                            {
                                BaseConnector.DraraVanSharePointCallback getListsCompletedHandler = null;
                                getListsCompletedHandler = (listsSender) =>
                                {
                                    Amalgam listsAmalgam = listsSender as Amalgam;
                                    if (listsAmalgam != null)
                                    {
                                        listsAmalgam.GetListsCompleted -= getListsCompletedHandler;
                                        if (listsAmalgam == _amalgam)
                                        {
                                            populateLists();
                                            readSchemas();
                                        }
                                    }
                                };
                                _amalgam.GetListsCompleted += getListsCompletedHandler;
                                _amalgam.GetLists(true);
                            }
                        }
                    };
                    _amalgam.TestConnectionsCompleted += testConnectionCompletedHandler;
                    // Sites are connected under the app's main window.
                    _amalgam.TestConnections(Utils.ParentWindow);
                }
                else
                {
                    // If no source has something to read, the command ends as failed.
                    endExecution(CommandResult.Failed);
                }
                // True means the work has started; the result comes later through endExecution.
                return true;
            }
            catch (Exception ex)
            {
                handleError(CommandErrors.SPOperation.ReadSchema, CommandErrors.ErrorCode.Unknown, ex.Message, _spContext);
                return false;
            }
        }

        /// <summary>
        /// Detaches only the schema handler, because the connection and list handlers remove
        /// themselves when they run.
        /// </summary>
        protected override void disconnectGalvomex()
        {
            if (_amalgam != null)
            {
                _amalgam.ReadSchemasCompleted -= _amalgam_ReadSchemasCompleted;
            }
            _amalgam = null;
        }

        /// <summary>
        /// When ReadManualSchemas returns false, the handler is detached, the command is marked
        /// cancelled and it ends as failed.
        /// </summary>
        private void readSchemas()
        {
            _amalgam.ReadSchemasCompleted += _amalgam_ReadSchemasCompleted;
            if (!_amalgam.ReadManualSchemas())
            {
                _cancelled = true;
                _amalgam.ReadSchemasCompleted -= _amalgam_ReadSchemasCompleted;
                endExecution(CommandResult.Failed);
            }
        }

        void _amalgam_ReadSchemasCompleted(object sender)
        {
            if (sender is Amalgam)
            {
                (sender as Amalgam).ReadSchemasCompleted -= _amalgam_ReadSchemasCompleted;
                endExecution(CommandResult.Successful);
            }
        }

        /// <summary>
        /// Only the view branch sets ListIDs on the Amalgam, which populateLists later walks. A
        /// view whose site cannot be obtained adds neither site nor ID, so _spListIDs can be
        /// shorter than SPListViews. When a view has no connection settings, Windows credentials
        /// are tried first.
        /// </summary>
        private void initAmalgam()
        {
            _amalgam = new Amalgam();
            _spListIDs = new List<string>();
            if (_spLists != null)
            {
                foreach (List s in _spLists.Values)
                {
                    _spListIDs.Add(s.ID);
                    _amalgam.Add(s);
                }
            }
            else if (m_spListViews != null)
            {
                foreach (SPSiteListView slv in m_spListViews)
                {
                    Site s = SPUtils.GetGALVOMEXSite(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, slv.SiteUrl, slv.SiteConnection?.TryWindowsCredentialsFirst ?? true);
                    if (s != null)
                    {
                        _amalgam.Add(s);
                        _spListIDs.Add(slv.ListID);
                    }
                }
                _amalgam.ListIDs = _spListIDs;
            }
        }

        /// <summary>
        /// For each wanted ID, the first site in Sites that holds a list with that ID supplies it.
        /// The break adds a list once even when several sites match, and an ID with no match is
        /// skipped.
        /// </summary>
        private void populateLists()
        {
            foreach (string listId in _amalgam.ListIDs)
            {
                foreach (Site s in _amalgam.Sites)
                {
                    var l = s.Lists.Find((lst) => lst.ID == listId);
                    if (l != null)
                    {
                        _amalgam.Add(l);
                        break;
                    }
                }
            }
        }
    }
}
