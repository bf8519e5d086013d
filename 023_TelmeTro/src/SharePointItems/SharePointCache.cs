using System;
using System.Collections.Generic;
using System.Text;
using DraraVan.Connectors;

namespace TelmeTro.SharePointItems
{
    /// <summary>
    /// Emulates the connection cache mechanism to manage lists, sites and items for
    /// compatibility pre-2007 SDK.
    /// </summary>
    public class SharePointCache
    {
        #region Private Members

        private List<Site> _siteCache;

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// A SharePoint Cache. Makes it easier to lookup sites, lists and items without having
        /// to work down the full tree structure in multiple places.
        /// </summary>
        public SharePointCache()
        {
            _siteCache = new List<Site>();
        }        

        #endregion Constructors

        #region Public Functions

        public void AddSite(Site aSite)
        {
            AddSite(aSite, false);
        }

        /// <summary>
        /// Adds the site to the cache (sub-sites are included since they were found off their parents).
        /// </summary>
        /// <param name="aSite"></param>
        public void AddSite(Site aSite, bool replace)
        {
            bool addSite = false;
            // Sites are matched by URI, ignoring upper and lower case, and only at the top level
            // of the cache, not among sub-sites.
            Site existingSite = getSite(_siteCache, aSite.Uri.ToString());
            if (existingSite != null)
            {
                // When replace is false, an existing entry is kept and the new site is dropped.
                if (replace)
                {
                    _siteCache.Remove(existingSite);
                    addSite = true;
                }
            }
            else
            {
                addSite = true;
            }

            if (addSite)
            {
                _siteCache.Add(aSite);
            }
        }

        /// <summary>
        /// The site registered at this URL.
        /// </summary>
        /// <param name="siteURL"></param>
        /// <returns></returns>
        public Site GetSite(string siteURL)
        {
            return findSite(_siteCache, siteURL);
        }

        /// <summary>
        /// The list registered at this URL and this list ID.
        /// </summary>
        /// <param name="siteURL"></param>
        /// <param name="listID"></param>
        /// <returns></returns>
        public List GetSPList(string siteURL, string listID)
        {
            List sl = null;
            Site s = GetSite(siteURL);
            if (s != null)
            {
                // Lists are matched by an exact, case-sensitive ID.
                foreach (List l in s.Lists)
                {
                    if (l.ID == listID)
                    {
                        sl = l;
                        break;
                    }
                }
            }

            return sl;
        }

        /// <summary>
        /// Gets the sharepoint item.
        /// </summary>
        /// <param name="siteURL">The site URL.</param>
        /// <param name="listID">The list ID.</param>
        /// <param name="itemID">The item ID.</param>
        /// <returns></returns>
        public Item GetSPItem(string siteURL, string listID, string itemID)
        {
            Item item = null;
            try
            {
                List sl = GetSPList(siteURL, listID);
                if (sl != null)
                {
                    item = sl.FindItem(itemID);
                }
            }
            catch
            {
                item = null;
            }
            return item;
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// Indentify the site by matching the deepest right URL portion first.  Recursive for subsites.
        /// </summary>
        /// <param name="sites"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        private Site findSite(List<Site> sites, string url)
        {
            Site site = null;

            try
            {
                site = getSite(sites, url);
                if (site == null)
                {
                    // Not found, so remove deepest right URL portion and try again.
                    StringBuilder sb = new StringBuilder(url);
                    string[] fragments = url.Split("/".ToCharArray()[0]);

                    Site parentSite = null;

                    if (fragments != null && fragments.Length > 0)
                    {
                        for (int i = fragments.Length; (i > 0 && parentSite == null); i--)
                        {
                            string fragment = fragments[i - 1];
                            // Empty fragments, such as the one after "http:" or after a trailing
                            // slash, are skipped without changing the builder, so the next strip
                            // still lines up with the end of the text.
                            if (fragment != string.Empty)
                            {
                                sb.Remove(sb.Length - (fragment.Length + 1), fragment.Length + 1);
                                parentSite = getSite(sites, sb.ToString());
                            }
                        }
                    }

                    if (parentSite != null)
                    {
                        // The search then goes down into that parent's sub-sites with the full
                        // URL, one level per recursion.
                        site = findSite(parentSite.SubSites, url);
                    }
                }
            }
            catch (Exception)
            {
            }
            return site;
        }

        /// <summary>
        /// Gets a site from the list.
        /// </summary>
        /// <param name="sites"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        private Site getSite(List<Site> sites, string url)
        {
            Site site = null;
            if (!string.IsNullOrEmpty(url))
            {
                foreach (Site s in sites)
                {
                    // Compares in upper case, so the match ignores case; trailing slashes are not
                    // normalized.
                    string surl = s.Uri.ToString().ToUpper();
                    string comp = url.ToString().ToUpper();
                    if (surl.Equals(comp))
                    {
                        site = s;
                        break;
                    }
                }
            }

            return site;
        }

        #endregion Private Functions
    }
}
