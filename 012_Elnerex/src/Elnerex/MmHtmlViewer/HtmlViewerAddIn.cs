using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Extensibility;

namespace Elnerex.MmHtmlViewer
{
    /// <summary>
    /// The HTML5 viewer export add-in: connects to the host and creates the export command and the options pane.
    /// ComVisibleAttribute is required for COM visibility because the default for
    /// contained classes is the the containing assembly's value
    /// </summary>
    [ComVisible(true)]
    [Guid("5C3E2B7A-9F14-4E61-B0A8-2D7F6C41E953")]
    [ProgIdAttribute("Elnerex.MmHtmlViewer.23")]
    [CLSCompliant(false)]
    public class HtmlViewerAddIn : IDTExtensibility2, IMmHtmlViewer
    {
        #region Add-In Properties

        /// <summary>
        /// Gets the display name of the add-in.
        /// </summary>
        public string DisplayName
        {
            get { return MmHtmlViewer.DisplayName; }
        }

        /// <summary>
        /// Gets the COM application object the add-in is running under.
        /// </summary>
        public Elnerex.MindManager.Interop.Application Application
        {
            get { return _application; }
        }

        /// <summary>
        /// The ProgId of this add-in without its version, as it is registered with the host.
        /// </summary>
        public string ProgramId
        {
            get
            {
                ProgIdAttribute progId = (ProgIdAttribute)TypeDescriptor.GetAttributes(GetType())[typeof(ProgIdAttribute)];
                string progIdValue = progId.Value;
                int lastIndex = progIdValue.LastIndexOf('.');
                //loose the Version #
                return lastIndex > 0 ? progIdValue.Substring(0, lastIndex) : progIdValue;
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
            _exportCommand = new HtmlViewerExportCommand(this);
            _optionPane = new HtmlViewerOptionPane(_application);
        }

        public void OnDeleteCommands()
        {
            _exportCommand.Dispose();
            _optionPane.Dispose();
        }

        public void HandleError(Exception se)
        {
            MessageBox.Show(default(IWin32Window), se.Message, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        #endregion IDTExtensibility2 Implementation

        /// <summary>
        /// Exports the map as an HTML5 page (IMmHtmlViewer, for callers of the add-in object).
        /// </summary>
        public bool Export(Elnerex.MindManager.Interop.Document document, string filename)
        {
            return _exportCommand.DoExport(document, filename);
        }

        private HtmlViewerExportCommand _exportCommand;

        private HtmlViewerOptionPane _optionPane;

        /// <summary>
        /// COM Application Object MindManager is running under.
        /// </summary>
        private Elnerex.MindManager.Interop.Application _application;
    }
}
