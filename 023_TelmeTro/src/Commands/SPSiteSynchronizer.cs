// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System;
using DraraVan.Connectors;
using TelmeTro.Data;

namespace TelmeTro.Commands
{
    /// <summary>
    /// Connects to a site (which proves the sign-in) and reads its member data, or, with
    /// GetSiteChildren, its sub-sites.
    /// </summary>
    public class SPSiteSynchronizer : SPCommand
    {
        private Site _site;

        public SPSiteSynchronizer()
        {
            _logCmdNamd = "SITESYNC";
            _operation = CommandErrors.SPOperation.TestConnection;
        }

        public Site Site
        {
            get { return _site; }
            set
            {
                _site = value;
                _spContext = new SharePointContext(value);
                _commandName = Utils.StringFormat(TelmeTro.Operation_TestConnection, value?.DisplayName);
            }
        }

        public bool GetSiteChildren { get; set; } = true;

        protected override bool startExecution()
        {
            try
            {
                base.startExecution();
                _site.TestConnectionCompleted += site_TestConnectionCompleted;
                if (!_site.TestConnection(Utils.ParentWindow))
                {
                    _site.TestConnectionCompleted -= site_TestConnectionCompleted;
                    handleError(_site, null, true, false);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                handleError(CommandErrors.ErrorCode.Unknown, ex.Message);
                return false;
            }
        }

        private void site_TestConnectionCompleted(object sender)
        {
            _site.TestConnectionCompleted -= site_TestConnectionCompleted;
            if (!_site.Success)
            {
                handleError(_site, null, true, false);
            }
            else if (GetSiteChildren)
            {
                _site.GetSubSitesCompleted += site_ReadCompleted;
                _site.GetSubSites(false, 1);
            }
            else
            {
                _site.GetMembersCompleted += site_ReadCompleted;
                _site.GetMembersFromSiteCollection();
            }
        }

        private void site_ReadCompleted(object sender)
        {
            _site.GetSubSitesCompleted -= site_ReadCompleted;
            _site.GetMembersCompleted -= site_ReadCompleted;
            if (_site.Success)
            {
                endExecution(CommandResult.Successful);
            }
            else
            {
                handleError(_site, null, true, false);
            }
        }
    }
}
