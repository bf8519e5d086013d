/*
 * Refreshes one map part topic from the sync definition stored on it: it checks the definition,
 * runs a nested SPSynchronizer, then removes stale topics or summarizes the result. startExecution
 * first runs initializeSynchronizer, which loads the definition, repairs site connections, loads
 * groupings, marks the topic busy and takes a snapshot of its current child topics. Only if every
 * step succeeds does it create and execute the SPSynchronizer. When that child finishes, its
 * handler calls finishRefresh, which either passes the work to handleTopicDeletions or goes
 * straight to summarizeRefresh. The map part topic is looked up again by map identifier and GUID
 * whenever it is needed and is released after use. _refreshContext carries the definition,
 * groupings, target topic and snapshot from one step to the next.
 */
using System;
using System.Collections.Generic;
using TelmeTro.Properties;
using TelmeTro.Data;
using TelmeTro.SiteConnections;
using TelmeTro.MMHelpers;
using DraraVan.Connectors;
using Elnerex.MindManager.Interop;
using Elnerex;
using DraraVan.Columns;
using SPMMHelpers = TelmeTro.MMHelpers;

namespace TelmeTro.Commands
{
   public partial class MapPartSynchronizer : SPCommandQueue
   {
      /// <summary>
      /// Identifier passed to MMUtils.GetMap to find the map that holds the map part.
      /// </summary>
      private string _mapIdentifier = string.Empty;
      /// <summary>
      /// GUID of the map part topic inside that map. startExecution sets it to null after a failed
      /// start so that finishRefresh does not run a second time.
      /// </summary>
      private string _spaiMapPartGuid = null;
      private SPSynchronizer _spSynchronizer = null;
      /// <summary>
      /// Set by prepareMapPart; it decides where CollapseTopics comes from.
      /// </summary>
      private bool _firstRefresh = false;
      /// <summary>
      /// State shared by every step and handed to the SPSynchronizer: sync definition, groupings,
      /// target topic, original topic snapshot and collapse flag.
      /// </summary>
      private MMRefreshContext _refreshContext = null;
      /// <summary>
      /// Released in dispose, and its Cancelled flag is read when deletions finish.
      /// </summary>
      private TopicDeleteQueue _topicDeletions = null;

      /// <summary>
      /// The target topic is resolved here, so map and topic lookups, with their reporter messages
      /// and errors, already happen when the command is built.
      /// </summary>
      public MapPartSynchronizer(string mapIdentifier, string mapPartGuid, string key, string mapPartTitle, string reporterKeyPath, ref CommandErrors errors) :
         base(reporterKeyPath, ref errors)
      {
         _logCmdNamd = "MPSYNC";

         _key = key;
         _spaiMapPartGuid = mapPartGuid;
         _mapIdentifier = mapIdentifier;
         _commandName = Utils.StringFormat(TelmeTro.Operation_RefreshMapPart, "'" + mapPartTitle + "'");
         _operation = CommandErrors.SPOperation.RefreshMapPart;
         _refreshContext = new MMRefreshContext();
         _refreshContext.TargetTopic = getMapPart();
      }

      public MMRefreshContext RefreshContext
      {
         get { return _refreshContext; }
         set { _refreshContext = value; }
      }

      /// <summary>
      /// Cancels the child synchronizer first so it stops working, then the base queue, then still
      /// summarizes the map part. dispose runs in finally even if summarizing throws. The result is
      /// false if the base cancel refuses or any step throws.
      /// </summary>
      protected override bool cancelOperation()
      {
         bool success = true;

         try
         {
            _spSynchronizer?.Cancel();

            if (!base.cancelOperation())
               success = false;

            summarizeRefresh();

         }
         catch
         {
            success = false;
         }
         finally
         {
            dispose();
         }

         return success;
      }


      /// <summary>
      /// Both children are null-conditional because initialization can fail before
      /// createSPSynchronizer runs. Exceptions here are only logged, so disposal never fails the
      /// command.
      /// </summary>
      protected override void dispose()
      {
         try
         {
            base.dispose();

            _spSynchronizer?.Dispose();
            
            _topicDeletions?.Dispose();
        }
         catch (Exception ex)
         {
            Logging.LogException(ex, "Error disposing Bump Synchronizer");
         }
      }

      /// <summary>
      /// Returns true only when initialization succeeds and the child synchronizer is created and
      /// started. Completion is reported later through spSynchronizer_ExecutionFinished.
      /// </summary>
      protected override bool startExecution()
      {
         bool success = false;

         base.startExecution();

         try
         {
            success = initializeSynchronizer();

            if (success)
               success = createSPSynchronizer();

            // Let's check  if success is false again.  It could have been set to false in createSPSynchronizer.
            if (!success)
            {
               reportMessage("Synchronizer initialization unsuccessful.    Skipping item retrieval.  Updating map part with failure details.", ReporterMessageType.Error);

               if (_spaiMapPartGuid != null)
               {
                  finishRefresh();
                  _spaiMapPartGuid = null; // We don't want to finish the refresh again if this gets called again.
               }
               else  // _spaiMapPartGuid is null when we're not in the context of refreshing a map part.  In cases where refreshes are called for a tag group or list, we don't want to call finishRefresh.  
                  handleError(string.Empty);
            }
         }
         catch (Exception ex)
         {
            success = false;
            handleException(ex, string.Empty);
         }
         return success;
      }


      /// <summary>
      /// The order matters. The definition must be loaded before the SiteExplorer check, connection
      /// validation and groupings, all of which read it. prepareMapPart resets _errors before the
      /// topic snapshot is taken. The first failing step stops the chain and returns false.
      /// </summary>
      private bool initializeSynchronizer()
      {
         try
         {
            if (!getSyncDefinition())
               return false;

            // Setting _cancelled makes the failure path in startExecution end in summarizeRefresh
            // rather than in deletions, as long as no errors were recorded.
            if (_refreshContext.SyncDef.SyncDefType == SyncDefinitionType.SiteExplorer) // nothing to do for site explorer
            {
               _cancelled = true;
               return false;
            }

            if (!validateSiteConnections(_refreshContext.SyncDef, getMapPart()))
               return false;

            if (!getGroupings())
               return false;

            if (!prepareMapPart())
               return false;

            if (!getOriginalTopicSet())
               return false;

            return true;
         }
         catch (Exception ex)
         {
            handleException(ex, string.Empty);
            return false;
         }
      }

      /// <summary>
      /// Records the child topics under the map part before synchronizing. finishRefresh deletes
      /// only when this snapshot holds at least one entry.
      /// </summary>
      private bool getOriginalTopicSet()
      {
         bool success = true;

         try
         {
            _refreshContext.TargetTopic = getMapPart();
            _refreshContext.OriginalTopicSet = MMUtils.CreateSPTopicLists(getMapPart());
         }
         catch (Exception ex)
         {
            Logging.LogException(ex);
            success = false;
         }

         return success;
      }


      /// <summary>
      /// Builds the child synchronizer with a reporter key nested under this command, so its
      /// messages appear beneath this one.
      /// </summary>
      private bool createSPSynchronizer()
      {
         bool success = true;
         Topic mapPartTopic = null;

         try
         {
            mapPartTopic = getMapPart();

            reportMessage("Creating SPSynchronizer.", ReporterMessageType.Standard);

            string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
            _spSynchronizer = new SPSynchronizer(_refreshContext, Key, mapPartTopic.Title.Text, cmdReporterKeyPath, ref _errors);
            // Subscribed before Execute so that a completion raised during Execute is not missed.
            _spSynchronizer.ExecutionFinished += spSynchronizer_ExecutionFinished;

            reportMessage("Executing SPSynchronizer");
            _spSynchronizer.Execute();
         }
         catch (Exception ex)
         {
            handleException(ex, TelmeTro.ErrMsg_RetrievingSPItems);
            success = false;
         }
         finally
         {
            // Only the local reference is released; the SPSynchronizer received just the title
            // text, and the context keeps its own TargetTopic.
            ComUtilities.Release(mapPartTopic);
            mapPartTopic = null;
         }
         return success;
      }

      /// <summary>
      /// Copies the child's cancel flag so that finishRefresh chooses a summary over deletions.
      /// Afterwards it releases and clears the context's target topic.
      /// </summary>
      private void spSynchronizer_ExecutionFinished(object Sender)
      {
         _cancelled = _spSynchronizer.Cancelled;
         finishRefresh();

         if (_refreshContext != null)
         {
            if (_refreshContext.TargetTopic != null)
            {
               ComUtilities.Release(_refreshContext.TargetTopic);
               _refreshContext.TargetTopic = null;
            }
         }
      }

      /// <summary>
      /// Deletes topics only when no errors were recorded, the run was not cancelled and the
      /// snapshot is non-empty. Every other case summarizes directly. Example: on a first refresh
      /// of an empty map part, OriginalTopicSet.Count is 0, so summarizeRefresh runs.
      /// </summary>
      private void finishRefresh()
      {
         try
         {
            if ((_errors == null) || (_errors.Items.Count == 0))
            {
               if (_cancelled == false)
               {
                  if ((_refreshContext.OriginalTopicSet != null) && (_refreshContext.OriginalTopicSet.Count > 0))
                  {
                    // For SharePointSearch definitions, empty child topics are kept (false); every
                    // other definition type passes true.
                    bool deleteEmptyChildren = (_refreshContext.SyncDef.SyncDefType != SyncDefinitionType.SharePointSearch);
                    handleTopicDeletions(deleteEmptyChildren);
                  }
                  else
                     summarizeRefresh();
               }
               else
                  summarizeRefresh();
            }
            else
               summarizeRefresh();
         }
         catch (Exception exc)
         {
            handleException(exc, string.Empty);
         }

      }

      /// <summary>
      /// A cancelled deletion run ends the command as Cancelled without a summary; a completed run
      /// summarizes.
      /// </summary>
      private void topicDeletions_ExecutionFinished(object Sender)
      {
         try
         {
            if (_topicDeletions.Cancelled)
               endExecution(CommandResult.Cancelled);
            else
               summarizeRefresh();
         }
         catch (Exception ex)
         {
            handleError(ex.Message);
         }
      }

      /// <summary>
      /// Returns null, after reporting an error, when the map is not found or the lookup throws.
      /// </summary>
      private IDocument getMap()
      {
         IDocument selectedMap = null;

         try
         {
            reportMessage("Getting Map");
            reportMessage("SPAI Map Part Map identifier is " + _mapIdentifier);

            selectedMap = MMUtils.GetMap(_mapIdentifier);

            if (selectedMap == null)
            {
               reportError("Could not find the map '" + _mapIdentifier + "'", string.Empty);
            }
         }
         catch (Exception ex)
         {
            handleException(ex, TelmeTro.ErrMsgDetails_CantGetMap);
         }

         return selectedMap;
      }
      
      /// <summary>
      /// The map reference is released in finally. The returned topic belongs to the caller, who
      /// releases it with ComUtilities.Release.
      /// </summary>
      private Topic getMapPart()
      {
         IDocument selectedMap = null;

         Topic spaiMapPartTopic = null;

         try
         {
            selectedMap = getMap();

            reportMessage("Getting SPAI Map Part Topic");
            reportMessage("SPAI Topic Guid is " + _spaiMapPartGuid);

            spaiMapPartTopic = MMUtils.FindTopicByGuid(selectedMap, _spaiMapPartGuid);
         }
         catch (Exception ex)
         {
            handleException(ex, TelmeTro.ErrMsgDetails_CantGetMapPart);
         }
         finally
         {
            ComUtilities.Release(selectedMap);
            selectedMap = null;
         }
         return spaiMapPartTopic;
      }

      /// <summary>
      /// A definition that loads as null counts as failure and is reported using the application
      /// name.
      /// </summary>
      private bool getSyncDefinition()
      {
         Topic spaiMapPartTopic = null;
         bool success = true;

         try
         {
            spaiMapPartTopic = getMapPart();

            reportMessage("Getting Map Part Definition");
            _refreshContext.SyncDef = MMUtils.GetSyncDefinition(spaiMapPartTopic);

            if (_refreshContext.SyncDef == null)
            {
               reportError(Utils.GetAppName() + " settings could not be loaded for the selected topic.", string.Empty);
               success = false;
            }
         }
         catch (Exception ex)
         {
            success = false;
            handleException(ex, TelmeTro.ErrMsgDetails_CantGetMapPartDefinition);
         }
         finally
         {
            ComUtilities.Release(spaiMapPartTopic);
            spaiMapPartTopic = null;
         }

         return success;
      }

      /// <summary>
      /// The predefined grouping set is chosen by the definition's SyncDefType.
      /// </summary>
      private bool getGroupings()
      {
         bool success = true;

         try
         {
            reportMessage("Getting applicable topic groupings.");
            _refreshContext.SyncGroupings = GroupingManager.GetPreDefinedGroupingSet(_refreshContext.SyncDef.SyncDefType);
         }
         catch (Exception ex)
         {
            success = false;
            handleException(ex, TelmeTro.ErrMsgDetails_CantGetGroupings);
         }

         return success;
      }

      /// <summary>
      /// Clears the old error details on the topic and replaces _errors with a fresh CommandErrors,
      /// so the error count checked in finishRefresh covers only this refresh. It then shows the
      /// topic as Busy.
      /// </summary>
      private bool prepareMapPart()
      {
         Topic spaiMapPartTopic = null;
         bool success = true;

         try
         {
            spaiMapPartTopic = getMapPart();

            SPMMHelpers.MMTopic.ClearErrorDetails(spaiMapPartTopic);

            _errors = new CommandErrors();

            SPMMHelpers.TopicVariation.SetVariation(spaiMapPartTopic, MMUtils.SPMapPartVariation.Busy);

            // On a first refresh the CollapseNewMapParts setting applies. Later refreshes keep the
            // topic's current collapsed state, so a map part the user expanded stays expanded.
            _firstRefresh = (SPMMHelpers.MMTopic.IsNotFirstRefresh(spaiMapPartTopic) == false);

            if (_firstRefresh)
               _refreshContext.CollapseTopics = Settings.Default.CollapseNewMapParts;
            else
               _refreshContext.CollapseTopics = spaiMapPartTopic.Collapsed;
         }
         catch (Exception ex)
         {
            success = false;
            handleException(ex, string.Empty);
         }
         finally
         {
            ComUtilities.Release(spaiMapPartTopic);
            spaiMapPartTopic = null;
         }

         return success;
      }

      /// <summary>
      /// Makes the site connections stored in the definition match the application's connections,
      /// saves the definition on the topic if anything changed, and fails when no connection is
      /// left.
      /// </summary>
      private bool validateSiteConnections(SyncDefinition syncDef, Topic spaiMapPartTopic)
      {
         bool success = true;

         try
         {
            bool haveNonMatchingGuid = false;
            bool haveInvalidConnection = false;
            bool syncDefUpdateNeeded = false;

            List<SPSiteConnection> connectionsToUpdate = new List<SPSiteConnection>();
            List<SPSiteConnection> connectionsToAdd = new List<SPSiteConnection>();
            List<SPSiteConnection> repairedConnections = new List<SPSiteConnection>();

            foreach (SPSiteConnection connection in syncDef.SiteConnections.Items)
            {
               // Example: the definition holds key K and the application also has K but with
               // different settings. K goes into repairedConnections and is later replaced by the
               // application's copy.
               if (AppSiteConnections.Connections.ContainsSiteConnectionKey(connection.Key))
               {
                  if (AppSiteConnections.Connections.GetSiteConnection(connection.Key).Equals(connection) == false)
                     repairedConnections.Add(connection);
               }
               else
               {
                  // Unknown key: the application's connection with the same SiteUrl, if there is
                  // one, is used in its place.
                  SPSiteConnection newConnection = AppSiteConnections.Connections.GetSiteConnectionByUrl(connection.SiteUrl);

                  if (newConnection != null)
                  {
                     connectionsToAdd.Add(connection);
                     repairedConnections.Add(newConnection);
                  }
                  else
                  {
                     if (haveNonMatchingGuid == false)
                        haveNonMatchingGuid = true;

                     if (haveInvalidConnection)
                     {
                        connectionsToUpdate.Add(connection);
                     }
                     else
                        connectionsToAdd.Add(connection);
                  }
               }
            }

            foreach (SPSiteConnection scToUpdate in connectionsToUpdate)
            {
               AppSiteConnections.Connections.AddSiteConnection(scToUpdate, true);
            }


            // Each repaired connection removes any stored entry with the same key and stores the
            // application's connection under that key.
            foreach (SPSiteConnection repairedConnection in repairedConnections)
            {
               syncDefUpdateNeeded = true;
               string txt = "The site connection stored with the Sync Definition has been changed.  Updating the definitions Site Connection.";
               reportMessage(txt);

               if (syncDef.SiteConnections.ContainsSiteConnectionKey(repairedConnection.Key))
                  syncDef.SiteConnections.Remove(repairedConnection.Key);

               syncDef.SiteConnections.AddSiteConnection(AppSiteConnections.Connections.GetSiteConnection(repairedConnection.Key), true);

            }

            // The definition is stored on the topic only after a change, and the site connections
            // property is refreshed only if storing succeeded.
            if (syncDefUpdateNeeded)
            {
               success = SyncDefinition.StoreWithTopic(spaiMapPartTopic, syncDef, true);

               if (success)
                  MMUtils.SetSiteConnectionsProperty(syncDef, spaiMapPartTopic);
            }

            // An empty connection list fails validation whatever happened earlier.
            if (syncDef.SiteConnections.Items.Count == 0)
            {
               success = false;
               handleError(Utils.StringFormat(TelmeTro.ErrMsg_NoSiteConnections, spaiMapPartTopic.Title.Text), _spContext, true, false);
            }

         }
         catch (Exception ex)
         {
            handleException(ex, string.Empty);
            success = false;
         }

         return success;

      }

      /// <summary>
      /// Shows the exception to the user, then records an error whose message joins the general
      /// refresh text, the caller's details and the exception message.
      /// </summary>
      private void handleException(Exception ex, string details)
      {
         string mapPartHeadingItemName = string.Empty;
         Topic spaiMapPartTopic = null;

         if (spaiMapPartTopic == null)
         {
            UIMessaging.ShowEx(ex, TelmeTro.ErrMsg_RefreshingMapPartGeneral);
            // Recorded without ending the command, so finishRefresh skips the deletions and the
            // finisher still ends it after the map part is summarized.
            handleError(TelmeTro.ErrMsg_RefreshingMapPartGeneral + details + ex.Message, _spContext, false, false);
         }
         else
         {
            mapPartHeadingItemName = spaiMapPartTopic.Title.Text;
            string errorMessage = Utils.StringFormat(TelmeTro.ErrMsg_RefreshingMapPart, mapPartHeadingItemName) + details + ex.Message;
            handleError(errorMessage, _spContext, true, false);
            ComUtilities.Release(spaiMapPartTopic);
            spaiMapPartTopic = null;
         }
      }
   }
}
