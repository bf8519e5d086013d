using Elnerex.MindManager.Interop;
using MindManagerViewer;
using System;
using System.Collections.Generic;
using System.Linq;


namespace TelmeTro.MMHelpers
{
    /// <summary>
    /// Hooks the host's embedded browser add-in and refreshes the active map when SharePoint new or
    /// edit forms are left or the browser closes.
    /// </summary>
    public class MMEmbeddedBrowser : IDisposable
    {
        private List<string> _modifiedSiteUrls = new List<string>();
        private string _lastUrl = "";
        private bool _isBrowserAddInEnabled = true;

        private readonly string _editFormName = "EditForm.aspx";
        private readonly string _newFormName = "NewForm.aspx";

        public enum RefreshGesture
        {
            Unknown = 0,

            //refresh when the browser is closed.  
            BrowserClose = 1,

            //refresh when the url changes.  
            URLChanged = 2
        }

        //enum that determines when the system refreshes
        private RefreshGesture _refreshGesture;
        private IViewer _viewerAddIn;
        private BrowserUrlLoadedEventHandler _browserURLloadEventHandler;

        public bool Initialize(Application mmApp)
        {
            //if this is returned, the assumption is that the browser isn't
            //instantiated so the MMSP AddIn can't attach to it.  Dont' put up the
            //'initialization error' message.  The MMAppContext will manage the 
            //presence of the Browser AddIn.
            var returning = true;  

            try
            {
                // Sets _viewerAddIn to null instead of throwing when the add-in cannot be found.
                this.getViewerAddIn(mmApp);
                if (_viewerAddIn != null)
                {
                    _isBrowserAddInEnabled = true;

                    // Add event handlers
                    _browserURLloadEventHandler = new BrowserUrlLoadedEventHandler(viewerAddIn_BrowserUrlLoaded);
                    _viewerAddIn.BrowserUrlLoaded += _browserURLloadEventHandler;

                    //declare our refresh gesture.
                    if (Properties.Settings.Default.UpdateOnBrowserClose)
                    {
                        // In this mode, site URLs build up across form visits and are only
                        // refreshed when the browser navigates to about:blank.
                        _refreshGesture = RefreshGesture.BrowserClose;
                    }
                    else
                    {
                        _refreshGesture = RefreshGesture.URLChanged;
                    }
                }
                else
                {
                    _isBrowserAddInEnabled = false;
                }

                return returning;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "error initializing viewer add in.");
                UIMessaging.ShowErrorMsg(Utils.StringFormat(TelmeTro.ErrMsg_Initialization, Utils.GetAppName(), ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Swallows lookup failures so a missing browser add-in is treated as disabled, not as an
        /// initialization error.
        /// </summary>
        private void getViewerAddIn(Application mmApp)
        {
            try
            {
                //this might throw if no such AddIn is available.
                _viewerAddIn = mmApp.GetAddInByProgramId("Elnerex.Mm8Browser.AddIn") as IViewer;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error callling GetAddInByProgramId for Mm8Browser.  Assuming the Browser MM AddIn is not installed.");
            }
        }

        /// <summary>
        /// Unhooks the URL-loaded handler so the viewer no longer calls back into this object after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_viewerAddIn != null)
                {
                    // Remove event handler
                    _viewerAddIn.BrowserUrlLoaded -= _browserURLloadEventHandler;
                }
                _browserURLloadEventHandler = null;
                _viewerAddIn = null;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error cleaning up viewer add in");
            }
        }

        public bool IsBrowserAddInEnabled
        {
            get { return _isBrowserAddInEnabled; }
        }

        private void viewerAddIn_BrowserUrlLoaded()
        {
            try
            {
                urlChanged(_viewerAddIn.BrowserURL);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error handling browser URL load.");
            }
        }

        /// <summary>
        /// Reacts to the page being left, not the new one: _lastUrl holds the previous page and is
        /// only updated at the end. A form is treated as finished once the browser navigates away
        /// from it.
        /// </summary>
        private void urlChanged(string url)
        {
            //update our list of site URLs.
            if (url.Contains("about:blank"))
            {
                //embedded browser is closing!
                if (_refreshGesture == RefreshGesture.BrowserClose)
                {
                    updateQueryMapParts(_modifiedSiteUrls);
                    _modifiedSiteUrls.Clear();
                }
            }
            else if (_lastUrl.Contains(_editFormName) || _lastUrl.Contains(_newFormName))
            {
                //the last url was an EditForm or NewForm
                if (_lastUrl.Contains(_editFormName))
                {
                    // Only edit forms refresh stand-alone topics, because an existing item's URL
                    // can be matched. A new form has no item URL yet.
                    updateStandAloneMapParts(_lastUrl);
                }

                //this assumes that the target of the new / edit form is in the SP Site.  That may
                //not always be true.
                var siteUrl = "";
                if (_lastUrl.Contains("/Lists/"))
                {
                    var index = _lastUrl.IndexOf("/Lists/");
                    siteUrl = _lastUrl.Substring(0, index);
                    _modifiedSiteUrls.Add(siteUrl);
                }

                //udpate if we're supposed to.
                if (_modifiedSiteUrls != null && _modifiedSiteUrls.Count > 0 && _refreshGesture == RefreshGesture.URLChanged)
                {
                    updateQueryMapParts(_modifiedSiteUrls);
                }

                // In BrowserClose mode the recorded sites are kept until the browser closes.
                if (_refreshGesture == RefreshGesture.URLChanged)
                {
                    _modifiedSiteUrls.Clear(); //Clear the list since we are done updating.
                }
            }
            _lastUrl = url;
        }

        /// <summary>
        /// Does nothing when no document is active. The active document reference is released after
        /// the refresh.
        /// </summary>
        private void updateQueryMapParts(List<string> siteUrls)
        {
            Document doc = MMAppContext.Instance.MMApp.ActiveDocument;
            if (doc != null)
            {
                global::TelmeTro.Commands.SyncManager.Instance.RefreshMap(doc, true, siteUrls);
                Elnerex.ComUtilities.Release(doc);
            }
        }

        private void updateStandAloneMapParts(string editUrl)
        {
            Document doc = MMAppContext.Instance.MMApp.ActiveDocument;
            if (doc != null)
            {
                global::TelmeTro.Commands.SyncManager.Instance.RefreshStandAloneTopics(doc, true, editUrl);
                Elnerex.ComUtilities.Release(doc);
            }
        }

        /// <summary>
        /// A malformed URL is only logged, and no navigation happens.
        /// </summary>
        public void InvokeMMBrowser(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                InvokeMMBrowser(uri);
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error going to browser.");
            }
        }

        /// <summary>
        /// Looks up the browser add-in again on each call, independent of the hooked _viewerAddIn,
        /// and always releases it. Lookup exceptions propagate to the caller.
        /// </summary>
        public void InvokeMMBrowser(Uri browserURI)
        {
            IViewer browserAddIn = null;

            try
            {
                browserAddIn = (IViewer)MMAppContext.Instance.MMApp.GetAddInByProgramId("Elnerex.Mm8Browser.AddIn");
                if (browserAddIn != null)
                {
                    // Make sure the viewer pane is opened.
                    browserAddIn.OpenViewerPane();
                    // AbsoluteUri passes the escaped form of the URL to the viewer.
                    browserAddIn.EditDocument(browserURI.AbsoluteUri);
                }
            }
            finally
            {
                Elnerex.ComUtilities.Release(browserAddIn);
                browserAddIn = null;
            }
        }
    }
}
