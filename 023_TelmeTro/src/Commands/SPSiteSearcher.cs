/*
 * Runs one SharePoint site search as a chain of events. startExecution marks the target topic busy
 * and starts an SPConnector, and the connector's ExecutionFinished handler requests search
 * metadata. The metadata handler builds a query from the refresh context's sync definition and
 * runs it, and the query handler wraps the site and result items in an SPSiteSearchResults for
 * processSearchResults. At each step, a failure, a cancellation or having nothing to search for
 * ends the command through endExecution or handleError. The _search object is created in the
 * constructor and shared by every stage; disconnectGalvomex unhooks its handlers and clears it
 * together with the site.
 */
using TelmeTro.Data;
using TelmeTro.MMHelpers;
using System;
using System.Collections.Generic;
using static TelmeTro.Utils;
using static DraraVan.Connectors.BaseConnector;
using static DraraVan.Connectors.Search;
using static TelmeTro.CommandErrors;

#pragma warning disable IDE0063 // Use simple 'using' statement
namespace TelmeTro.Commands
{
    /// <summary>
    /// SPSiteSearcher will query a sharepoint site for search results that match
    /// the current user defined criteria (SPSyncDef).  
    ///
    /// A SPSiteSearchResult object is created that references the DraraVan.Site and
    /// the DraraVan.QueryResultItems returned by the query. 
    /// </summary>
    public partial class SPSiteSearcher : SPCommand
    {
        /// <summary>
        /// Created once in the constructor; each stage attaches its completion handler just before
        /// starting the matching call, and the field becomes null after disconnectGalvomex.
        /// </summary>
        private DraraVan.Connectors.Search _search;
        private DraraVan.Connectors.Site _spSite;
        /// <summary>
        /// Supplies the target topic that is marked busy at start and the sync definition that
        /// yields the query.
        /// </summary>
        private Data.MMRefreshContext _refreshContext;
        /// <summary>
        /// Created in startExecution; its ExecutionFinished event is what moves the command on to
        /// the search stage.
        /// </summary>
        private SPConnector _spConnector;
        /// <summary>
        /// Its ExecutionFinished result becomes this command's final result; dispose disposes it
        /// only when it has been set.
        /// </summary>
        private TopicSetUpdater _topicSetUpdater;

        /// <summary>
        /// Builds the search object against the site's URI and login type up front, so
        /// disconnectGalvomex can unhook its handlers even if execution never reached the search stage.
        /// </summary>
        public SPSiteSearcher(DraraVan.Connectors.Site spSite, Data.MMRefreshContext mmRefreshContext,
            string reporterKeyPath, ref CommandErrors errors) : base(reporterKeyPath, ref errors)
        {
            _logCmdNamd = "SITESRCH";
            _refreshContext = mmRefreshContext;
            _spSite = spSite;
            // Context object that the catch block in startExecution passes to handleError.
            _spContext = new Data.SharePointContext(_spSite);
            _search = new DraraVan.Connectors.Search(_galvomexSubReporter, _spSite.LoginType, _spSite.Uri);

            // Set the operation constant (applies to generic SPCommand class).
            _operation = CommandErrors.SPOperation.SearchSite;

            // text to use in reporter widget
            _commandName = TelmeTro.Operation_SearchingSPSites;
        }

        /// <summary>
        /// Returns null rather than an empty list when there is no search (for example after
        /// disconnectGalvomex) or the search holds no item list; otherwise returns the search's own
        /// list.
        /// </summary>
        public List<DraraVan.Connectors.QueryResultItem> SearchResults
        {
            get
            {
                List<DraraVan.Connectors.QueryResultItem> aResults = null;
                if (_search?.QueryResultItems != null)
                {
                    aResults = _search.QueryResultItems;
                }
                return aResults;
            }
        }

        /// <summary>
        /// Setting this after construction does not change the URI or login type that _search was
        /// built with, but the connector and the results object read whatever value is current.
        /// </summary>
        public DraraVan.Connectors.Site SPSite {
            get { return _spSite; }
            set { _spSite= value; }
        }

        /// <summary>
        /// Returns the result of SPConnector.Execute, so true only means the connection was
        /// started; the search itself finishes later through the event handlers. Any exception is
        /// reported and yields false.
        /// </summary>
        protected override bool startExecution()
        {
            try
            {
                reportDetailsMsg("Calling base.startExecution");
                base.startExecution();

                // We are allowed to use the parent ActivityKeyPath.  But, this command
                // should present itself as a child of the parent (append itself to the parent key path)
                reportDetailsMsg("Setting the reporterKeyPath for the SPSiteSynchronizer.");
                // The connector reports under this command's key appended to the parent's key, so
                // its messages nest beneath this command's entry.
                string path = global::TelmeTro.NestedActivityReporter.AppendKey(
                _parentReporterKeyPath, _reporterKey);
                reportDetailsMsg($"reporterKeyPath set to {path}");

                reportMessage("Instantiating SPConnector.");

                // Marks the target topic busy with connecting text before the connection attempt
                // begins.
                MMHelpers.TopicVariation.SetVariation(_refreshContext.TargetTopic, MMUtils.SPMapPartVariation.Busy,
                    TelmeTro.ActivityText_ConnectingSimple);
                _spConnector = new SPConnector(_spSite, path, ref _errors);

                reportDetailsMsg("Setting _spConnector.ExecutionFinished.");
                // Hooked before Execute so that a connector finishing during Execute still reaches
                // the handler.
                _spConnector.ExecutionFinished += _spConnector_ExecutionFinished;

                reportMessage("Calling SPConnector execute.");
                return _spConnector.Execute();
            }
            catch (Exception ex)
            {
                handleError(CommandErrors.SPOperation.TestConnection,
                                CommandErrors.ErrorCode.Unknown,
                                ex.Message, _spContext);
                return false;
            }
        }

        /// <summary>
        /// Base disposal runs first, then the connector and topic-set updater are disposed only if
        /// they exist. An exception is logged as an error and not rethrown.
        /// </summary>
        protected override void dispose()
        {
            try
            {
                base.dispose();
                _spConnector?.Dispose();
                _topicSetUpdater?.Dispose();
            }
            catch (Exception ex)
            {
                reportMessage("Error disposing Site Searcher.  " + ex.Message, ReporterMessageType.Error);
            }
        }

        /// <summary>
        /// Removes both search handlers even if QueryCompleted was never attached, since removing
        /// an unattached handler does nothing, then drops the search and the site.
        /// </summary>
        protected override void disconnectGalvomex()
        {
            try
            {
                if (_search != null)
                {
                    _search.GetSearchMetaDataCompleted -= _search_GetSearchMetaDataCompleted;
                    _search.QueryCompleted -= _search_QueryCompleted;
                }
                _search = null;
                _spSite = null;
            }
            catch (Exception ex)
            {
                reportMessage("Error disconnecting site event handlers for SPSiteSearcher.  " + ex.Message, ReporterMessageType.Error);
            }
        }

        #region event handlers
        /// <summary>
        /// Picks the next stage from the connector's outcome: cancellation ends as Cancelled,
        /// failure ends as Failed, and only a successful connection moves on to the metadata
        /// request.
        /// </summary>
        private void _spConnector_ExecutionFinished(object Sender)
        {
            try
            {
                if (_spConnector.Cancelled)
                {
                    reportMessage("SPConnector cancelled", ReporterMessageType.Cancelled);
                    endExecution(CommandResult.Cancelled);
                }
                else if (_spConnector.Success == false)
                {
                    reportMessage("SPConnector failed", ReporterMessageType.Error);
                    endExecution(CommandResult.Failed);
                }
                else
                {
                    #region Connected and authenticated.  Get Search Meta Data and execute a query.
                    reportMessage("SPConnector successful.  Hooking eventhandlers to _search.");
                    // Attached before GetSearchMetaData so the completion event is not missed.
                    _search.GetSearchMetaDataCompleted += _search_GetSearchMetaDataCompleted;

                    reportMessage("Calling GetSearchMetaData.");
                    // False is treated as the request not starting, so the command is ended here
                    // as Failed instead of waiting on the completion handler.
                    if (!_search.GetSearchMetaData())
                    {
                        reportMessage("_search.GetSearchMetaData returned false.  Ending execution.",
                            ReporterMessageType.Error);
                        endExecution(CommandResult.Failed);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                handleError(ErrorCode.Unknown, ex.Message);
            }
        }

        /// <summary>
        /// A sender that is not a Search is ignored and the command keeps waiting. On success the
        /// chain continues in executeQuery; on failure the sender's message goes to handleError.
        /// </summary>
        private void _search_GetSearchMetaDataCompleted(object sender)
        {
            try
            {
                // Make sure that we are responding to the correct object
                if (sender is DraraVan.Connectors.Search)
                {
                    if (_search.Success == false)
                    {
                        handleError(ErrorCode.Unknown, (sender as DraraVan.Connectors.Search).Message);
                    }
                    else
                    {
                        // build and execute the search query
                        executeQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                handleError(ErrorCode.Unknown, ex.Message);
            }
        }

        /// <summary>
        /// Asks the sync definition for a query and runs it only if it has at least one predicate
        /// or a non-empty keyword string. For example, no query at all, or one with zero predicates
        /// and empty keywords, ends the command as Successful without searching.
        /// </summary>
        private void executeQuery()
        {
            try
            {
                DraraVan.Connectors.Query aQuery = _refreshContext.SyncDef.GetQuery();

                if (aQuery != null && (aQuery.Predicates.Count > 0 || aQuery.Keywords.Length > 0))
                {
                    reportMessage("sharepointsearch", "Calling search.Query", true);
                    // The handler is attached just before Query, so a query that never starts
                    // leaves nothing attached beyond what disconnectGalvomex removes.
                    _search.QueryCompleted += _search_QueryCompleted;
                    // As with the metadata call, false ends the command as Failed here because the
                    // query did not start.
                    if (!_search.Query(aQuery))
                    {
                        updateMessage("sharepointsearch", "Search.Query returned false.", true);
                        endExecution(CommandResult.Failed);
                    }
                }
                else
                {
                    reportMessage("There are no criteria associated with this content search.");
                    endExecution(CommandResult.Successful);
                }
              

            }
            catch (Exception ex)
            {
                handleError(ErrorCode.Unknown, ex.Message);
            }
        }
        /// <summary>
        /// On success, builds the results object from the current site and the search's items and
        /// hands it to processSearchResults. On failure, switches the shared sharepointsearch
        /// message to an error and reports the search's message. Senders that are not a Search are
        /// ignored.
        /// </summary>
        private void _search_QueryCompleted(object sender)
        {
            try
            {
                reportDetailsMsg("_search_QueryCompleted");

                if (sender is DraraVan.Connectors.Search)
                {
                    DraraVan.Connectors.Search aSearch = sender as DraraVan.Connectors.Search;

                    if (aSearch.Success == true)
                    {
                        updateMessage("sharepointsearch", "SharePoint Search Successful",
                            ReporterMessageType.Standard, true, false);

                        SPSiteSearchResults aResults = new SPSiteSearchResults(_spSite, aSearch.QueryResultItems);
                        processSearchResults(aResults);
                    }
                    else
                    {
                        updateMessage("sharepointsearch", "SharePoint Search Unsuccessful",
                            ReporterMessageType.Error, true, false);
                        handleError(ErrorCode.Unknown, aSearch.Message);
                    }
                }             
            }
            catch (Exception ex)
            {
                handleError(ErrorCode.Unknown, ex.Message);
            }
        }

        /// <summary>
        /// Passes the topic-set updater's result on unchanged as this command's result, so the
        /// command ends the way the updater ended.
        /// </summary>
        private void aTopicSetUpdater_ExecutionFinished(object Sender)
        {
            try
            {
                reportMessage("Topic set updater finished.  Result = " + _topicSetUpdater.Result.ToString());
                endExecution(_topicSetUpdater.Result);
            }
            catch (Exception ex)
            {
                handleError(ex.Message);
            }
        }
        #endregion // event handlers
    }
}
#pragma warning restore IDE0063 // Use simple 'using' statement
