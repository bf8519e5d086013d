/*
 * Implements a COM-visible add-in that the host application loads through the IDTExtensibility2
 * connection callbacks. OnConnection sets the UI culture from the host's language, builds a
 * ViewerComponent and subscribes to its form's URL-changing notification, which is re-raised as
 * BrowserUrlLoaded. The IViewer members forward to that component or its form, while the
 * IE-warning members go to RegistryHelper instead. OnDisconnection detaches the handler and
 * disposes the component.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Globalization;
using System.Threading;
using Extensibility;
using Elnerex.MindManager.Interop;
using MindManagerViewer.Log;

namespace MindManagerViewer
{
    #region Exceptions

    public class InitializeException : Exception
    {
        public InitializeException()
        {
        }
    }
    #endregion

    /// <summary>
    /// The Guid and ProgId are the identities under which COM registration exposes this class for
    /// the host to create.
    /// </summary>
    [Guid("0D5A5A13-4869-48E3-90BC-60C055FEC475")]
    [ProgId("Elnerex.Mm8Browser.AddIn.23")]
    [ComVisible(true)]
    [CLSCompliant(false)]
    public class Connect : IDTExtensibility2, IViewer
    {
        #region Private Variables
        /// <summary>
        /// Created in OnConnection and set to null by Dispose; every IViewer member except the
        /// IE-warning ones reaches through it.
        /// </summary>
        private ViewerComponent _component = null;
        #endregion

        #region Events
        /// <summary>
        /// Raised from ViewerForm_OnUrlChanging each time the viewer form reports a URL change.
        /// </summary>
        public event BrowserUrlLoadedEventHandler BrowserUrlLoaded;
        #endregion

        #region Constructors
        public Connect()
        {
        }
        #endregion

        #region IDTExtensibility2 Members
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            try
            {
                var app = (Elnerex.MindManager.Interop.Application)application;
                // The cast throws if the host passes another object type, and that is caught
                // below. The culture is set before the component is built, so forms created
                // afterwards on this thread look up localized resources in the host's language.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(app.MindManagerLanguage);

                _component = new ViewerComponent(application);
                _component.Initialize();
                // Initialize can leave ViewerForm null, so the handler is attached only when a
                // form exists.
                if (_component.ViewerForm != null)
                    _component.ViewerForm.OnUrlChanging += ViewerForm_OnUrlChanging;
            }
            catch (Exception ex)
            {
                // A failure here, including the cast or Initialize, goes to Utility.HandleError
                // instead of propagating back to the host.
                Utility.HandleError(ex);
            }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            try
            {
                // The handler is detached before Dispose, so the form no longer calls back into
                // this object.
                if (_component.ViewerForm != null)
                    _component.ViewerForm.OnUrlChanging -= ViewerForm_OnUrlChanging;
                Dispose();
            }
            catch (Exception ex)
            {
                Utility.HandleError(ex);
            }
        }

        public void OnAddInsUpdate(ref System.Array custom)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Utility.HandleError(ex);
            }
        }
        public void OnStartupComplete(ref System.Array custom)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Utility.HandleError(ex);
            }
        }
        public void OnBeginShutdown(ref System.Array custom)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Utility.HandleError(ex);
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// In both branches _component ends up null. A second Dispose therefore skips the component
        /// and does nothing more.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_component != null)
                    _component.Dispose();
            }
            _component = null;
        }
        #endregion

        private void ViewerForm_OnUrlChanging()
        {
            // Any exception from a subscriber is caught and discarded, so it never reaches the
            // viewer form that raised the change.
            if (BrowserUrlLoaded != null)
            {
                try
                {
                    BrowserUrlLoaded();
                }
                catch
                {
                }
            }
        }

        #region IViewer Members
        /// <summary>
        /// These members require OnConnection to have created the component and Dispose not to have
        /// run yet.
        /// </summary>
        public void OpenViewerPane()
        {
            _component.OpenViewerPane();
        }

        public void CloseViewerPane()
        {
            _component.CloseViewerPane();
        }

        public bool IsViewerPaneOpen
        {
            get { return _component.IsViewerPaneOpen; }
        }

        public string BrowserURL
        {
            get { return _component.BrowserURL; }
        }

        public bool AutoViewAttachments
        {
            get { return _component.AutoViewAttachments; }
            set { _component.AutoViewAttachments = value; }
        }

        public bool AutoViewHyperlinks
        {
            get { return _component.AutoViewHyperlinks; }
            set { _component.AutoViewHyperlinks = value; }
        }

        public void EditDocument(string strPath)
        {
            _component.EditDocument(strPath);
        }

        public void CloseDocument()
        {
            _component.CloseDocument();
        }

        public void ViewDocument(string strURI)
        {
            _component.ViewDocument(strURI);
        }

        /// <summary>
        /// These members call ViewerForm directly, which Initialize can leave null.
        /// </summary>
        public void EditConnectDocument(string mjcPath)
        {
            _component.ViewerForm.EditConnectDocument(mjcPath);
        }

        public void ViewConnectDocument(string mjcPath)
        {
            _component.ViewerForm.ViewConnectDocument(mjcPath);
        }

        public void OpenHomeURL()
        {
            _component.ViewerForm.OpenHomeURL();
        }

        public void StopBrowsing()
        {
            _component.ViewerForm.StopBrowsing();
        }

        public void RefreshPage()
        {
            _component.ViewerForm.RefreshBrowser();
        }

        /// <summary>
        /// The IE warning setting is read and changed through RegistryHelper without the component,
        /// so it does not depend on the pane's state.
        /// </summary>
        public bool IsIEWarningEnabled()
        {
            return RegistryHelper.IsIEWarningEnabled();
        }

        public void EnableIEWarning()
        {
            RegistryHelper.EnableIEWarning();
        }

        public void DisableIEWarning()
        {
            // With saveToRegistry set to true, the disabled state is written to the registry.
            RegistryHelper.DisableIEWarning(saveToRegistry: true);
        }

        public void SelectHyperlink(Topic topic)
        {
            _component.SelectHyperlink(topic);
        }

        public void SelectAttachment(Topic topic, int attachmentIndex)
        {
            _component.SelectAttachment(topic, attachmentIndex);
        }
        #endregion
    }
}
