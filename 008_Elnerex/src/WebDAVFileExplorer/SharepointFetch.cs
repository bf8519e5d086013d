/*
 * Mirrors a WebDAV (SharePoint) folder into MindManager topics. It lists a folder, asking for five
 * properties, and adds a subtopic for each file or subfolder that the selected topic's fetch type
 * allows. It fills in each new topic's custom properties and hyperlink, then recurses into
 * subfolders up to a fixed depth. The refresh entry points instead compare an existing topic tree
 * with a fresh listing: they update topics whose text matches an entry, create topics for new
 * entries and can delete file-explorer topics whose entries are gone. All listing calls share one
 * Resource field and one secondary CredentialCache; on a 401 reply the code swaps in a Digest
 * session built from that cache or from a login prompt, and later calls on the instance reuse it.
 * Construct, call Fetch or a refresh method, then Dispose, which releases the selected topic.
 */
using System;
using Elnerex.MindManager.Interop;
using Independentsoft.Webdav;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

namespace Elnerex.WebDAVFileExplorer
{
    /// <summary>
    /// Disposable only so the COM topic passed to the constructor can be released; Dispose touches
    /// nothing else.
    /// </summary>
    internal class SharepointFetch : IDisposable
    {
        /// <summary>
        /// WebDAV client used by every listing and property call; it starts with the default
        /// credentials and is replaced by a Digest session after a 401, so later calls, including
        /// recursive ones, use that login.
        /// </summary>
        Resource resource;
        private String m_hyperlinkaddress;
        /// <summary>
        /// Written to BusinessTypeUri on each new folder topic.
        /// </summary>
        private String m_BTFolderUri;
        /// <summary>
        /// Written to BusinessTypeUri on each file topic created or refreshed.
        /// </summary>
        private String m_BTFileUri;
        private Topic m_selectedTopic;
        /// <summary>
        /// Only "File", "Folder" and "FileFolder" are tested below, so any other value adds no
        /// child topics; the same value is stamped on every created topic.
        /// </summary>
        private String m_fetchType;
        /// <summary>
        /// Filled by the credential prompt or by a refresh caller; once non-null, a 401 no longer
        /// prompts and instead looks up a Digest credential in it for the failing address.
        /// </summary>
        private CredentialCache secondaryCredentialCache;

        /// <summary>
        /// The default-credential session is built first, so a fetch can start without a login; the
        /// fetch type is read from the selected topic and stays fixed for this instance.
        /// </summary>
        internal SharepointFetch(String filefolderUrl, Topic selectedTopic, String BTFolderUri, String BTFileUri)
        {
            InitSession();
            this.m_hyperlinkaddress = filefolderUrl;
            this.m_selectedTopic = selectedTopic;
            this.m_BTFolderUri = BTFolderUri;
            this.m_BTFileUri = BTFileUri;
            this.m_fetchType = Commons.GetFetchType(selectedTopic);
        }

        /// <summary>
        /// Lets the cache be handed back to FolderSmartRefresh or FileSmartRefresh later; null
        /// until a prompt succeeds or a refresh supplies one.
        /// </summary>
        internal CredentialCache CustomCredentialCache
        {
            get
            {
                return secondaryCredentialCache;
            }
        }

        /// <summary>
        /// Starts the recursion at depth 1 from the address and topic given to the constructor; it
        /// must run before Dispose, which releases and clears that topic.
        /// </summary>
        internal void Fetch()
        {
            try
            {
                Fetch(m_hyperlinkaddress, m_selectedTopic, 1);
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void Fetch(String pHyperlinkaddress, Topic pTopic, Int16 pDepth)
        {
            try
            {
                // The root is listed at depth 1 and its subfolders at depth 2; a folder found at
                // depth 2 still gets a topic, but its call at depth 3 returns here, so its
                // contents are not listed.
                if (pDepth > 2)
                        return;
                PropertyName[] pcoll = null;
                ResourceInfo[] reslist = null;
                try
                {
                    pcoll = GetPropertyDefinition();
                    reslist = this.resource.List(pHyperlinkaddress, pcoll);
                        
                }
                catch (Exception ex)
                {
                    //"Error401" - Username & Password is required - un authorized access
                    if (ex.Message.IndexOf("401") >= 0)
                    {
                        // A cache from an earlier login is reused without prompting; if it has no
                        // Digest credential for this address, no retry is made.
                        if (secondaryCredentialCache != null)
                        {
                            // CredentialCache matches by URI prefix, so a credential stored for a
                            // parent folder also serves addresses beneath it.
                            if (secondaryCredentialCache.GetCredential(new Uri(pHyperlinkaddress), "Digest") != null)
                            {
                                WebdavSession pwebsession = new
                                    WebdavSession(
                                    (ICredentials)secondaryCredentialCache.GetCredential(
                                    new Uri(pHyperlinkaddress), "Digest"));
                                // Replacing the shared resource makes every later listing on this
                                // instance, including sibling and deeper folders, use this login.
                                this.resource = new Resource(pwebsession);
                                pcoll = GetPropertyDefinition();
                                reslist = this.resource.List(pHyperlinkaddress, pcoll);
                            }
                        }
                        else
                        {
                            // No cache yet, so the user is asked; a cancelled or failed prompt
                            // rethrows the 401, which the outer catch turns into the error401
                            // message before deleting this folder's topic.
                            if (!this.PromptforSecondaryLogin(pHyperlinkaddress))
                            {
                                throw;
                            }
                            // The credential is looked up under the address the prompt stored it
                            // under (pHyperlinkaddress).
                            WebdavSession pwebsession = new
                                WebdavSession(
                                (ICredentials)secondaryCredentialCache.GetCredential(
                                new Uri(pHyperlinkaddress), "Digest"));
                            this.resource = new Resource(pwebsession);
                            pcoll = GetPropertyDefinition();
                            reslist = this.resource.List(pHyperlinkaddress, pcoll);
                        }
                    }

                }
                //Fetch Folderproperties
                this.FetchFolderProperties(pHyperlinkaddress, pTopic);
                // The listing holds the folder itself as well as its children; the address check
                // below skips the folder's own entry.
                for (Int16 i = 0; i < reslist.Length; i++)
                {
                    string filename;
                    string resourceType;
                    string creationdate;
                    string size;
                    string lastModified;                     
                    // A missing creation date or content length comes back as an empty string; the
                    // other three properties are read directly.
                    this.GetProperties(reslist[i], out filename, out resourceType, out creationdate, out size, out lastModified);

                    pHyperlinkaddress = RemoveTrailingCharacters(pHyperlinkaddress);
                    // Skips the folder's own entry, so the folder is not added under itself.
                    if (reslist[i].Address == (pHyperlinkaddress.Replace("%20", " ")))
                        continue;
                    else
                    {
                        Topic insertedTopic = null;
                        // An entry counts as a folder when its resourcetype value contains
                        // "collection".
                        Boolean isFolder = (resourceType.IndexOf(@"collection") > -1) ? true : false;
                        //File
                        if (this.m_fetchType == "File" || this.m_fetchType == "FileFolder")
                        {
                            if (!isFolder)
                            {
                                insertedTopic = pTopic.AddSubTopic(filename);
                                insertedTopic.Title.ReadOnly = true;
                                // SetTopicProperties must follow this call: it hides the data
                                // container that UpdateFileProperties sizes and re-sets the same
                                // hyperlink.
                                UpdateFileProperties(pHyperlinkaddress, filename, creationdate, size, lastModified, insertedTopic);
                                this.SetTopicProperties(pHyperlinkaddress, filename, insertedTopic);
                            }
                        }
                        //Folder
                        if (isFolder)
                        {
                            if (this.m_fetchType == "Folder" || this.m_fetchType == "FileFolder")
                            {
                                insertedTopic = pTopic.AddSubTopic(filename);
                                insertedTopic.Title.ReadOnly = true;
                                // Insert mode (0) stores parent/name as the url property but
                                // points the hyperlink at the parent; the SetTopicProperties call
                                // that follows resets the hyperlink to parent/name, so these two
                                // calls must stay in this order.
                                UpdateFolderProperties(pHyperlinkaddress, filename, creationdate, lastModified, insertedTopic, 0);
                                this.SetTopicProperties(pHyperlinkaddress, filename, insertedTopic);
                                // One level deeper, the child call reads this folder's own
                                // properties onto the new topic before listing the folder.
                                this.Fetch(pHyperlinkaddress + "/" + filename, insertedTopic, (Int16)(pDepth + 1));
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure while handling this folder ends here, including a rethrown 401 or a
                // failed retry. The code shows a message, deletes this folder's topic and does not
                // rethrow, so the caller's loop goes on with the remaining siblings.
                String msg = String.Empty;
                String msgcaption = String.Empty;
                //"Error401" - Username & Password is required - un authorized access
                if (ex.Message.IndexOf("401") >= 0)
                {
                    msg = Commons.GetResourceString(@"error401");
                    msgcaption = Commons.GetResourceString(@"fileExplorerCaption");
                }
                else
                {
                    // Other errors use the error405Hyperlink text, formatted with the address; by
                    // this point the address may already be normalised.
                    msg = string.Format(Commons.GetResourceString(@"error405Hyperlink"), pHyperlinkaddress);
                    msgcaption = Commons.GetResourceString(@"errorNoHyperlinkCaption");
                }
                MessageBox.Show(msg, msgcaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // At depth 1 this is the selected topic itself; IsValid is checked so a topic that
                // is already gone is not deleted again.
                if (pTopic.IsValid)
                    pTopic.Delete();
            }
        }

        /// <summary>
        /// Caption and message come from the address and a fixed "Login"; the CredUI flags ask for
        /// generic credentials that are not persisted, and the user, password and save values are
        /// not read afterwards.
        /// </summary>
        private Boolean PromptforSecondaryLogin(String pHyperlinkaddress)
        {
            ShellLogin.CREDUI_INFO credui = new ShellLogin.CREDUI_INFO();
            credui.pszCaptionText = pHyperlinkaddress;
            credui.pszMessageText = "Login";
            ShellLogin.CREDUI_FLAGS flags = ShellLogin.CREDUI_FLAGS.DO_NOT_PERSIST | ShellLogin.CREDUI_FLAGS.EXPECT_CONFIRMATION | ShellLogin.CREDUI_FLAGS.GENERIC_CREDENTIALS;
            Boolean save = false;
            String user = "";
            String password = "";
            // The field is overwritten with whatever comes back, so a null result leaves no
            // secondary cache and the next 401 prompts again.
            secondaryCredentialCache = ShellLogin.PromptForCredentials(ref credui, pHyperlinkaddress, 0, ref user, ref password, ref save, flags);
            if (secondaryCredentialCache != null)
                return true;
            return false;
        }

        /// <summary>
        /// Reads the properties requested by GetPropertyDefinition; display name, resource type and
        /// last-modified are read without a null check.
        /// </summary>
        private void GetProperties(ResourceInfo resource, out string name, out string resourceType, out string creationdate, out string size, out string lastModified)
        {
            name = resource.Properties[DavProperty.DisplayName].Value;
            resourceType = resource.Properties[DavProperty.ResourceType].Value;
            creationdate = (resource.Properties[DavProperty.CreationDate] == null) ? String.Empty : resource.Properties[DavProperty.CreationDate].Value;
            size = (resource.Properties[DavProperty.GetContentLength] == null) ? String.Empty : resource.Properties[DavProperty.GetContentLength].Value;
            lastModified = resource.Properties[DavProperty.GetLastModified].Value;
        }

        /// <summary>
        /// Runs after the Update*Properties helpers: it hides the data container, links the topic
        /// to parent/name and copies the instance's fetch type onto it.
        /// </summary>
        private void SetTopicProperties(String pHyperlinkaddress, String name, Topic insertedTopic)
        {
            insertedTopic.DataContainer.Visible = false;
            Utility.SetHyperlink(insertedTopic, pHyperlinkaddress + @"/" + name, false);
            Commons.SetFetchType(insertedTopic, m_fetchType);
        }

        /// <summary>
        /// Remove trailing slash to obtain the correct topic hyperlink
        /// </summary>
        /// <param name="pReplaceString"></param>
        /// <returns>Cleaned Url</returns>
        private String RemoveTrailingCharacters(String pReplaceString)
        {
            // Drops a single trailing slash ("a//" becomes "a/") and in both branches turns %20
            // into spaces; an empty string makes the first Substring throw
            // ArgumentOutOfRangeException.
            if (pReplaceString.Substring(pReplaceString.Length - 1, 1) == "/")
                return pReplaceString.Substring(0, pReplaceString.LastIndexOf("/", pReplaceString.Length)).Replace("%20", " ");
            else
                return pReplaceString.Replace("%20", " ");
        }

        /// <summary>
        /// Builds a new array on each call; every listing requests these five properties, and the
        /// code reads entries by the same names, so any property read elsewhere has to appear here.
        /// </summary>
        internal static PropertyName[] GetPropertyDefinition()
        {
            PropertyName[] list = new PropertyName[5];
            list[0] = DavProperty.DisplayName;
            list[1] = DavProperty.ResourceType;
            list[2] = DavProperty.GetContentLength;
            list[3] = DavProperty.GetLastModified;
            list[4] = DavProperty.CreationDate;
            return list;
        }

        /// <summary>
        /// filefolderUrl is the parent folder's address. The dates and size pass through Commons
        /// helpers, possibly as empty strings, before they are stored. The url property and the
        /// absolute hyperlink both point at parent/name.
        /// </summary>
        private void UpdateFileProperties(String filefolderUrl, string name, string creationdate, string size, string lastModified, Topic insertedTopic)
        {
            insertedTopic.BusinessTopic.BusinessTypeUri = m_BTFileUri;
            CustomProperties customproperties = insertedTopic.DataContainer.CustomProperties;
            this.UpdateBusinessTopicProperties(@"filename", name, customproperties);
            this.UpdateBusinessTopicProperties(@"datemodified", Commons.GetTimeString(lastModified), customproperties);
            this.UpdateBusinessTopicProperties(@"datecreated", Commons.GetTimeString(creationdate), customproperties);
            this.UpdateBusinessTopicProperties(@"size", Commons.GetFileSizeinKB(size), customproperties);
            this.UpdateBusinessTopicProperties(@"url", filefolderUrl + @"/" + name, customproperties);
            Utility.SetHyperlink(insertedTopic, filefolderUrl + @"/" + name, false);
            insertedTopic.Hyperlink.Absolute = true;
            insertedTopic.BusinessTopic.BusinessTypeVariationUri = Commons.FEBTFilervariation_URI;
            insertedTopic.DataContainer.Width = 59.02F;
            insertedTopic.DataContainer.Height = 22.70F;
        }

        /// <summary>
        /// insertorrefresh 0 means filefolderUrl is the parent, so url becomes parent/name; any
        /// other value means filefolderUrl is the folder itself and is stored unchanged. The
        /// custom-properties object is released in finally even if a setter throws.
        /// </summary>
        private void UpdateFolderProperties(String filefolderUrl, string name, string creationdate, string lastModified, Topic insertedTopic, Int32 insertorrefresh)
        {
            CustomProperties customproperties = null;
            try
            {
                insertedTopic.BusinessTopic.BusinessTypeUri = m_BTFolderUri;
                insertedTopic.Text = name;
                customproperties = insertedTopic.DataContainer.CustomProperties;
                this.UpdateBusinessTopicProperties(@"foldername", name, customproperties);
                this.UpdateBusinessTopicProperties(@"datemodified", Commons.GetTimeString(lastModified), customproperties);
                this.UpdateBusinessTopicProperties(@"datecreated", Commons.GetTimeString(creationdate), customproperties);
                if (insertorrefresh == 0)
                    this.UpdateBusinessTopicProperties(@"url", filefolderUrl + @"/" + name, customproperties);
                else
                    this.UpdateBusinessTopicProperties(@"url", filefolderUrl, customproperties);
                Utility.SetHyperlink(insertedTopic, filefolderUrl, false);
                insertedTopic.Hyperlink.Absolute = true;
                insertedTopic.BusinessTopic.BusinessTypeVariationUri = Commons.FEBTFoldervariation_URI;
                insertedTopic.DataContainer.Width = 59.02F;
            }
            finally
            {
                ComUtilities.Release(customproperties);
            }
        }

        private void UpdateBusinessTopicProperties(String propertyName, Object propertyValue, CustomProperties pcusomproperties)
        {
            pcusomproperties.SetCustomPropertyValue(propertyName, propertyValue);
        }

        private void InitSession()
        {
            // CredentialCache.DefaultCredentials carries the current Windows user's credentials,
            // so servers that accept them need no prompt.
            WebdavSession pwebsession = new WebdavSession(CredentialCache.DefaultCredentials);
            this.resource = new Resource(pwebsession);
        }

        public void Dispose()
        {
            // Cleanup possible managed (ie, .NET) objects.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        private void Dispose(bool disposing)
        {
            // Only the constructor's topic is released; the resource and the credential cache are
            // left as they are.
            if (disposing)
            {
                ComUtilities.Release(m_selectedTopic);
                m_selectedTopic = null;
            }
        }

        /// <summary>
        /// Reads the properties of the folder address itself, not its children, and writes them
        /// onto pTopic. The display name replaces the topic text only when the server returned one.
        /// Since Fetch calls this at the start of each level, it overwrites the url property that
        /// UpdateFolderProperties set on a subfolder topic, using the address that was listed.
        /// </summary>
        internal void FetchFolderProperties(String pUrl, Topic pTopic)
        {
            Property[] propertyCollection = this.resource.GetProperties(pUrl);
            // A null result skips all updates and leaves the topic as it was.
            if (propertyCollection != null)
            {

                String lastmodified = this.Getfileproperty(@"getlastmodified", propertyCollection);
                String displayname = this.Getfileproperty(@"displayname", propertyCollection);
                pTopic.Text = displayname == "" ? pTopic.Text : displayname;
                String creationdate = this.Getfileproperty(@"creationdate", propertyCollection);
                DataContainer datacontainer = pTopic.DataContainer;
                CustomProperties customproperties = datacontainer.CustomProperties;
                customproperties.SetCustomPropertyValue(@"datemodified", Commons.GetTimeString(lastmodified));
                customproperties.SetCustomPropertyValue(@"datecreated", Commons.GetTimeString(creationdate));
                customproperties.SetCustomPropertyValue(@"foldername", displayname);
                customproperties.SetCustomPropertyValue(@"url", pUrl);
                pTopic.BusinessTopic.BusinessTypeVariationUri = Commons.FEBTFoldervariation_URI;
                datacontainer.Width = 59.02F;
                pTopic.Title.ReadOnly = true;
            }
        }

        /// <summary>
        /// Linear search by bare WebDAV name such as "displayname"; returns the first match's
        /// value, or an empty string when the property is absent.
        /// </summary>
        private String Getfileproperty(String pPropertyname, Property[] properties)
        {
            for (Int32 i = 0; i < properties.Length; i++)
            {
                if (properties[i].Name == pPropertyname)
                {
                    return properties[i].Value;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Smart Refresh of the Sharepoint folder Topic provided.
        /// </summary>
        /// <param name="pHyperlink"></param>
        /// <param name="pSelectedTopic"></param>
        /// <param name="pdepth"></param>
        internal void FolderSmartRefresh(String pHyperlink, Topic pSelectedTopic, Int32 pdepth, CredentialCache pcredentialCache)
        {
            // The cache is stored first, so a 401 during the refresh reuses it instead of
            // prompting.
            this.secondaryCredentialCache = pcredentialCache;
            this.FolderSmartRefresh(pHyperlink, pSelectedTopic, pdepth);
        }
        private void FolderSmartRefresh(String pHyperlink, Topic pSelectedTopic, Int32 pdepth)
        {
            Topics subtopics = null;
            try
            {
                // Same cap as Fetch: folders below depth 2 are matched or created but not
                // refreshed.
                if (pdepth > 2)
                    return;

                // Topics that fail the file-explorer attribute check are left untouched.
                if (!Commons.VerifyFileExplorerAttributes(pSelectedTopic))
                    return;

                // Taken before any topic is created below; it feeds both the matching loop and the
                // final removal pass, and is released in finally.
                subtopics = pSelectedTopic.get_SubTopics(true);
                Boolean subTopicString = false;
                PropertyName[] list;
                ResourceInfo[] reslist = null;
                try
                {
                    list = GetPropertyDefinition();
                    reslist = this.resource.List(pHyperlink, list);
                }
                catch (Exception ex)
                {
                    //"Error401" - Username & Password is required - un authorized access
                    if (ex.Message.IndexOf("401") >= 0)
                    {
                        if (secondaryCredentialCache != null)
                        {
                            if (secondaryCredentialCache.GetCredential(new Uri(pHyperlink), "Digest") != null)
                            {
                                WebdavSession pwebsession = new
                                    WebdavSession(
                                    (ICredentials)secondaryCredentialCache.GetCredential(
                                    new Uri(pHyperlink), "Digest"));
                                this.resource = new Resource(pwebsession);
                                list = GetPropertyDefinition();
                                reslist = this.resource.List(pHyperlink, list);
                            }
                        }
                        else
                        {
                            if (!this.PromptforSecondaryLogin(pHyperlink))
                            {
                                throw;
                            }
                            WebdavSession pwebsession = new
                                WebdavSession(
                                (ICredentials)secondaryCredentialCache.GetCredential(
                                new Uri(pHyperlink), "Digest"));
                            this.resource = new Resource(pwebsession);
                            list = GetPropertyDefinition();
                            reslist = this.resource.List(pHyperlink, list);
                        }
                    }
                    else
                    {
                        // Unlike Fetch, this method passes non-401 failures on to its caller.
                        throw;
                    }
                }
                for (Int32 i = 0; i < reslist.Length; i++)
                {
                    String name = reslist[i].Properties[DavProperty.DisplayName].Value;
                    String resourceType = reslist[i].Properties[DavProperty.ResourceType].Value;
                    // The folder's own entry refreshes the selected topic in refresh mode (1), so
                    // the folder's url property is set to the refresh address as given.
                    if (reslist[i].Address == (this.RemoveTrailingCharacters(pHyperlink)))
                    {
                        this.UpdateFolderProperties(pHyperlink, name, reslist[i].Properties[DavProperty.CreationDate].Value,
                            reslist[i].Properties[DavProperty.GetLastModified].Value, pSelectedTopic, 1);
                        continue;
                    }
                    else
                    {
                        Boolean isFolder = (resourceType.IndexOf(@"collection") > -1) ? true : false;
                        if (isFolder)
                        {
                            // A collection whose name equals the last segment of the refreshed
                            // address is treated as the folder itself and skipped.
                            if (name == Commons.GetFilenamefromHyperlink(this.RemoveTrailingCharacters(pHyperlink)))
                            {
                                continue;
                            }
                        }
                        //Loop throug all sub topics found in the HD topic.
                        foreach (Topic topic in subtopics)
                        {
                            // Reaching a subtopic that is not a file-explorer topic ends the
                            // search and counts as a match, so no topic is created for this entry.
                            if (!Commons.IsFileExplorerBusinessTopic(topic))
                            {
                                subTopicString = true;
                                break;
                            }
                            // Matching ignores case, so topic "Report.DOCX" matches entry
                            // "report.docx"; a matched folder is refreshed one level deeper and a
                            // matched file has its properties rewritten.
                            if (topic.Text.ToLower() == name.ToLower())
                            {
                                subTopicString = true;
                                if (isFolder)
                                {
                                    FolderSmartRefresh(this.RemoveTrailingCharacters(pHyperlink)
                                        + @"/" + name, topic, (Int32)(pdepth + 1));
                                    break;
                                }
                                else
                                {
                                    String filename;
                                    String resourceType1;
                                    String creationdate;
                                    String size;
                                    String lastModified;
                                    this.GetProperties(reslist[i], out filename, out resourceType1, out creationdate, out size, out lastModified);
                                    // The file's parent link comes from the entry's own address,
                                    // not from pHyperlink.
                                    this.UpdateFileProperties(Commons.GetFolderlinkfromHyperlink(reslist[i].Address),
                                        filename, creationdate, size, lastModified, topic);
                                    break;
                                }
                            }
                        }
                        // Nothing matched, so a topic is built for this entry; the flag is then
                        // reset for the next one.
                        if (!subTopicString)
                        {
                            this.SRCreateNonExistingTopic(pHyperlink, pSelectedTopic, reslist, i, name, isFolder, pdepth);
                        }
                        subTopicString = false;
                    }
                }
                //Sharepoint folder may have removed some items leaving HD in an
                //inconsistant state, remove these topics.
                this.RemoveNonNodalTopics(subtopics, reslist, this.RemoveTrailingCharacters(pSelectedTopic.Hyperlink.Address));
                return;
            }
            catch (WebException ex)
            {
                throw ex;
            }
            finally
            {
                // Releases the subtopics collection fetched above, whichever way the method exits.
                ComUtilities.Release(subtopics);
            }
        }

        /// <summary>
        /// Builds the topic for one listing entry, list[i], that no existing subtopic matched,
        /// using the same fetch-type rules as Fetch; pHyperlink is normalised before it is used as
        /// the parent address.
        /// </summary>
        private void SRCreateNonExistingTopic(String pHyperlink, Topic pSelectedTopic, ResourceInfo[] list, Int32 i,
            String filename, Boolean isfolder, Int32 pdepth)
        {
            if (pdepth > 2)
                return;
            Topic topic = null;
            // A missing creation date or content length becomes an empty string; last-modified is
            // read directly.
            String creationdate = (list[i].Properties[DavProperty.CreationDate] == null) ? String.Empty : list[i].Properties[DavProperty.CreationDate].Value;
            String size = (list[i].Properties[DavProperty.GetContentLength] == null) ? String.Empty : list[i].Properties[DavProperty.GetContentLength].Value;
            String lastModified = list[i].Properties[DavProperty.GetLastModified].Value;
            String parentHyperlink = RemoveTrailingCharacters(pHyperlink);
            if (this.m_fetchType == "File" || this.m_fetchType == "FileFolder")
            {
                if (!isfolder)
                {
                    topic = pSelectedTopic.AddSubTopic(filename);
                    this.UpdateFileProperties(parentHyperlink, filename, creationdate, size, lastModified, topic);
                    this.SetTopicProperties(parentHyperlink, filename, topic);
                    // For files the title is locked after the properties are written, unlike
                    // Fetch, which locks it first.
                    topic.Title.ReadOnly = true;
                }
            }
            //Folder
            if (isfolder)
            {
                if (this.m_fetchType == "Folder" || this.m_fetchType == "FileFolder")
                {
                    topic = pSelectedTopic.AddSubTopic(filename);
                    this.UpdateFolderProperties(parentHyperlink, filename, creationdate, lastModified, topic, 0);
                    this.SetTopicProperties(parentHyperlink, filename, topic);
                    // The recursive refresh reads the new topic's hyperlink at its end, so it has
                    // to follow SetTopicProperties; it fills the new folder one level deeper
                    // before the folder is collapsed to condensed detail.
                    this.FolderSmartRefresh(parentHyperlink + @"/" + filename, topic, (Int32)(pdepth + 1));
                    topic.SetLevelOfDetail((short)MmLevelOfDetail.mmLevelOfDetailCondensed);
                    topic.Title.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Deletes each file-explorer subtopic whose text matches no entry, ignoring case. The
        /// entry whose address equals the parent is skipped, so the folder's own entry cannot keep
        /// a same-named child alive. Example: topics "a.txt" and "old.txt" checked against a
        /// listing of the folder and "a.txt" keep "a.txt" and delete "old.txt".
        /// </summary>
        private void RemoveNonNodalTopics(Topics subtopics, ResourceInfo[] list, String pparentHyperlink)
        {
            Boolean subTopicString = false;
            foreach (Topic topic in subtopics)
            {
                // The first subtopic that is not a file-explorer topic stops the whole pass, so
                // later topics are not checked.
                if (!Commons.IsFileExplorerBusinessTopic(topic))
                {
                    subTopicString = true;
                    return;
                }
                for (int i = 0; i < list.Length; i++)
                {
                    String name = list[i].Properties[DavProperty.DisplayName].Value;
                    if ((topic.Text.ToLower() == name.ToLower()) && (list[i].Address != pparentHyperlink))
                    {
                        subTopicString = true;
                        break;
                    }
                }
                if (!subTopicString)
                {
                    topic.Delete();
                }
                else
                {
                    // Reset so the next topic is judged on its own.
                    subTopicString = false;
                }
            }
        }

        /// <summary>
        /// Refreshes one file topic. It lists the parent folder taken from the topic's hyperlink
        /// and rewrites the properties of the entry whose display name equals the file name
        /// exactly. This match is case-sensitive, unlike the folder refresh; with no match the
        /// topic is left unchanged.
        /// </summary>
        internal void FileSmartRefresh(Topic pTopic, CredentialCache pcredentialCache)
        {
            if (!Commons.VerifyFileExplorerAttributes(pTopic))
                return;
            // Stored only after the attribute check, so a rejected topic leaves the previous cache
            // in place.
            this.secondaryCredentialCache = pcredentialCache;
            String url = pTopic.Hyperlink.Address;
            String filename = Commons.GetFilenamefromHyperlink(url);
            String parenthyperlink = Commons.GetFolderlinkfromHyperlink(url);
            PropertyName[] list = GetPropertyDefinition();
            ResourceInfo[] reslist = null;
            try
            {
                list = GetPropertyDefinition();
                reslist = this.resource.List(parenthyperlink, list);
            }
            catch (Exception ex)
            {
                //"Error401" - Username & Password is required - un authorized access
                if (ex.Message.IndexOf("401") >= 0)
                {
                    if (secondaryCredentialCache != null)
                    {
                        if (secondaryCredentialCache.GetCredential(new Uri(parenthyperlink), "Digest") != null)
                        {
                            WebdavSession pwebsession = new
                                WebdavSession(
                                (ICredentials)secondaryCredentialCache.GetCredential(
                                new Uri(parenthyperlink), "Digest"));
                            this.resource = new Resource(pwebsession);
                            list = GetPropertyDefinition();
                            reslist = this.resource.List(parenthyperlink, list);
                        }
                    }
                    else
                    {
                        if (!this.PromptforSecondaryLogin(parenthyperlink))
                        {
                            throw;
                        }
                        WebdavSession pwebsession = new
                            WebdavSession(
                            (ICredentials)secondaryCredentialCache.GetCredential(
                            new Uri(parenthyperlink), "Digest"));
                        this.resource = new Resource(pwebsession);
                        list = GetPropertyDefinition();
                        reslist = this.resource.List(parenthyperlink, list);
                    }
                }
                else
                {
                    // Other errors go to the caller unchanged.
                    throw;
                }
            }
            for (Int32 i = 0; i < reslist.Length; i++)
            {
                String name;
                String resourceType;
                String creationdate;
                String size;
                String lastModified;
                this.GetProperties(reslist[i], out name, out resourceType, out creationdate, out size, out lastModified);
                // The first entry with that exact name is used, and the method stops there.
                if (name == filename)
                {
                    this.UpdateFileProperties(Commons.GetFolderlinkfromHyperlink(url),
                        name, creationdate, size, lastModified, pTopic);
                    return;
                }
            }
        }
    }
}
