using System;
using System.Windows.Forms;
using System.ComponentModel;
using Extensibility;

using System.Drawing;
using System.IO;

namespace TelmeTro.SiteConnections
{
    /// <summary>
    /// Static holder for the add-in's site connection list; Load must run before any member that
    /// reads _siteConnections, or they hit a null reference.
    /// </summary>
    public static class AppSiteConnections
    {
        private static SPSiteConnections _siteConnections;

        public static SPSiteConnections Connections
        {
            get { return _siteConnections; }
        }

        /// <summary>
        /// Builds a fresh list on every read holding only sites with a recorded successful
        /// connection, so sites that were never reached stay out; changes to the returned list do
        /// not touch the stored one.
        /// </summary>
        public static SPSiteConnections ValidatedConnections
        {
            get
            {
                SPSiteConnections connections = new SPSiteConnections();
                foreach (SPSiteConnection s in _siteConnections.Items)
                {
                    if (!Utils.IsDateNull(s.LastSuccessfulConnection))
                    {
                        connections.AddSiteConnection(s, true);
                    }
                }
                return connections;
            }
        }

        public static void Store()
        {
            SPSiteConnections.Store(_siteConnections);
        }

        public static void Load()
        {
            _siteConnections = SPSiteConnections.LoadConnections();
        }

        public static void ReLoad()
        {
            Load();
        }

        /// <summary>
        /// Updates a site's name. If the updateNameOnNextConnection flag is false then the the siteName will be used as the
        /// site's DisplayName and the site's OriginalName will be stamped to match. If true then only the OriginalName will
        /// be updated to the siteName.
        /// </summary>
        /// <param name="site"></param>
        /// <param name="siteName"></param>
        /// <param name="updateNameOnNextConnection"></param>
        public static void UpdateSiteNames(SPSiteConnection site, string siteName, bool updateNameOnNextConnection)
        {
            try
            {
                // An empty or null name is ignored without an error, and the list is stored only
                // when the rename actually changed something.
                if (!String.IsNullOrEmpty(siteName) && _siteConnections.UpdateSiteNames(site, siteName, updateNameOnNextConnection))
                {
                    Store();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, TelmeTro.ErrMsg_UpdatingSiteConnection, true);
            }
        }


        /// <summary>
        /// Update the Site's last successful connection.
        /// </summary>
        /// <param name="siteConnectionUrl"></param>
        /// <param name="lastConnectionDate"></param>
        /// <returns></returns>
        public static bool UpdateLastSuccessDate(string siteConnectionUrl, DateTime lastConnectionDate)
        {
            bool retval = false;
            try
            {
                // Store runs even when the URL matched no site and the result is false, so every
                // call writes the list out.
                retval = _siteConnections.UpdateLastSuccessDate(siteConnectionUrl, lastConnectionDate);
                Store();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, TelmeTro.ErrMsg_UpdatingSiteConnection, true);
            }

            return retval;
        }

        public static bool UpdateLastAttemptDate(string siteConnectionUrl, DateTime lastAttemptDate)
        {
            bool retval = false;
            try
            {
                retval = _siteConnections.UpdateLastAttemptDate(siteConnectionUrl, lastAttemptDate);
                Store();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, TelmeTro.ErrMsg_UpdatingSiteConnection, true);
            }

            return retval;
        }

        public static void UIEditConnections()
        {
        }

        /// <summary>
        /// Prompt the user if they want to add a new SiteConnection.
        /// </summary>
        /// <param name="defaultName"></param>
        /// <param name="defaultURL"></param>
        public static bool UIAddConnection(string defaultName, string defaultURL)
        {
            bool updated = false;
            try
            {
                SPSiteConnection connection = SimpleSiteConnectionManager.PromptForNewSiteConnection(_siteConnections, defaultName, defaultURL, null);
                if (connection != null)
                {
                    // The prompt returns null when no connection is to be added; in that case
                    // nothing is stored and false is returned.
                    updated = _siteConnections.AddSiteConnection(connection, true);
                    Store();
                }
                else
                    updated = false;
            }
            catch (Exception ex)
            {
                updated = false;
                // The exception text is folded into the shown message as well as passed along.
                ErrorHandling.HandleException(ex, Utils.StringFormat(TelmeTro.ErrMsg_CreatingSC, ex.Message), true);
            }
            return updated;
        }

		/// <summary>
		/// For each entry in the site connection file being imported, add them to our list after verifying there are no duplicates in our own user store
		/// </summary>
		/// <param name="fileName"></param>
		public static bool ImportSiteConnections(string fileName)
        {
            // Starts true, so a readable file that holds nothing new, or returns null from
            // LoadConnections, still reports true; only a missing file or an exception gives
            // false.
            bool updated = true;
            try
            {
				if (!File.Exists(fileName))
				{
					updated = false;
					UIMessaging.ShowErrorMsg("The selected file '" + fileName + "' does not exist.  Unable to load Sites.");
				}
				else
				{

					// Incoming sites are checked one at a time against the live list, so two
					// identical entries in the same file add only one, since the first is already
					// present when the second is checked.
					var incomingConnections = SPSiteConnections.LoadConnections(fileName);

					if (incomingConnections != null)
					{
						string revisedSCName = string.Empty;
						// First, import the Site Connections that we don't have yet
						foreach (SPSiteConnection site in incomingConnections.Items)
						{

							// Either
							//   1) add the Site Connection if we do not have any matching connections.  
							//   2) Rename the connection, if we have a connection with the same preferred name but different URL
							//   The URL is what is the most tied to the functionality.
							if (!Connections.ContainsSiteConnection(site) && !Connections.ContainsMatchingSiteConnection(site))
							{
								// Check for special case that we need to rename the site.
								if (Connections.ContainsSiteConnectionName(site.DisplayName))
								{
									// get a site name that is probably unique
									revisedSCName = SPSiteConnections.GetUniqueSiteName(Connections, site.DisplayName);

									// reassign the site name that we will save
									site.DisplayName = revisedSCName;
								}

								// Imported sites are added to memory only; this method does not
								// call Store, so callers must store the list if the import is to
								// last.
								Connections.AddSiteConnection(site, true);
							}
						}
					}
				}
			}
            catch (Exception ex)
            {
                // Any failure partway through keeps the sites already added in memory but reports
                // false.
                Logging.LogException(ex, "Error importing SiteConnections file - " + fileName);
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_LoadSCFileNoEx, fileName));
                updated = false;
            }
            return updated;
        }

    }
}
