using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Extensibility;
using Elnerex.MindManager.Interop;

// ReSharper disable once CheckNamespace
namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Encapsulates the ExcelExportAddIn.
    /// </summary>
    [ComVisible(true), Guid("BDF2DDA2-85B6-4394-8450-8F891F5F6F71"), ProgId("Elnerex.Mm10ExcelExportAddIn.18"), CLSCompliant(false)]
    public class ExcelExportAddIn : IDTExtensibility2
    {
        /// <summary>
        /// Created in OnCreateCommands and disposed in OnDeleteCommands. Each command receives this
        /// add-in in its constructor, so it can reach the host through the Application property.
        /// </summary>
        private InteractiveExportToExcelCommand _exportToExcelCommand;

        private InteractiveSendToExcelCommand _sendToExcelCommand;

        /// <summary>
        /// Holds the host object between OnConnection and OnDisconnection. It is null before
        /// connection and is cleared again on disconnection.
        /// </summary>
        private Application _application;

        #region Properties

        /// <summary>
        /// Caption used for every error box this add-in shows.
        /// </summary>
        internal static string DisplayName => MmExcelExportAddIn.DisplayName;

        internal Application Application => _application;

        #endregion

        #region IDTExtensibility2 Implementation Methods

        /// <summary>
        ///   Called when a host application wants an add-in object to establish a new
        ///   connection to itself or when it wants an add-in object to reestablish
        ///   a connection that was formerly created and broken.
        /// </summary>
        /// <param name="application">
        /// The host application object that you can use to interact with the host application.
        /// </param>
        /// 
        /// <param name="connectMode">
        /// A value indicating how the add-in object was loaded by the host application.
        /// </param>
        /// 
        /// <param name="addInInst">
        /// A reference to the add-in object's COM instance.
        /// </param>
        /// 
        /// <param name="custom">
        /// A reference to an array of values passed to the object in the otherData
        /// attribute of the AddInDesignerObject element of the DSA file of an XML-based add-in,
        /// or in the application-specific attribute of the Extensibility element of the VBA add-in reference
        /// or of the add-in Project element for a Microsoft? .NET add-in.
        /// </param>
        
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            // Any SystemException raised while connecting is shown to the user instead of reaching
            // the host. This covers a failed cast of the host object and a language name the
            // CultureInfo constructor rejects.
            try
            {
                // The host object must implement the interop Application type. If it does not, the
                // cast throws InvalidCastException, which is caught below.
                _application = (Application)application;
                // use MM's language as the UI culture for this .NET thread.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(_application.MindManagerLanguage);
                // Runs after the UI culture is set. Resource lookups made while the commands are
                // built then resolve against the host's language, because resourceCulture is left
                // null.
                OnCreateCommands();
            }
            catch (SystemException se)
            {
                // Reports the failure in a message box captioned with the add-in's display name.
                ExceExportAddInUtilities.HandleError(se, DisplayName);
            }
        }

        /// <summary>
        ///   Called when a host application wants an add-in object to break its connection
        ///   and be prepared to be unloaded from memory.
        /// </summary>
        /// 
        /// <param name="disconnectMode">
        /// A value indicating that the add-in object is about to be disconnected from the host application.
        /// </param>
        /// 
        /// <param name="custom">
        /// A reference to an array of values passed to the object in the otherData
        /// attribute of the AddInDesignerObject element of the DSA file of an XML-based add-in,
        /// or in the application-specific attribute of the Extensibility element of the
        /// VBA add-in reference or of the add-in Project element for a .NET add-in.
        /// </param>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            // Catches every Exception, not only SystemException, so nothing escapes to the host
            // while the add-in unloads.
            try
            {
                // Disposal runs before _application is cleared. If disposal throws, _application
                // keeps its value.
                OnDeleteCommands();
                _application = null;
            }
            catch (Exception se)
            {
                ExceExportAddInUtilities.HandleError(se, DisplayName);
            }
        }

        /// <summary>
        /// Called when an add-in object's location has changed.
        /// </summary>
        /// 
        /// <param name="custom">
        /// A reference to an array of values passed to the add-in object in the otherData
        /// attribute of the AddInDesignerObject element of the DSA file of an XML-based add-in
        /// or in the application-specific attribute of the Extensibility element of the VBA add-in
        /// reference or of the add-in Project element for a .NET add-in.
        /// </param>
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        /// Called after add-ins have been loaded and the host application is ready to start.
        /// </summary>
        /// 
        /// <param name="custom">
        /// A reference to an array of values passed to the add-in object in the otherData
        /// attribute of the AddInDesignerObject element of the DSA file of an XML-based add-in,
        /// or in the application-specific attribute of the Extensibility element of the VBA add-in reference,
        /// or of the add-in Project element for a .NET add-in.
        /// </param>
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>
        /// Called when host application wants to terminate the session.
        /// </summary>
        /// 
        /// <param name="custom">
        /// A reference to an array of values passed to the add-in object in the otherData
        /// attribute of the AddInDesignerObject element of the DSA file of an XML-based add-in,
        /// or in the application-specific attribute of the Extensibility element of the
        /// VBA add-in reference or of the add-in Project element for a .NET add-in.
        /// </param>
        public void OnBeginShutdown(ref Array custom)
        {
        }

        #endregion

        #region Implementation Helper Methods

        /// <summary>
        /// Create this add-in's commands.
        /// </summary>
        private void OnCreateCommands()
        {
            // Both commands are given this add-in as their owner.
            _exportToExcelCommand = new InteractiveExportToExcelCommand(this);
            _sendToExcelCommand = new InteractiveSendToExcelCommand( this );
        }

        /// <summary>
        ///   Uninitialize and delete this add-in's commands.
        /// </summary>
        private void OnDeleteCommands()
        {
            _exportToExcelCommand.Dispose();
            _sendToExcelCommand.Dispose();
        }
        #endregion
    }
}
