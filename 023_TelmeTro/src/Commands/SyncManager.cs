/*
 * Runs one lazily created command queue that executes sync work for map topics one after another:
 * map-part refreshes (MapPartSynchronizer), item updates (SPItemUpdater) and linked-topic
 * refreshes (TopicUpdater). Each command is keyed by a qualified key built from map id, topic guid
 * and operation. An update that arrives while one with the same key is queued is parked in a
 * locked waiting list, and removeCommand feeds it back once that key leaves the queue. When
 * periodic refresh is enabled, a Windows Forms timer per map drives RefreshMap, while a
 * timestamped busy list and a refresh waiting list, each with its own timer, hold back busy map
 * parts until they go idle. A separate per-map debounce timer in a concurrent dictionary collapses
 * bursts of RefreshMapDelayed calls into one refresh, and dispose clears the singleton so the next
 * Instance access builds a fresh manager.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelmeTro.Properties;
using Elnerex.MindManager.Interop;
using Elnerex;
using TelmeTro.MMHelpers;
using static TelmeTro.MMHelpers.MMTopic;
using static TelmeTro.MMUtils;
using static Elnerex.ComUtilities;

namespace TelmeTro.Commands
{
    /// <summary>
    /// Timer ticks here arrive on the thread that runs the UI message loop, as Windows Forms timers
    /// do. Only the update waiting list is guarded by a lock.
    /// </summary>
    internal class SyncManager : SPCommandQueue
    {
        #region private members

        /// <summary>
        /// Debounce delay in milliseconds for RefreshMapDelayed: a map refresh runs only after 600
        /// ms pass with no further request for that map.
        /// </summary>
        const int c_delayedRefreshInterval = 600;

        /// <summary>
        /// Set by getInstance on first access and cleared in dispose, so a disposed manager is
        /// replaced rather than reused.
        /// </summary>
        private static SyncManager _singleInstance;
        private SortedList<string, Timer> _periodicRefreshTimers;      // list of timers used to check spai map for changes. Key is guid of map.
        private Timer _isBusyTimer;      // timer that checks for idle topics in the busy list
        private Timer _waitingListTimer; // timer that checks the waiting list to see if anything is no longer busy so that it can be added to the sync manager.
        /// <summary>
        /// Copied from the PeriodicRefreshEnabled setting by InitializePeriodicRefresh and cleared
        /// by DisablePeriodicRefresh. The public periodic-refresh methods return early while it is
        /// false, because the timers and lists they use are only built when it is true.
        /// </summary>
        private bool _refreshEnabled;
        /// <summary>
        /// Pending item updates keyed by their UpdateItem qualified key, at most one entry per key;
        /// filled when an update for that key is already queued and drained by checkWaitinglist.
        /// </summary>
        SortedList<string, ItemToUpdate> _updateWaitingList = new SortedList<string, ItemToUpdate>();
        /// <summary>
        /// Guards _updateWaitingList in addToUpdateWaitingList and checkWaitinglist.
        /// </summary>
        object _waitingListLocker = new Object();

        /// <summary>
        /// Entries are dropped by removeIdleTopics once their stamp is older than the
        /// PeriodicRefreshNotBusyIdleTime setting, read in milliseconds.
        /// </summary>
        private SortedList<string, DateTime> _busySPAIMapParts = new SortedList<string, DateTime>();    // keeps track of topics that are busy because they are being changed.  If the time is greater than 5 seconds, then it is removed and not busy.
        /// <summary>
        /// RefreshMapPart keys of map parts that were busy when a refresh reached them; polled by
        /// the waiting-list timer and kept free of duplicates by addToRefreshWaitingList.
        /// </summary>
        private List<string> _refreshWaitingList = new List<string>();
        /// <summary>
        /// Debounce timers for RefreshMapDelayed keyed by map identifier. An entry exists only
        /// while a delayed refresh is pending, and its timer's Tag holds the map identifier until
        /// the timer is retired, when Tag is set to null.
        /// </summary>
        private ConcurrentDictionary<string, Timer> _delayedRefreshTimers = new ConcurrentDictionary<string, Timer>();
        
         #endregion
        #region public members

        public HashSet<string> SpListsToRefreshSchema { get; } = new HashSet<string>(); // keep track of which sp lists have been added to a map in case we need to refresh their schema.  This is used by spproperty selectors.

        #endregion

        #region private methods

        /// <summary>
        /// Private so instances come only from getInstance. The fields set here are read by the
        /// SPCommandQueue base class; dispose below clears the singleton, so the next Instance
        /// access after a disposal builds a new manager.
        /// </summary>
        private SyncManager()
        {
            _logCmdNamd = "SYNCMAN";
            _reportStartAndCompletion = false;
            _serialExecution = true;
            _disposeOnSerialEndExecution = true;
            _endOnChildCancel = false;
        }

        /// <summary>
        /// Disposes the base queue first, then the timers, then clears the singleton. Any exception
        /// is logged rather than thrown, so a failure in an earlier step skips the later ones.
        /// </summary>
        protected override void dispose()
        {
            try
            {
                base.dispose();
                disposeTimers();
                _singleInstance = null;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disposing central sync manager.");
            }
        }

        /// <summary>
        /// Disposes the per-map refresh timers, the busy and waiting-list timers, and every pending
        /// debounce timer; failures are logged.
        /// </summary>
        private void disposeTimers()
        {
            try
            {
                if (_periodicRefreshTimers != null && _periodicRefreshTimers.Count >0)
                {
                    foreach (var timer in _periodicRefreshTimers.Values)
                    {
                        timer.Dispose();
                    }
                }
                _waitingListTimer?.Dispose();
                _isBusyTimer?.Dispose();
                // Clearing Tag after disposal also makes updateMapRefreshDelayedTimer refuse to
                // restart the timer if RefreshMapDelayed later reaches the same entry.
                _delayedRefreshTimers.Values.ForEach(
                    (Timer timer) =>
                    {
                        timer.Dispose();
                        timer.Tag = null; // shut off queued refreshes
                    });
                    
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disposing timers.");
            }
        }


        #endregion
        #region Public methods/Interface methods

        /// <summary>
        /// Returns the shared manager, creating it on first use through getInstance.
        /// </summary>
        public static SyncManager Instance
        {
            get
            {
                return getInstance();
            }

        }
        /// <summary>
        /// Queues a MapPartSynchronizer for one map part unless the add-in is disabled or a refresh
        /// with the same qualified key is already queued. The topic is marked Waiting first, and
        /// only if that succeeds is the command added and the queue run. Any exception shows an
        /// error naming the topic and marks it Error. syncFinishedHandler, when given, is attached
        /// to the synchronizer's ExecutionFinished event.
        /// </summary>
        public void AddSyncToQueue(string mapIdentifier, string topicGuid, string topicTitle, ExecutionFinishedEventHandler syncFinishedHandler = null)
        {
            try
            {
                if (!MMAppContext.Instance.AddInEnabled)
                {
                    Logging.Log("SPAI is disabled.  The map part refresh will not be added to the sync queue.");
                    return;
                }
                // The key joins map id, topic guid and the RefreshMapPart operation, so a refresh
                // and an update for the same topic never share a key.
                string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topicGuid, CommandErrors.SPOperation.RefreshMapPart);
                // Duplicate guard: a second refresh request for a map part already in the queue is
                // dropped, not merged.
                if (ContainsKey(qualifiedTopicKey))
                {
                    Logging.Log("Topic " + topicTitle + " is already in the sync queue.");
                    return;
                }

                Logging.Log("Creating bump sync");
                // The child reports under a path built from this queue's parent path and its own
                // reporter key.
                string reporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
                var synchronizer = new MapPartSynchronizer(mapIdentifier, topicGuid, qualifiedTopicKey, topicTitle,  reporterKeyPath, ref _errors);
                if (syncFinishedHandler != null)
                {
                    synchronizer.ExecutionFinished += syncFinishedHandler;
                }
                Logging.Log("Adding " + synchronizer.Key + " to command queue");
                
                if (TopicVariation.SetVariation(mapIdentifier, topicGuid, SPMapPartVariation.Waiting))
                {
                    if (_commands.Count == 0)
                    {
                        _childrenExecuting = false;
                    }
                    addToCommandQueue(synchronizer);
                    Logging.Log("Executing " + synchronizer.Key);
                    executeSubCommands();
                }
                else
                {
                    Logging.Log("Unable to set the topic variation.  Not adding to the sync queue");
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg( Utils.StringFormat(
                    TelmeTro.ErrMsg_RefreshingMapPart,
                    topicTitle) + "  " + ex.Message);
                TopicVariation.SetVariation(mapIdentifier, topicGuid, SPMapPartVariation.Error);
            }
        }
        
        /// <summary>
        /// Convenience overload that takes map identifier, guid and title from a live Topic and
        /// forwards them.
        /// </summary>
        public void AddUpdateToQueue(Topic aTopic, TrackingBiDireactionalProperties trackingProperties)
        {
            AddUpdateToQueue(MMUtils.GetMapIdentifier(aTopic.Document), aTopic.Guid, aTopic.Title.Text, trackingProperties);
        }

        /// <summary>
        /// Queues an SPItemUpdater for one topic. If an update with the same UpdateItem key is
        /// already in the queue, the request is parked in _updateWaitingList instead, and
        /// checkWaitinglist later feeds it back here once the earlier update has left the queue.
        /// Example: two quick edits to topic T give one queued updater and one waiting entry;
        /// further edits before it is fed back may merge into that entry's tracking properties.
        /// </summary>
        public void AddUpdateToQueue(string mapIdentifier, string topicGuid, string topicName, TrackingBiDireactionalProperties trackingProperties)
        {
            var topicKey = MMTopic.CreateQualifiedTopicKey(mapIdentifier, topicGuid, CommandErrors.SPOperation.UpdateItem);
            Utils.DebugWriteLine("Adding topic " + topicKey + " to updatequeue");


            if (ContainsKey(topicKey))
            {
                addToUpdateWaitingList(mapIdentifier, topicGuid, topicName, trackingProperties);
                return;

            }
            Logging.Log("Creating item updater");
            Utils.DebugWriteLine("ITUP Creating Item Updater");
            var updater = new SPItemUpdater(mapIdentifier, topicGuid, topicKey, topicName, null, false, null, trackingProperties);
            Logging.Log("Adding item updater '" + updater.Key + "' to command queue");
            addToCommandQueue(updater);
            Logging.Log("Executing " + updater.Key);
            Utils.DebugWriteLine("ITUP executing SubCMds");
            executeSubCommands();
        }

        /// <summary>
        /// Queues a TopicUpdater for a topic that MMTopic.IsSynchronizedTopic accepts; other topics
        /// are only noted in debug output. The key built here is used only for that debug output,
        /// since the updater's own Key is what gets logged and queued.
        /// </summary>
        public void AddRefreshToQueue(Topic aTopic)
        {
            var topicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(MMUtils.GetMapIdentifier(aTopic.Document), aTopic.Guid, CommandErrors.SPOperation.RefreshMapPart);

            Utils.DebugWriteLine("Adding topic " + topicKey + " to refreshqueue");

            Logging.Log("Creating topic updater");
            if(MMTopic.IsSynchronizedTopic(aTopic))
            {
                Utils.DebugWriteLine("TOPUP Creating Item Updater");
                var updater = new TopicUpdater(aTopic, ref _errors);
                Logging.Log("Adding topic updater '" + updater.Key + "' to command queue");
                addToCommandQueue(updater);
                Logging.Log("Executing " + updater.Key);
                Utils.DebugWriteLine("TOPUP executing SubCMds");
                executeSubCommands();
            }
            else
                Utils.DebugWriteLine( "aTopic is not a synchronized topic");
        }

        /// <summary>
        /// Does nothing while a run is in progress; otherwise starts working through the queued
        /// commands.
        /// </summary>
        public void Start()
        {
            if(!_isExecuting)
                executeSubCommands();
        }

        /// <summary>
        /// Removes both kinds of command a topic can have queued: its map-part refresh and its item
        /// update.
        /// </summary>
        public void RemoveFromSync(Topic aTopic)
        {
            string topicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(aTopic, CommandErrors.SPOperation.RefreshMapPart);
            RemoveFromSync(topicKey);

            topicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(aTopic, CommandErrors.SPOperation.UpdateItem);
            RemoveFromSync(topicKey);
        }

        /// <summary>
        /// Cancels, disposes and removes the queued command with this key; an unknown key is
        /// ignored and any exception is logged. removeCommand here is the override below, so the
        /// update waiting list is rechecked afterwards.
        /// </summary>
        public void RemoveFromSync(string topicKey)
        {
            try
            {
                if (ContainsKey(topicKey))
                {

                    cancelCommand(_commands[topicKey]);
                    disposeCommand(_commands[topicKey]);
                    removeCommand(topicKey);
                }

            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error removing BUMP from sync list.");
            }
        }

        /// <summary>
        /// Ignores a null command and swallows any exception from Cancel, so the dispose and
        /// removal that follow in RemoveFromSync still run.
        /// </summary>
        private void cancelCommand(ISPCommand spCommand)
        {
            try
            {
                if (spCommand != null)
                {
                    spCommand.Cancel();
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Ignores a null command and swallows any exception from Dispose, so removal from the
        /// queue still happens.
        /// </summary>
        private void disposeCommand(ISPCommand spCommand)
        {
            try
            {
                if(spCommand !=null)
                    spCommand.Dispose();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Cancels, disposes and removes every queued command, then saves the XML log. The loop
        /// runs once per command counted at the start and always takes whichever key is first at
        /// that moment, since each removal shrinks the collection. Example: with three queued
        /// commands the loop runs three times, each time removing the current first entry.
        /// </summary>
        public void CancelAll()
        {
            try
            {
                for (int i = _commands.Count; i > 0; i--)
                {
                    string thisKey = _commands.Keys.ElementAt(0);
                    ISPCommand command = _commands[thisKey];
                    command?.Cancel();
                    command?.Dispose();
                    removeCommand(thisKey);
                }

                MMUtils.SaveXMLLog();

            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error cancelling all sync commands.");
            }
        }

        /// <summary>
        /// Drops everything belonging to one map: its parked updates, its periodic-refresh timer,
        /// busy and waiting entries, and each queued command whose key parses to this map
        /// identifier. Matching keys are collected first and removed in a second loop because
        /// removing from _commands while enumerating its keys would invalidate the enumerator.
        /// Errors are logged.
        /// </summary>
        public void CancelMapCommands(string mapIdentifier)
        {
            try
            {
                removeMapPartsFromWaitingList(mapIdentifier);
                RemoveFromPeriodicRefresh(mapIdentifier);
                if (_commands != null && _commands.Count > 0)
                {
                    List<string> keys = new List<string>();
                    foreach (var item in _commands.Keys)
                    {
                        string mapID = "";
                        string topicID = "";
                        CommandErrors.SPOperation operation = CommandErrors.SPOperation.Unknown;
                        ParseQualifiedTopicKey(item, out mapID, out topicID, out operation);

                        // Both identifiers are trimmed before comparing, so surrounding whitespace
                        // on either side does not prevent a match.
                        if(mapID.Trim() == mapIdentifier.Trim())
                        {
                            keys.Add(item);
                        }
                    }
                    foreach (var item in keys)
                    {
                        _commands[item].Dispose();
                        removeCommand(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error cancelling map refresh for " + mapIdentifier);
            }
        }

        /// <summary>
        /// Asks for a refresh of the map after a 600 ms quiet period. A first call creates and
        /// starts a debounce timer; each further call for the same map before it fires restarts
        /// that timer. Example: calls at 0 ms, 400 ms and 900 ms produce a single RefreshMap at
        /// about 1500 ms.
        /// </summary>
        public void RefreshMapDelayed(string mapIdentifier)
        {
            _delayedRefreshTimers.AddOrUpdate(
                mapIdentifier,
                (key) => { return createMapRefreshDelayedTimer(key); },
                (key, value) => { return updateMapRefreshDelayedTimer(key, value); });
        }
        
        /// <summary>
        /// Cancels a pending delayed refresh: the timer leaves the dictionary, is disposed, and its
        /// Tag is cleared so updateMapRefreshDelayedTimer will not restart it. Null or empty
        /// identifiers are ignored.
        /// </summary>
        public void RemoveDelayedMapRefresh(string mapIdentifier)
        {
              if(!string.IsNullOrEmpty(mapIdentifier) && this._delayedRefreshTimers.TryRemove(mapIdentifier, out var timer))
                {
                    // dispose
                    timer.Dispose();
                    timer.Tag = null;
                }
           
        }
        /// <summary>
        /// True while a delayed refresh for the map is pending, that is, from RefreshMapDelayed
        /// until its timer fires or RemoveDelayedMapRefresh removes it.
        /// </summary>
        public bool IsMapRefreshDelayed(string mapIdentifier)
        {
            return !string.IsNullOrEmpty(mapIdentifier) && this._delayedRefreshTimers.ContainsKey(mapIdentifier);
        }

        /// <summary>
        /// Looks up the map by identifier and refreshes it. When GetMap returns null, the map's
        /// periodic-refresh timer, busy entries and waiting entries are removed instead. The
        /// reference obtained here is released in finally whether or not the refresh succeeds, and
        /// errors are shown to the user.
        /// </summary>
        public void RefreshMap(string mapIdentifier, bool skipBusy, List<string> siteUrls = null, bool includeStandaloneMapParts = true)
        {
            Document map=null;
            try
            {
                reportRefreshActivity("Getting map for guid '" + mapIdentifier + "'.");
                map = MMUtils.GetMap(mapIdentifier);
                if (map != null)
                    RefreshMap(map, skipBusy, siteUrls, includeStandaloneMapParts);
                else
                    RemoveFromPeriodicRefresh(mapIdentifier);
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_PeriodicMapRefresh, ex.Message));
            }
            finally
            {
                 ComUtilities.Release(map);
            }
        }

        /// <summary>
        /// Refreshes one map: standalone SP topics first when includeStandaloneMapParts is true,
        /// then map parts. siteUrls narrows both passes to topics that MapPartUsesSiteUrls accepts;
        /// null means every topic. skipBusy diverts busy parts to the refresh waiting list, and
        /// only when the PeriodicRefreshEnabled setting is on. Errors are shown rather than thrown,
        /// and the caller keeps ownership of map.
        /// </summary>
        public void RefreshMap(Elnerex.MindManager.Interop.Document map, bool skipBusy, List<string> siteUrls = null, bool includeStandaloneMapParts = true)
        {

            if (map != null)
            {
                try
                {
                    string mapIdentifier = MMUtils.GetMapIdentifier(map);
                    reportRefreshActivity("Getting SPAI Map Part guids for map: '" + mapIdentifier + "'.");
                    List<Topic> mapPartTopics = MMUtils.GetSPTopics(map, MapSpTopicType.MapPart);
                    reportRefreshActivity(string.Format("SPAI map part count for the map is {0}", mapPartTopics.Count));

                    if (includeStandaloneMapParts)
                    {
                        refreshStandAloneTopics(map, skipBusy, siteUrls);    // no need to wait until later because the map has already been updated with stuff.  just get it off the map.
                    }

                    refreshMapParts(map, mapPartTopics, skipBusy, siteUrls);
                }
                catch (Exception ex)
                {
                    UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_PeriodicMapRefresh, ex.Message));
                }


            }
        }

        /// <summary>
        /// Refreshes each map part matching siteUrls (all of them when siteUrls is null) through
        /// RefreshMapPart, releasing each part's reference after its turn.
        /// </summary>
        private void refreshMapParts(Elnerex.MindManager.Interop.Document map, List<Elnerex.MindManager.Interop.Topic> mapPartTopics, bool skipBusy, List<string> siteUrls)
        {
            try
            {
                bool refreshMapPart = false;

                foreach (var mapPart in mapPartTopics)
                {
                    if (siteUrls == null)
                    {
                        refreshMapPart = true;
                    }
                    else
                    {
                        refreshMapPart = MMTopic.MapPartUsesSiteUrls(mapPart, siteUrls);
                    }

                    if (refreshMapPart)
                    {
                        RefreshMapPart(mapPart, skipBusy);    // no need to wait until later because the map has already been updated with stuff.  just get it off the map.
                    }
                    ComUtilities.Release(mapPart);
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_PeriodicMapRefresh, ex.Message));
            }
        }

        /// <summary>
        /// Splits the map's standalone topics that match siteUrls into busy ones, sent to the
        /// refresh waiting list, and the rest, queued as TopicUpdaters through RefreshTopic. A
        /// topic counts as busy only when the PeriodicRefreshEnabled setting and skipBusy are both
        /// true and its RefreshMapPart key is on the busy list. Each list is ordered by
        /// SortTopicsForRefreshing, and each topic in them is released in a finally block once
        /// handled.
        /// </summary>
        private void refreshStandAloneTopics(Elnerex.MindManager.Interop.Document map, bool skipBusy, List<string> siteUrls)
        {
            try
            {
                string mapIdentifier = MMUtils.GetMapIdentifier(map);
                List<Topic> refreshTopics = new List<Topic>();
                List<Topic> busyStandAloneTopics = new List<Topic>();
                foreach (var topic in MMUtils.GetSPTopics(map,MapSpTopicType.Standalone))
                {
                    if (siteUrls == null || MMTopic.MapPartUsesSiteUrls(topic, siteUrls))
                    {
                        string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topic.Guid, CommandErrors.SPOperation.RefreshMapPart);
                        if (Settings.Default.PeriodicRefreshEnabled && skipBusy && isMapPartBusy(qualifiedTopicKey))
                        {
                            busyStandAloneTopics.Add(topic);
                        }
                        else
                            refreshTopics.Add(topic);

                        MMUtils.AddSpListsToRefreshSchemaList(topic);
                    }
                }
                foreach (Topic topic in MMUtils.SortTopicsForRefreshing(busyStandAloneTopics))
                {
                    try
                    {
                        string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topic.Guid, CommandErrors.SPOperation.RefreshMapPart);
                        reportRefreshActivity("Map Part is busy.  Adding to waiting list Qualified key = '" + qualifiedTopicKey + "'.");
                        addToRefreshWaitingList(qualifiedTopicKey);
                    }
                    finally
                    {
                        ComUtilities.Release(topic);
                    }
                }
                foreach (Topic topic in MMUtils.SortTopicsForRefreshing(refreshTopics))
                {
                    try
                    {
                        string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topic.Guid, CommandErrors.SPOperation.RefreshMapPart);
                        reportRefreshActivity("Map Part is NOT busy.  Adding to sync queue.  Qualified key = '" + qualifiedTopicKey + "'.");
                        SyncManager.Instance.RefreshTopic(topic);
                    }
                    finally
                    {
                        ComUtilities.Release(topic);
                    }
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_PeriodicMapRefresh, ex.Message));
            }

        }


        /// <summary>
        /// Same two-way split as refreshStandAloneTopics, but a topic matches when the given
        /// editUrl starts with the topic's ItemEditUrl attribute, and topics that do not match are
        /// released at once. Example: a topic whose ItemEditUrl is X matches an editUrl of X
        /// followed by a query string.
        /// </summary>
        public void RefreshStandAloneTopics(Elnerex.MindManager.Interop.Document map, bool skipBusy, string editUrl)
        {
            try
            {
                string mapIdentifier = MMUtils.GetMapIdentifier(map);
                List<Topic> refreshTopics = new List<Topic>();
                List<Topic> busyStandAloneTopics = new List<Topic>();
                foreach (var topic in MMUtils.GetSPTopics(map, MapSpTopicType.Standalone))
                {
                    string thisEditUrl = MMTopic.GetTopicAttrVal(topic, TopicAttrs.ItemEditUrl);
                    if (editUrl.StartsWith(thisEditUrl))
                    {
                        string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topic.Guid, CommandErrors.SPOperation.RefreshMapPart);
                        if (Settings.Default.PeriodicRefreshEnabled && skipBusy && isMapPartBusy(qualifiedTopicKey))
                        {
                            busyStandAloneTopics.Add(topic);
                        }
                        else
                            refreshTopics.Add(topic);

                    }
                    else
                    {
                        Elnerex.ComUtilities.Release(topic);
                    }
                }
                foreach (Topic topic in MMUtils.SortTopicsForRefreshing(busyStandAloneTopics))
                {
                    try
                    {
                        string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topic.Guid, CommandErrors.SPOperation.RefreshMapPart);
                        reportRefreshActivity("Map Part is busy.  Adding to waiting list Qualified key = '" + qualifiedTopicKey + "'.");
                        addToRefreshWaitingList(qualifiedTopicKey);
                    }
                    finally
                    {
                        Elnerex.ComUtilities.Release(topic);
                    }
                }
                foreach (Topic topic in MMUtils.SortTopicsForRefreshing(refreshTopics))
                {
                    try
                    {
                        string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topic.Guid, CommandErrors.SPOperation.RefreshMapPart);
                        reportRefreshActivity("Map Part is NOT busy.  Adding to sync queue.  Qualified key = '" + qualifiedTopicKey + "'.");
                        SyncManager.Instance.RefreshTopic(topic);
                    }
                    finally
                    {
                        Elnerex.ComUtilities.Release(topic);
                    }
                }
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_PeriodicMapRefresh, ex.Message));
            }

        }


        /// <summary>
        /// Refreshes one map part, reading its Document only to build the qualified key; that
        /// Document reference is released in finally, while the caller keeps ownership of aMapPart.
        /// </summary>
        public void RefreshMapPart(Topic aMapPart, bool skipBusy)
        {
            Document map = aMapPart.Document;
            try
            {
                string topicGuid = aMapPart.Guid;
                refreshMapPart(map, topicGuid, skipBusy);
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_RefreshingMapPart, ex.Message));
            }
            finally
            {
                ComUtilities.Release(map);
            }
        }

        /// <summary>
        /// Sends a map part either to the refresh waiting list (PeriodicRefreshEnabled setting on,
        /// skipBusy set, and its RefreshMapPart key on the busy list) or straight to AddSyncToQueue
        /// with its current title.
        /// </summary>
        private void refreshMapPart(Elnerex.MindManager.Interop.Document map, string topicGuid, bool skipBusy)
        {
             string mapIdentifier = MMUtils.GetMapIdentifier(map);
            string qualifiedTopicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topicGuid, CommandErrors.SPOperation.RefreshMapPart);
            if (Settings.Default.PeriodicRefreshEnabled && skipBusy && isMapPartBusy(qualifiedTopicKey))
            {
                reportRefreshActivity("Map Part is busy.  Adding to waiting list Qualified key = '" + qualifiedTopicKey + "'.");
                addToRefreshWaitingList(qualifiedTopicKey);
                return;
            }
            reportRefreshActivity("Map Part is NOT busy.  Adding to sync queue.  Qualified key = '" + qualifiedTopicKey + "'.");
            string topicTitle = MMTopic.GetTopicTitle(mapIdentifier, topicGuid);
            SyncManager.Instance.AddSyncToQueue(mapIdentifier, topicGuid, topicTitle);
        }

        /// <summary>
        /// Alias for AddRefreshToQueue used by the standalone-topic passes.
        /// </summary>
        public void RefreshTopic(Topic spLinkedTopic)
        {
            AddRefreshToQueue(spLinkedTopic);
        }
        #endregion

        #region protected members
        /// <summary>
        /// No setup is needed before children run, so the start step always reports success.
        /// </summary>
        protected override bool startExecution()
        {
            return true;
        }

        /// <summary>
        /// Runs when the queue finishes: each command that ended with no errors, no cancellation
        /// and no failure has its topic's variation set back to Normal, and every command is
        /// disposed. The base end step runs next, and only then is _commands cleared, so the
        /// collection is still filled while base.endExecution runs.
        /// </summary>
        protected override void endExecution(CommandResult result)
        {
            foreach (var command in _commands.Values)
            {
                if (command.Errors == null || command.Errors.Count == 0)
                {
                    if (!command.Cancelled && !command.Failed)
                    {
                        resetTopic(command.Key);
                    }
                }
                command.Dispose();
            }

            base.endExecution(result);

            _commands.Clear();
        }

        /// <summary>
        /// Parses map id and topic guid out of a qualified key, finds the topic and sets its
        /// variation to Normal; exceptions are logged and the topic reference is always released.
        /// </summary>
        private void resetTopic(string qualifiedID)
        {
            Topic topic = null;
            try
            {
                string mapID = "";
                string topicGuid = "";
                CommandErrors.SPOperation operation = CommandErrors.SPOperation.Unknown;
                ParseQualifiedTopicKey(qualifiedID, out mapID, out topicGuid, out operation);
                topic = MMUtils.FindTopicByGuid(mapID, topicGuid);
                
                TopicVariation.SetVariation(topic, SPMapPartVariation.Normal);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error resetting topic");
            }
            finally
            {
                ComUtilities.Release(topic);
            }
        }

        /// <summary>
        /// Every removal rechecks the update waiting list, so an update parked behind a command
        /// with the same key is queued as soon as that command is removed.
        /// </summary>
        protected override void removeCommand(string commandKey)
        {

            Utils.DebugWriteLine("ITUP : Remove Command " + commandKey);
            base.removeCommand(commandKey);
            checkWaitinglist();

        }

        #endregion

        #region private members

        /// <summary>
        /// Creates the manager on first call, and again after dispose has cleared _singleInstance.
        /// </summary>
        private static SyncManager getInstance()
        {
            if (_singleInstance == null)
            {
                _singleInstance = new SyncManager();
            }
            return _singleInstance;
        }

        /// <summary>
        /// Parks an update under its UpdateItem key while a command with that key is queued. A
        /// first request stores an ItemToUpdate; a later one merges its tracking properties into
        /// the stored ones via SyncChangedCustomProperties, and is dropped when the stored entry
        /// has none. The stored entry keeps its original map id, guid and name.
        /// </summary>
        private void addToUpdateWaitingList(string mapIdentifier, string topicGuid, string topicName, TrackingBiDireactionalProperties trackingProperties)
        {
            lock (_waitingListLocker)
            {
                string topicKey = MMHelpers.MMTopic.CreateQualifiedTopicKey(mapIdentifier, topicGuid, CommandErrors.SPOperation.UpdateItem);
                ItemToUpdate itemToUpdate;
                if (!_updateWaitingList.TryGetValue(topicKey, out itemToUpdate))
                {
                    Utils.DebugWriteLine("Adding " + topicKey + " to Waiting List");
                    ItemToUpdate item = new ItemToUpdate(mapIdentifier, topicGuid, topicName, trackingProperties);  // if their is no tracking properties, then we know that we are only adding it so that the sync status can be checked periodically
                    _updateWaitingList.Add(topicKey, item);
                }
                else
                {
                    Utils.DebugWriteLine("Item is already on Waiting List.");
                    if (itemToUpdate.TrackingProperties != null)
                    {
                        itemToUpdate.TrackingProperties.SyncChangedCustomProperties(trackingProperties);
                    }
                }

            }

        }

        /// <summary>
        /// Drops parked updates for one map. Indexes are walked from the end so RemoveAt does not
        /// shift entries that are still to be checked; with entries 0 to 2 and index 1 matching,
        /// removing it leaves index 0 still to visit and nothing skipped.
        /// </summary>
        private void removeMapPartsFromWaitingList(string mapIdentifier)
        {
            if(_updateWaitingList != null && _updateWaitingList.Count >0)
            {
                for (int i = (_updateWaitingList.Count-1); i >= 0; i--)
                {
                    if (_updateWaitingList.Values[i].MapIdentifier == mapIdentifier)
                    {
                        _updateWaitingList.RemoveAt(i);
                    }
                }
                
            }
        }

        /// <summary>
        /// Moves each parked update whose key is no longer in the command queue back into it
        /// through AddUpdateToQueue; entries whose key is still queued stay parked. Moved keys are
        /// collected and removed after the loop because the SortedList cannot change while its Keys
        /// are enumerated. Returns true when at least one update was moved.
        /// </summary>
        private bool checkWaitinglist()
        {
            bool change = false;
            lock (_waitingListLocker)
            {
                Utils.DebugWriteLine("CHECKING Waiting List.");
                List<string> feedKeys = new List<string>();
                foreach (string item in _updateWaitingList.Keys)
                {
                    if (!ContainsKey(item))
                    {
                        Utils.DebugWriteLine("ITUP Existing command queue does not contain '" + item + "'.  Adding Item.");
                        ItemToUpdate itemToUpdate = _updateWaitingList[item];
                        Utils.DebugWriteLine("ITUP Adding " + item + " to update queue.");
                        AddUpdateToQueue(itemToUpdate.MapIdentifier, itemToUpdate.TopicGuid, itemToUpdate.TopicName, itemToUpdate.TrackingProperties);
                        feedKeys.Add(item);
                        change = true;

                    }
                    else
                    {
                        Utils.DebugWriteLine("Existing command queue contains '" + item + "'.  Not adding it.");
                    }
                }
                foreach (string itemKey in feedKeys)
                {
                    _updateWaitingList.Remove(itemKey);
                }
            }
            return change;
        }

        #region timer stuff

        /// <summary>
        /// Turns periodic refresh off by disposing the manager, which also disposes its timers and
        /// clears the singleton, then dropping the timer and list references; later
        /// periodic-refresh calls return early on _refreshEnabled.
        /// </summary>
        public void DisablePeriodicRefresh()
        {
            dispose();
            _periodicRefreshTimers = null;
            _isBusyTimer = null;
            _waitingListTimer = null;
            _busySPAIMapParts = null;
            _refreshWaitingList = null;
            _refreshEnabled = false;
        }

        /// <summary>
        /// Reads the PeriodicRefreshEnabled setting and, if it is on, builds fresh busy and waiting
        /// collections, the busy-check and waiting-list timers (both left stopped until their lists
        /// gain entries), and one refresh timer per open map. Returns true with nothing built when
        /// the setting is off, and false with an initialization error shown if any step throws.
        /// </summary>
        public bool InitializePeriodicRefresh()
        {
            bool success = true;
            try
            {
                _refreshEnabled = Settings.Default.PeriodicRefreshEnabled;
                if (_refreshEnabled)
                {
                    _periodicRefreshTimers = new SortedList<string, Timer>();
                    _busySPAIMapParts = new SortedList<string, DateTime>();
                    _refreshWaitingList = new List<string>();
                    createBusyCheckTimer();
                    createWaitingListTimer();
                    AddOpenMapsToPeriodicRefresh();

                }
            }
            catch (Exception ex)
            {
                success = false;
                Logging.LogException(ex, "Error initializing periodic refresh.");
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_Initialization, Utils.GetAppName(), ""));
            }
            return success;

        }

        /// <summary>
        /// Starts a periodic refresh timer for the map, replacing any existing one.
        /// </summary>
        public void AddToPeriodicRefresh(string mapIdentifier)
        {
            createRefreshTimer(mapIdentifier);
        }

        /// <summary>
        /// Removes one key from the refresh waiting list, then stops the waiting-list timer if the
        /// list is now empty.
        /// </summary>
        public void RemoveFromWaitingList(string topicKey)
        {
            if (!_refreshEnabled)
            {
                return;
            }
            reportRefreshActivity("Removing item from Waiting list.  Key = " + topicKey);
            if (_refreshWaitingList.Contains(topicKey))
            {
                _refreshWaitingList.Remove(topicKey);
            }
            updateWaitingListTimerState();
        }

        /// <summary>
        /// Clears the map's busy entries, its waiting entries and its refresh timer, in that order.
        /// </summary>
        public void RemoveFromPeriodicRefresh(string mapIdentifier)
        {
            if (!_refreshEnabled)
            {
                return;
            }
            RemoveMapItemsFromBusyList(mapIdentifier);
            RemoveMapItemsFromWaitingList(mapIdentifier);
            RemoveRefreshTimer(mapIdentifier);

        }

        /// <summary>
        /// Removes every busy entry whose key parses to this map identifier. The keys are copied
        /// with ToList first so entries can be removed while looping; afterwards the busy timer
        /// stops if nothing is left. Errors are logged.
        /// </summary>
        public void RemoveMapItemsFromBusyList(string mapIdentifier)
        {
            try
            {
                if (!_refreshEnabled)
                {
                    return;
                }
                reportRefreshActivity("Removing all map items from from Busy list for map = " + mapIdentifier );
                var busyItems = _busySPAIMapParts.Keys.ToList();  // list of qualified item keys.
                string itemMapID = "";
                string itemGuid = "";
                CommandErrors.SPOperation operation = CommandErrors.SPOperation.Unknown;
                if (busyItems  != null)
                {
                    foreach (var item in busyItems)
                    {
                        ParseQualifiedTopicKey(item, out itemMapID, out itemGuid, out operation);
                        if (mapIdentifier == itemMapID)
                        {
                            _busySPAIMapParts.Remove(item);
                        }
                    }
                }
                updateIsBusyTimerState();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error removing map items from busy list for map guid - '" + mapIdentifier + "'.");
            }

        }

        /// <summary>
        /// Removes each waiting entry whose key parses to this map identifier, walking backwards so
        /// removals do not skip entries. Because addToRefreshWaitingList keeps keys unique, Remove
        /// by value deletes exactly the entry at index i.
        /// </summary>
        public void RemoveMapItemsFromWaitingList(string mapIdentifier)
        {
            try
            {
                if (!_refreshEnabled)
                {
                    return;
                }
                reportRefreshActivity("Removing all map items from from Waiting list for map Guid = "+mapIdentifier);
                for (int i = _refreshWaitingList.Count -1; i > -1; i--)
                {
                    string itemMapID = "";
                    string itemGuid = "";
                    CommandErrors.SPOperation operation = CommandErrors.SPOperation.Unknown;
                    ParseQualifiedTopicKey(_refreshWaitingList[i], out itemMapID, out itemGuid, out operation);
                    if (mapIdentifier == itemMapID)
                    {
                        _refreshWaitingList.Remove(_refreshWaitingList[i]);
                    }
                }
                updateWaitingListTimerState();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error removing map items from waiting list for map guid - '" + mapIdentifier + "'.");
            }
        }

        /// <summary>
        /// Stops the map's periodic refresh timer and takes it out of _periodicRefreshTimers; an
        /// unknown map identifier is ignored.
        /// </summary>
        public void RemoveRefreshTimer(string mapIdentifier)
        {
            if (!_refreshEnabled)
            {
                return;
            }
            if (_periodicRefreshTimers.ContainsKey(mapIdentifier))
            {
                _periodicRefreshTimers[mapIdentifier].Stop();
                _periodicRefreshTimers[mapIdentifier].Enabled = false;
                _periodicRefreshTimers.Remove(mapIdentifier);
            }
        }

        /// <summary>
        /// Removes one key from the busy list, then stops the busy timer if the list is now empty.
        /// </summary>
        public void RemoveFromBusyList(string topicKey)
        {
            if (!_refreshEnabled)
            {
                return;
            }
            reportRefreshActivity ("Removing item from busy list.  Key = " + "'" + topicKey + "',");
            if (_busySPAIMapParts.ContainsKey(topicKey))
            {
                _busySPAIMapParts.Remove(topicKey);
            }
            updateIsBusyTimerState();
        }
        
        /// <summary>
        /// Marks the SPAI map part that contains aTopic as busy, stamping it with the current time
        /// under its UpdateItem key. Nothing happens when periodic refresh is off, when event
        /// handling is disabled for the topic's guid, or when no parent map part is found. A later
        /// call for the same part restamps it, extending its busy period.
        /// </summary>
        public void AddParentToBusyList(Topic aTopic)
        {
            if (!_refreshEnabled)
            {
                return;
            }
            Topic parentMapPart = null;
            try
            {
                 // wnat to keep track of the fact that this bump change is going down hte sync queue.
                if (!MMAppContext.Instance.EventHandlers.IsTopicEnabled(aTopic.Guid))
                {
                    return;
                }
                parentMapPart = MMUtils.GetParentSPAIMapPart(aTopic);
                if (parentMapPart != null)
                {
                    reportRefreshActivity("Adding SPAI map part to busy list .  Map Part name = '" + parentMapPart +"'.");
                    addToBusyList(MMHelpers.MMTopic.CreateQualifiedTopicKey(parentMapPart, CommandErrors.SPOperation.UpdateItem));
                }
            }
            finally
            {
                Elnerex.ComUtilities.Release(parentMapPart);
            }

        }
        
        /// <summary>
        /// Adds a refresh timer for every document the application has open, releasing each
        /// document's reference once its timer is created.
        /// </summary>
        public void AddOpenMapsToPeriodicRefresh()
        {
            if (!_refreshEnabled)
            {
                return;
            }
            foreach (Document aDoc in MMAppContext.Instance.MMApp.AllDocuments)
            {
                try
                {
                    AddToPeriodicRefresh(MMUtils.GetMapIdentifier(aDoc));
                }
                finally
                {
                    ComUtilities.Release(aDoc);
                }
            }
        }

        #region timer ticks

        /// <summary>
        /// Tick of a per-map refresh timer whose Tag holds the map identifier. The map's waiting
        /// entries are dropped first because the full refresh that follows, with skipBusy true,
        /// checks each part again and re-adds any that are still busy. Errors are shown to the
        /// user.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                reportRefreshActivity("MAP REFRESH TIMER TICK.");
                string mapIdentifier = (sender as Timer).Tag.ToString();
                RemoveMapItemsFromWaitingList(mapIdentifier);

                reportRefreshActivity("Refresh Timer tick for map GUID '" + mapIdentifier + ",.  Calling map refresh.");
                RefreshMap(mapIdentifier, true);
            }
            catch (Exception ex)
            {
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_PeriodicMapRefresh, ex.Message));
            }
        }

        /// <summary>
        /// Adds a key only once; a repeat call just rechecks the waiting-list timer, which runs
        /// while the list has entries.
        /// </summary>
        private void addToRefreshWaitingList(string qualifiedTopicGuid)
        {
            reportRefreshActivity("Adding topic to refresh waiting list.  qualifiedKey = '" + qualifiedTopicGuid + "'.");
            if (!_refreshWaitingList.Contains(qualifiedTopicGuid))
            {
                _refreshWaitingList.Add(qualifiedTopicGuid);
            }
            updateWaitingListTimerState();
        }

        /// <summary>
        /// Builds the timer that sweeps idle entries off the busy list, with its interval from
        /// settings; it starts stopped, and updateIsBusyTimerState starts it when the list gains
        /// entries.
        /// </summary>
        private void createBusyCheckTimer()
        {
            reportRefreshActivity("Creating BusyCheck Timer");
            _isBusyTimer = new Timer();
            _isBusyTimer.Interval = Settings.Default.PeriodicRefreshIsBusyInterval;
            _isBusyTimer.Tick += new EventHandler(_busyCheckTimer_Tick);
            _isBusyTimer.Enabled = false;
            reportRefreshActivity("BusyCheck Timer created.");
        }

        /// <summary>
        /// Builds the timer that polls the refresh waiting list, with its interval from settings;
        /// it starts stopped and is started by updateWaitingListTimerState.
        /// </summary>
        private void createWaitingListTimer()
        {
            reportRefreshActivity("Creating Refresh WaitingList Timer");
            _waitingListTimer = new Timer();
            _waitingListTimer.Interval = Settings.Default.PeriodicRefreshWaitingListInterval;
            _waitingListTimer.Tick += new EventHandler(_refreshWaitingListTimer_Tick);
            _waitingListTimer.Enabled = false;
            reportRefreshActivity("Refresh WaitingList Timer Created.");
        }

        private void _busyCheckTimer_Tick(object sender, EventArgs e)
        {
            reportRefreshActivity("BUSY TIMER TICK");
            removeIdleTopics();
        }

        /// <summary>
        /// True when the exact key is on the busy list; false whenever the list is null, as after
        /// DisablePeriodicRefresh.
        /// </summary>
        private bool isMapPartBusy(string qualifiedTopicKey)
        {
            if (_busySPAIMapParts == null)
            {
                return false;
            }
            return _busySPAIMapParts.ContainsKey(qualifiedTopicKey);
        }

        /// <summary>
        /// Expires busy entries whose stamp is older than the PeriodicRefreshNotBusyIdleTime
        /// setting, in milliseconds. Example: with a setting of 5000, an entry stamped 6 s ago is
        /// removed and one stamped 3 s ago stays. Indexes run from the end so removals do not shift
        /// unvisited entries, and the timer stops once the list is empty.
        /// </summary>
        private void removeIdleTopics()
        {
            reportRefreshActivity("Updating Busy List - Seeing which items are no longer busy.");
            if (_busySPAIMapParts != null && _busySPAIMapParts.Count > 0)
            {
                for (int i = (_busySPAIMapParts.Count - 1); i > -1; i--)
                {
                    string keyTopic = _busySPAIMapParts.Keys[i];
                    DateTime activityTime = _busySPAIMapParts[keyTopic];
                    if (DateTime.Now.Subtract(activityTime).TotalMilliseconds > Convert.ToDouble(Settings.Default.PeriodicRefreshNotBusyIdleTime))
                    {
                        reportRefreshActivity("Item no longer busy.  Key = " + keyTopic);
                        _busySPAIMapParts.Remove(keyTopic);
                    }

                }

            }
            updateIsBusyTimerState();
        }

        /// <summary>
        /// Keeps the busy timer running only while the busy list has entries: it is started if not
        /// already enabled when the list is non-empty, and stopped when the list is empty.
        /// </summary>
        private void updateIsBusyTimerState()
        {
            if (_busySPAIMapParts.Count > 0)
            {
                if (!_isBusyTimer.Enabled)
                {
                    reportRefreshActivity("Starting busy timer");
                    _isBusyTimer.Enabled= true;
                    _isBusyTimer.Start();
                }
            }
            else
            {
                reportRefreshActivity("Stopping busy timer");
                _isBusyTimer.Stop();
                _isBusyTimer.Enabled = false;
            }

        }

        /// <summary>
        /// Same rule as updateIsBusyTimerState, applied to the refresh waiting list and its timer.
        /// </summary>
        private void updateWaitingListTimerState()
        {
            if (_refreshWaitingList.Count > 0)
            {
                if (!_waitingListTimer.Enabled)
                {
                    reportRefreshActivity("Starting waiting list timer");
                    _waitingListTimer.Enabled = true;
                    _waitingListTimer .Start();
                }
            }
            else
            {
                reportRefreshActivity("Stopping waiting list timer");
                _waitingListTimer.Stop();
                _waitingListTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Stamps a key with the current time. An existing entry is removed first because
        /// SortedList.Add throws on a duplicate key; the effect is to restart that key's idle
        /// period.
        /// </summary>
        private void addToBusyList(string qualifiedKey)
        {
            if (_busySPAIMapParts.ContainsKey(qualifiedKey))
            {
                _busySPAIMapParts.Remove(qualifiedKey);
            }
            DateTime activityTime = DateTime.Now;
            _busySPAIMapParts.Add(qualifiedKey, activityTime);

            updateIsBusyTimerState();
        }

        /// <summary>
        /// Polls the refresh waiting list: each entry no longer on the busy list is sent to
        /// AddSyncToQueue with its current title and then removed, while busy entries stay for the
        /// next tick. Removal happens after the loop because the list cannot change during foreach,
        /// and the timer stops once the list is empty.
        /// </summary>
        private void _refreshWaitingListTimer_Tick(object sender, EventArgs e)
        {
            reportRefreshActivity("WAITING LIST TIMER TICK");
            List<string> idsToRemove = new List<string>();
            foreach (string item in _refreshWaitingList)
            {
                reportRefreshActivity("Checking to see if ID '" + item + "' is busy.");
                if (isMapPartBusy(item))
                {
                    reportRefreshActivity("It is busy.");
                }
                else
                {
                    reportRefreshActivity("It is not busy.");
                    string mapID = "";
                    string topicID = "";
                    CommandErrors.SPOperation operation = CommandErrors.SPOperation.Unknown;
                    ParseQualifiedTopicKey(item, out mapID, out topicID, out operation);
                    reportRefreshActivity("Adding to Sync Queue."); 
                    string topicName = MMTopic.GetTopicTitle(mapID, topicID);
                    SyncManager.Instance.AddSyncToQueue(mapID, topicID, topicName, null);
                    idsToRemove.Add(item);
                }
            }
            foreach (string topicToRemove in idsToRemove)
            {
                reportRefreshActivity("Removing '" + topicToRemove + "' from waiting list.");
                if (_refreshWaitingList.Contains(topicToRemove))
                {
                    _refreshWaitingList.Remove(topicToRemove);
                }
            }
            updateWaitingListTimerState();
        }

        /// <summary>
        /// Creates and starts a per-map refresh timer using the PeriodicRefreshInterval setting. An
        /// existing timer for the map is removed first through RemoveFromPeriodicRefresh, which
        /// also clears that map's busy and waiting entries, so SortedList.Add does not meet a
        /// duplicate key. The Tag carries the map identifier to refreshTimer_Tick.
        /// </summary>
        private void createRefreshTimer(string mapIdentifier)
        {
            reportRefreshActivity("Creating refresh timer for map '" + mapIdentifier + "'.");
            if (_periodicRefreshTimers.ContainsKey(mapIdentifier))
            {
                reportRefreshActivity("RefreshTimer already exists for '" + mapIdentifier + "'.  Removing the existing timer.");
                RemoveFromPeriodicRefresh(mapIdentifier);
            }
            Timer refreshTimer = new Timer();
            refreshTimer.Interval= Settings.Default.PeriodicRefreshInterval;
            reportRefreshActivity("Map Refresh timer interval is '" + refreshTimer.Interval.ToString() + "'.");
            refreshTimer.Tag = mapIdentifier;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            reportRefreshActivity("Enabling timer for map '" + mapIdentifier + "'.");
            refreshTimer.Enabled = true;
            refreshTimer.Start();
            _periodicRefreshTimers.Add(refreshTimer.Tag.ToString(), refreshTimer);
        }

        /// <summary>
        /// All refresh tracing goes through Utils.DebugWriteLine with a common prefix.
        /// </summary>
        private void reportRefreshActivity(string message)
        {
            Utils.DebugWriteLine ("REFRESH:   " + message);
        }
        #endregion

        /// <summary>
        /// Add path of RefreshMapDelayed: the new timer starts at once with the 600 ms interval and
        /// the map identifier in Tag. On a tick, only the handler that wins TryRemove on
        /// _delayedRefreshTimers retires the timer, refreshes the map and runs the queue with
        /// Start.
        /// </summary>
        private Timer createMapRefreshDelayedTimer(string mapId)
        {
            Timer t = new Timer { Interval = c_delayedRefreshInterval, Tag = mapId };

            t.Tick += new EventHandler((obj, args) =>
            {
                Timer timer = obj as Timer;
                string mapidentifier = timer?.Tag.ToString();
                if (!string.IsNullOrEmpty(mapidentifier) && this._delayedRefreshTimers.TryRemove(mapidentifier, out timer))
                {
                    timer.Tag = null;
                    // dispose
                    timer.Dispose();
                    // skipBusy is false here, so a debounced refresh syncs map parts even when
                    // they are on the busy list.
                    RefreshMap(mapidentifier, false);
                    this.Start();
                }
            });
            t.Start();

            return t;
        }

        /// <summary>
        /// Update path of RefreshMapDelayed: stopping and starting resets the countdown to a full
        /// interval. A timer whose Tag is null has been retired by disposal or removal and is left
        /// stopped.
        /// </summary>
        internal static Timer updateMapRefreshDelayedTimer(string mapId, Timer timer)
        {
            timer.Stop();
            if (timer.Tag != null)
            {
                timer.Start();
            }

            return timer;
        }
        #endregion
        #endregion

        #region nested types
        /// <summary>
        /// One parked item update: the map and topic it belongs to, its title, and the tracking
        /// properties to send. Its properties are get-only, so merges go through the
        /// TrackingProperties object rather than replacing the struct.
        /// </summary>
        struct ItemToUpdate
        {
            public ItemToUpdate(string mapIdentifier, string topicGuid, string topicName, TrackingBiDireactionalProperties trackingProperties)
            {
                MapIdentifier = mapIdentifier;
                TopicGuid = topicGuid;
                TopicName = topicName;
                TrackingProperties = trackingProperties;

            }

            public string MapIdentifier { get; }
            public string TopicGuid { get; }
            public string TopicName { get; }
            public TrackingBiDireactionalProperties TrackingProperties { get; }
        }
        #endregion
    }

}
