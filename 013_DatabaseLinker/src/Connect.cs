using System;
using System.Runtime.InteropServices;
using Extensibility;
using Interop = Elnerex.MindManager.Interop;
using Microsoft.Win32;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;
using Elnerex;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// Elnerex MindManager connect COM add-in object.
    /// Implements IDTExtensibility2 interface on a dervied class of Component
    /// 
    /// The main plug-in class. This is the class that gets called 
    /// by MindManager when the plugin is started.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Elnerex.DatabaseLinker.AddIn.23")]
    [Guid("B7DC60E2-C732-4FBF-A45F-1B8A132C9416")]
    [CLSCompliant(false)]
    public class Connect : IDTExtensibility2
    {
        /// <summary>
        /// Handle to the Component class by which
        /// MindManager can access and configure the plugin
        /// </summary>
        /// <remarks>
        /// All of the initialization code goes in 
        /// this class or on handlers that are added 
        /// to this class in this constructor. You should
        /// do all of the necessary COM object creation in 
        /// this method so they will be cleaned up when 
        /// the OnDisconnection method is called.
        /// </remarks>
        private Component _component;

        #region Public
        /// <summary>
        /// MindManager creates this through COM, so a public constructor with no parameters is
        /// required.
        /// </summary>
        public Connect()
        {
        }
        #endregion

        #region IDTExtensibility2 Members  
        /// <summary>
        /// OnConnection method of IDTExtensibility2 interface of addin called by MindManager
        /// </summary> 
        /// <param name="application">Elnerex MindManager application object</param>
        /// <param name="connectMode">Description of how the add-in was loaded</param>
        /// <param name="addInInst">Description of the miscellaneous add-in object</param>
        /// <param name="custom">Array of miscellaneous objects (reserved for future use)</param>       
        public void OnConnection(object application,
                                 Extensibility.ext_ConnectMode connectMode,
                                 object addInInst,
                                 ref System.Array custom)
        {
            try
            {
                // MindManager passes its application object as an untyped object; this cast throws
                // if the host is not MindManager.
                Interop.Application mindManagerApplication = (Interop.Application)application;

                // The UI culture is set before Component is built, so resource strings and the
                // worker thread's copied culture follow MindManager's language.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(mindManagerApplication.MindManagerLanguage);

                // All setup runs in the Component constructor; when it throws, the error is
                // handled here, _component stays null, and OnDisconnection then skips disposal.
                _component = new Component(mindManagerApplication);
            }
            catch (Exception ex)
            {
                // Exceptions are kept from reaching the COM host, which would otherwise fail the
                // add-in's load.
                Utility.HandleError(ex);
            }
        }

        /// <summary>
        /// OnDisconnection method of IDTExtensibility2 interface of Add-in called by MindManager
        /// Use this method to clean up unneeded objects.
        /// </summary> 
        /// <param name="disconnectMode">Description of why the object disconnected</param>
        /// <param name="custom">Array of miscellaneous objects used in communication between MindManager and the Add-in (reserved for future use)</param>        
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode,
                                    ref System.Array custom)
        {
            try
            {
                // Null when OnConnection failed before the component was built.
                if (_component != null)
                    _component.Dispose();
            }
            catch (Exception e)
            {
                Utility.HandleError(e);
            }
        }
        #endregion

        #region OnAddInsUpdate()
        /// <summary>
        /// OnAddInsUpdate method of IDTExtensibility2 interface of Add-in called when the collection of available add-ins changes.
        /// Use this method to respond to the event that the collection of available add-ins has changed after load
        /// </summary>
        /// <param name="custom">Array of miscellaneous objects used in communication between MindManager and the Add-in</param>
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }
        #endregion

        #region OnStartupComplete()
        /// <summary>
        /// OnStartupComplete method of IDTExtensibility2 interface of Add-in called when addin is fully loaded by MindManager
        /// Use this method to respond to the event that the add-in is fully loaded, after all normal initialization at startup
        /// </summary>
        /// <param name="custom">Array of miscellaneous objects used in communication between MindManager and the Add-in</param>
        public void OnStartupComplete(ref System.Array custom)
        {
        }
        #endregion

        #region OnBeginShutdown()
        /// <summary>
        /// OnBeginShutdown method of IDTExtensibility2 interface of Add-in called when MindManager is preparing to shutdown
        /// Use this method to respond to the event of MindManager beginning a shutdown sequence,
        /// for example, it is shutting down because the user quit the application
        /// </summary>
        /// <param name="custom">Array of miscellaneous objects used in communication between MindManager and the Add-in</param>
        public void OnBeginShutdown(ref System.Array custom)
        {
        }
        #endregion
    }
}
