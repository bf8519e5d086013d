/*
 * Loads a SharePoint site's lists, members and groups as a chain of asynchronous steps.
 * SPConnector first tests the connection. GetLists, GetMembersFromSiteCollection and GetGroups
 * follow, each started from the previous step's completion handler. A failure at any step stops
 * the chain through handleError. The command ends as Successful only after GetGroups succeeds.
 * Each handler unsubscribes itself, and disconnectGalvomex removes any that remain.
 */
using TelmeTro.Data;
using DraraVan.Connectors;
using TelmeTro.Properties;

namespace TelmeTro.Commands
{
   public class SPListsRetriever : SPCommand
   {
      private Site _spSite;
      private SPConnector _spConnector;
      private bool _includeSubSites;

      /// <summary>
      /// The site reports through the sub-reporter only when one exists.
      /// </summary>
      public SPListsRetriever(DraraVan.Connectors.Site spSite)
      {
         _logCmdNamd = "LISTRET";

         _spSite = spSite;

         if (_galvomexSubReporter != null)
            _spSite.ActivityReporter = _galvomexSubReporter;

         _spContext = new SharePointContext(_spSite);
         _commandName = Utils.StringFormat(TelmeTro.Operation_GetSiteLists, (_spSite).DisplayName);
         _operation = CommandErrors.SPOperation.GetLists;
      }

      public Site Site
      {
         get { return _spSite; }
      }

      public bool IncludeSubSites
      {
         get { return _includeSubSites; }
         set { _includeSubSites = value; }
      }

      /// <summary>
      /// Returns the result of starting the connector; the lists are requested only after it
      /// reports success.
      /// </summary>
      protected override bool startExecution()
      {
         try
         {
            base.startExecution();

            string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
            // The reporter key path nests the connector's messages under this command. It shares
            // this command's error collection by reference.
            _spConnector = new SPConnector(_spSite, cmdReporterKeyPath, ref _errors);

            _spConnector.ExecutionFinished += _spConnector_ExecutionFinished;
            Utils.DebugWriteLine("TSTCONN - in SPlistretriever.  Callling spConnector.execute");
            return _spConnector.Execute();
         }
         catch (System.Exception ex)
         {
            handleError(CommandErrors.ErrorCode.Unknown, ex.Message, null, true, false);
            return false;
         }
      }

      /// <summary>
      /// _spConnector is null-conditional because startExecution may never have created it.
      /// Exceptions are only logged.
      /// </summary>
      protected override void dispose()
      {
         try
         {
            base.dispose();
            _spConnector?.Dispose();
            _spConnector = null;
         }
         catch (System.Exception ex)
         {
            Logging.LogException(ex, "Error disposing Lists Retriever");
         }
      }

 
      /// <summary>
      /// Removes all three site handlers, since the chain can stop at any step with one still
      /// attached.
      /// </summary>
      protected override void disconnectGalvomex()
      {
         if (_spSite != null)
         {
            _spSite.GetListsCompleted -= _spSite_GetListsCompleted;
            _spSite.GetMembersCompleted -= _spSite_GetMembersCompleted;
            _spSite.GetGroupsCompleted -= _spSite_GetGroupsCompleted;
            _spSite = null;
         }
      }

      #region Event Handlers
      /// <summary>
      /// A cancelled connection ends the command as Cancelled. A failed one reports that it could
      /// not connect. Success starts GetLists.
      /// </summary>
      private void _spConnector_ExecutionFinished(object sender)
      {
         try
         {
            _spConnector.ExecutionFinished -= _spConnector_ExecutionFinished;
            
            if (_spConnector.Cancelled)
               endExecution(CommandResult.Cancelled);
            else if (_spConnector.Success == false)
            {
               handleError(TelmeTro.ErrMsgDetails_UnableToConnect);
            }
            else
            {
               updateMessage("testconnection", "Site Test Connection Successful", true);
               reportMessage("getlists", "Calling GetLists", true);
               _spSite.GetListsCompleted += _spSite_GetListsCompleted;
               _spSite.GetLists();
            }
         }
         catch (System.Exception ex)
         {
            handleError(CommandErrors.ErrorCode.Unknown, ex.Message, null, true, false);
         }
      }

      /// <summary>
      /// On success, requests members from the site collection; on failure, reports the site's
      /// message and stops.
      /// </summary>
      void _spSite_GetListsCompleted(object sender)
      {
         try
         {
            _spSite.GetListsCompleted -= _spSite_GetListsCompleted;

            if (_spSite.Success == false)
            {
               updateMessage("getlists", "SharePoint GetLists Unsuccessful", ReporterMessageType.Error, true, false);
               reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "getlists"), "error", _spSite.Message, ReporterMessageType.Error, false);
               handleError(CommandErrors.SPOperation.GetLists, CommandErrors.ErrorCode.Unknown, "", _spContext, null, true, false);
               return;
            }
            else
            {
               updateMessage("getlists", "SharePoint GetLists Successful", true);
               reportMessage("getmembers", "Calling GetMembers", true);
               _spSite.GetMembersCompleted += _spSite_GetMembersCompleted;
               _spSite.GetMembersFromSiteCollection();
            }
         }
         catch (System.Exception ex)
         {
            handleError(CommandErrors.ErrorCode.Unknown, ex.Message, null, true, false);
         }
      }

      /// <summary>
      /// On success, requests the groups; on failure, reports and stops before the groups are read.
      /// </summary>
      void _spSite_GetMembersCompleted(object sender)
      {
         try
         {
            _spSite.GetMembersCompleted -= _spSite_GetMembersCompleted;

            if (_spSite.Success == false)
            {
               updateMessage("getmembers", "SharePoint GetMembers Unsuccessful", ReporterMessageType.Error, true, false);
               reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "getmembers"), "error", _spSite.Message, ReporterMessageType.Error, false);
               handleError(CommandErrors.SPOperation.GetMembers, CommandErrors.ErrorCode.Unknown, "", _spContext, null, true, false);
               return;
            }
            else
            {
               updateMessage("getmembers", "SharePoint GetMembers Successful", true);
               reportMessage("getgroups", "Calling GetGroups", true);
               _spSite.GetGroupsCompleted += _spSite_GetGroupsCompleted;
               _spSite.GetGroups();
            }
         }
         catch (System.Exception ex)
         {
            handleError(CommandErrors.ErrorCode.Unknown, ex.Message, null, true, false);
         }
      }

      /// <summary>
      /// The last step: only here does the command end as Successful.
      /// </summary>
      void _spSite_GetGroupsCompleted(object sender)
      {
         try
         {
            _spSite.GetGroupsCompleted -= _spSite_GetGroupsCompleted;

            if (_spSite.Success == false)
            {
               updateMessage("getgroups", "SharePoint GetGroups Unsuccessful", ReporterMessageType.Error, true, false);
               reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "getgroups"), "error", _spSite.Message, ReporterMessageType.Error, false);
               handleError(CommandErrors.SPOperation.GetGroups, CommandErrors.ErrorCode.Unknown, "", _spContext, null, true, false);
               return;
            }
            else
            {
               updateMessage("getgroups", "SharePoint GetGroups Successful", true);
               endExecution(CommandResult.Successful);
            }
         }
         catch (System.Exception ex)
         {
            handleError(CommandErrors.ErrorCode.Unknown, ex.Message, null, true, false);
         }
      }
      #endregion

  }
}
