using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelmeTro.Data;
using DraraVan.Connectors;

namespace TelmeTro.Commands
{
    public class SPMembersRetriever : SPCommand
    {
        private string _siteUrl = "";

        private Site _spSite = null;
        private BaseConnector.DraraVanSharePointCallback _getMembersCompleteHandler = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="siteUrl"></param>
        public SPMembersRetriever(string siteUrl)
        {
            // Setting SiteUrl replaces _spSite with a new Site built from the URL; an invalid URL
            // throws from the Uri constructor.
            _logCmdNamd = "MEMRET";

            SiteUrl = siteUrl;

            _spContext = new SharePointContext(_spSite);
            _getMembersCompleteHandler = new BaseConnector.DraraVanSharePointCallback(_spSite_GetMembersCompleted);
            _commandName = Utils.StringFormat(TelmeTro.Operation_RetrieveMembers, _spSite.DisplayName);
            _operation = CommandErrors.SPOperation.GetMembers;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spSite">Site containing user accounts to be captured</param>
        public SPMembersRetriever(Site spSite)
        {
            _logCmdNamd = "MEMRET";

            _spSite = spSite;

            _spContext = new SharePointContext(_spSite);

            // The handler is kept in a field so disconnectGalvomex can detach the same delegate
            // instance it attached.
            _getMembersCompleteHandler = new BaseConnector.DraraVanSharePointCallback(_spSite_GetMembersCompleted);
            _commandName = Utils.StringFormat(TelmeTro.Operation_RetrieveMembers, _spSite.DisplayName);
            _operation = CommandErrors.SPOperation.GetMembers;
        }

        /// <summary>
        /// Returns site to which user accounts retrieved in this command belong
        /// </summary>
        public Site SPSite
        {
            get { return _spSite; }
        }

        public string SiteUrl
        {
            get { return _siteUrl; }
            set
            {
                _siteUrl = value;
                // Every assignment builds a fresh Site, discarding any previously retrieved
                // members.
                createSite();
            }
        }

        /// <summary>
        /// Returns collection of Users retrieved by this command.  Note that user emails are the only fields guaranteed to be valid.
        /// </summary>
        public List<Member> Members
        {
            // Members is null until a site exists.
            get { return (_spSite == null ? null : _spSite.Members); }
        }

        /// <summary>
        /// Starts member (user account) retrieval operation using GALVOMEX.  Note that this work is performed asynchronously.
        /// </summary>
        protected override bool startExecution()
        {
            try
            {
                base.startExecution();

                // The handler is attached before the request is made, so a completion raised
                // during the call is not missed.
                _spSite.GetMembersCompleted += _getMembersCompleteHandler;

                // A false return marks the command cancelled, yet startExecution still returns
                // true because the exception path is the only failure signalled by the return
                // value.
                if (!_spSite.GetMembersFromSiteCollection())
                {
                    _cancelled = true;
                }

                return true;
            }
            catch (System.Exception errExc)
            {
                handleError(CommandErrors.ErrorCode.Unknown, errExc.Message, null, true, false);
                return false;
            }
        }


        /// <summary>
        /// Removes DraraVan event handlers and sets related GALVOMEX
        /// objects to to null to allow for garbage collection
        /// upon SPCommand instance disposal.
        /// </summary>
        protected override void disconnectGalvomex()
        {

            try
            {
                // Unsubscribing only when both objects exist lets this run more than once without
                // error.
                if (_spSite != null && _getMembersCompleteHandler != null)
                {
                    _spSite.GetMembersCompleted -= _getMembersCompleteHandler;
                }
                _spSite = null;
                _getMembersCompleteHandler = null;
            }
            catch (System.Exception exc)
            {
                Logging.LogException(exc, "Error disconnecting GALVOMEX in SPMembersRetriever");
            }

        }

        private void createSite()
        { //Note: by not passing a DraraVan SiteMapping the association between an MM Workspace and a SharePoint Site will not be updated.
            Uri u = new Uri(_siteUrl);
            _spSite = new Site(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, u);
        }

        /// <summary>
        /// Event handler invoked after completion of Get Site Members operation.  Dispatches error handling or
        /// continues work for successful Get Site Members operation.
        /// </summary>
        /// <param name="sender">Provides access to Site instance for which get members operation was requested</param>
        private void _spSite_GetMembersCompleted(object sender)
        {
            try
            {
                // If sender is not a Site, spSite is null and the Success check throws; the catch
                // then ends the command as Failed.
                Site spSite = sender as Site;

                if (!spSite.Success)
                {
                    // Command instance error handling (will raise MMCommandError event which results inr command result being failed)
                    handleError(CommandErrors.ErrorCode.Unknown, "", null, true, false);
                }
                else
                { // Operation completed successfully.
                    endExecution(CommandResult.Successful);
                }
            }
            catch (System.Exception errExc)
            {
                // Any exception while dispatching the result ends the command as Failed instead of
                // leaving it running.
                Logging.LogException(errExc, "Error getting Site members.");
                endExecution(CommandResult.Failed);
            }
        }
    }
}
