/*
 * Tests a connection to a SharePoint site as a command. startExecution records the attempt time,
 * subscribes to the site's TestConnectionCompleted event and calls TestConnection. A false return
 * is handled at once as cancelled or failed; otherwise the completion handler finishes the command
 * when the site raises the event. The handler updates the last attempt date, and on success the
 * last success date, both with the time taken at the start. A false return updates the attempt
 * date only when the site was not cancelled.
 */
using System;
using DraraVan.Connectors;
using DraraVan.Utilities;
using TelmeTro.SiteConnections;
using TelmeTro.Data;

namespace TelmeTro.Commands
{
    public class SPConnector : SPCommand
    {
        #region "Declarations"

        private Site _spSite;
        private DateTime _connectionAttemptDate;

        #endregion



        #region "Constructors"

        /// <summary>
        /// Routes the site's activity messages to the sub-reporter when one exists, and builds the
        /// SharePoint context and the command name from the site.
        /// </summary>
        public SPConnector(Site site, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            _logCmdNamd = "SPCONN";
            _spSite = site;
            if (_galvomexSubReporter != null)
            {
                _spSite.ActivityReporter = _galvomexSubReporter;
            }
            _spContext = new SharePointContext(site);
            _commandName = Utils.StringFormat(TelmeTro.Operation_TestConnection, _spSite.DisplayName);
            _operation = CommandErrors.SPOperation.TestConnection;
        }
        #endregion

        public Site Site
        {
            get
            {
                return _spSite;
            }
        }
        /// <summary>
        /// Subscribing before TestConnection lets the handler catch a completion raised during the
        /// call. Returns false when TestConnection returns false or an exception occurs, whatever
        /// the base call returned.
        /// </summary>
        protected override bool startExecution()
        {
            bool retVal = true;
            try
            {
                _connectionAttemptDate = DateTime.Now;

                base.startExecution();
                _spSite.TestConnectionCompleted += _spSite_TestConnectionCompleted;

                reportMessage("testconnection", "Calling Site.TestConnection", true);

                if (_spSite.TestConnection(Utils.ParentWindow) == false)
                {
                    retVal = false;
                    updateMessage("testconnection", "Site.TestConnection returned false", true);

                    if (_spSite.Cancelled)
                    {
                        reportMessage("Site operation cancelled.", ReporterMessageType.Cancelled);
                        endExecution(CommandResult.Cancelled);
                    }
                    else
                    {
                        reportMessage("Updating LastAttemptDate for site connection.", ReporterMessageType.Error);
                        AppSiteConnections.UpdateLastAttemptDate(SPUtils.GetSiteUriString(_spSite), _connectionAttemptDate);
                        reportMessage("Calling handleError.", ReporterMessageType.Error);
                        handleError(_spSite, null, true, false);
                    }
                }
            }
            catch (Exception exp)
            {
                handleError(CommandErrors.ErrorCode.Unknown, exp.Message);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Detaches the completion handler so the site no longer calls into this command, then
        /// drops the site reference.
        /// </summary>
        protected override void disconnectGalvomex()
        {
            if (_spSite != null)
            {
                _spSite.TestConnectionCompleted -= _spSite_TestConnectionCompleted;
            }

            _spSite = null;
        }

        /// <summary>
        /// Takes the site from sender. A connection flagged for renaming gets the site's display
        /// name only after an uncancelled, successful test.
        /// </summary>
        private void _spSite_TestConnectionCompleted(object sender)
        {

            try
            {
                _spSite = sender as Site;
                string uri = SPUtils.GetSiteUriString(_spSite);
                SPSiteConnection sc = AppSiteConnections.Connections.GetSiteConnectionByUrl(uri);

                if (sc != null && sc.UpdateNameOnNextConnection && _spSite.Cancelled == false && _spSite.Success == true)
                {
                    AppSiteConnections.UpdateSiteNames(sc, _spSite.DisplayName, false);
                }

                AppSiteConnections.UpdateLastAttemptDate(SPUtils.GetSiteUriString(_spSite), _connectionAttemptDate);


                if (_spSite.Cancelled)
                {
                    reportMessage("Site operation cancelled.", ReporterMessageType.Cancelled);
                    endExecution(CommandResult.Cancelled);
                }
                else if (_spSite.Success == false)
                {
                    string itemMsg = _spSite.Message;
                    updateMessage("testconnection", "SharePoint Test Connection Unsuccessful", ReporterMessageType.Error, true, false);
                    // The site's message is reported as an 'error' child under the nested
                    // 'testconnection' key, below the failure line written just above.
                    reportMessage(NestedActivityReporter.AppendKey(_fullReporterKey, "testconnection"), "error", _spSite.Message, ReporterMessageType.Error, false);
                    handleError(itemMsg);
                }
                else
                {
                    updateMessage("testconnection", "Site Test Connection Successful", true);
                    reportDetailsMsg("Updating LastSuccessDate for site connection.");
                    AppSiteConnections.UpdateLastSuccessDate(SPUtils.GetSiteUriString(_spSite), _connectionAttemptDate);
                    reportDetailsMsg("Calling endExecution.");
                    endExecution(CommandResult.Successful);
                }
            }
            catch (Exception exp)
            {
                handleError(CommandErrors.ErrorCode.Unknown, exp.Message);
            }
        }
    }
}
