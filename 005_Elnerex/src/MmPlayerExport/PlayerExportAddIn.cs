using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmPlayerExport
{
    /// <summary>
    /// The Player export add-in: creates the export and send commands, and offers the same export to
    /// the host through IPlayerExport.
    /// </summary>
    [ComVisible(true)]
    [Guid("5B0E6C3A-2F41-4D7B-9C1E-8A4F2D6B7E05")]
    [ProgId("Elnerex.MmPlayerExport.7")]
    [CLSCompliant(false)]
    public class PlayerExportAddIn : IDTExtensibility2, IPlayerExport
    {
        #region Add-In Properties

        /// <summary>
        /// Gets the display name of the add-in.
        /// </summary>
        public string DisplayName
        {
            get { return MmPlayerExport.DisplayName; }
        }

        /// <summary>
        /// Gets the COM application object the add-in is running under.
        /// </summary>
        public Elnerex.MindManager.Interop.Application Application
        {
            get { return _application; }
        }

        /// <summary>
        /// The ProgId of this add-in without its version number, e.g. "Elnerex.MmPlayerExport".
        /// </summary>
        public string ProgramId
        {
            get
            {
                ProgIdAttribute progId = (ProgIdAttribute)TypeDescriptor.GetAttributes(GetType())[typeof(ProgIdAttribute)];
                string progIdValue = progId.Value;
                string progIdString = progIdValue;
                int lastIndex = progIdValue.LastIndexOf('.');
                //loose the Version #
                if (lastIndex > 0)
                {
                    progIdString = progIdValue.Substring(0, lastIndex);
                }
                return progIdString;
            }
        }

        #endregion

        #region IDTExtensibility2 Implementation

        public void OnConnection(Object application, ext_ConnectMode connectMode, Object addInInst, ref Array custom)
        {
            try
            {
                _application = (Elnerex.MindManager.Interop.Application)application;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(_application.MindManagerLanguage);
                OnCreateCommands();
            }
            catch (Exception se)
            {
                HandleError(se);
            }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                OnDeleteCommands();
                ComUtilities.Release(_application);
                _application = null;
            }
            catch (Exception se)
            {
                HandleError(se);
            }
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        public void OnCreateCommands()
        {
            _playerExportCommand = new PlayerExportCommand(this);
        }

        public void OnDeleteCommands()
        {
            _playerExportCommand.Dispose();
        }

        public void HandleError(Exception se)
        {
            MessageBoxOptions messageBoxOptions = 0;

            MessageBox.Show(default(IWin32Window), se.Message, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                MessageBoxDefaultButton.Button1, messageBoxOptions);
        }

        #endregion IDTExtensibility2 Implementation

        #region IPlayerExport Implementation

        /// <summary>
        /// Exports the document as a player file (PDF or SWF by the file name's extension) without any
        /// dialog; true when the file was written.
        /// </summary>
        public bool Export(Document document, string filename)
        {
            return _playerExportCommand.AutomatedExport(document, filename);
        }

        #endregion IPlayerExport Implementation

        private PlayerExportCommand _playerExportCommand;

        /// <summary>
        /// COM Application Object MindManager is running under.
        /// </summary>
        private Elnerex.MindManager.Interop.Application _application;
    }
}
