// Written for the build: the add-in class (IDTExtensibility2) the first commit lacks, in the style of the
// suite's other add-ins, joining the pieces the part's files hold.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Extensibility;
using Elnerex.MindManager.Interop;
using TelmeTro.Commands;
using TelmeTro.MMHelpers;

namespace TelmeTro
{
    /// <summary>
    /// Connects the SharePoint add-in: sets MMAppContext's application, starts the activity reporters,
    /// registers the document event handlers, the business topics and control strips, and builds the
    /// ribbon commands.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C7C1A52-3B0E-4E8B-9A3E-0C1D2E3F4A23")]
    [ProgId("TelmeTro.AddIn.23")]
    [CLSCompliant(false)]
    public class TelmeTroAddIn : IDTExtensibility2
    {
        /// <summary>The ProgId without its version, under which the add-in's commands are registered.</summary>
        internal const string AddInProgId = "TelmeTro.AddIn";

        private Reporters _reporters;
        private MMUICommands _uiCommands;

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                Application app = (Application)application;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(app.MindManagerLanguage);
                MMAppContext.Instance.MMApp = app;
                Logging.Initialize();
                SiteConnections.AppSiteConnections.Load();

                _reporters = new Reporters();
                _reporters.DoWorkInBackground = false;
                _reporters.StartWork();

                registerEventHandlers();

                MMAppContext.Instance.SPAIBusinessTopic = new SPConnectorBusinessTopic();
                MMAppContext.Instance.SPAIBusinessTopic.Connect(app);
                MMAppContext.Instance.DashboardBusinessTopic = new SPDashboardBusinessTopic();
                MMAppContext.Instance.DashboardBusinessTopic.Connect(app);
                MMAppContext.Instance.LinkedBusinessTopic = new SPLinkedBusinessTopic();
                MMAppContext.Instance.LinkedBusinessTopic.Connect(app);

                MMAppContext.Instance.SPControlStrips = new SPAIControlStrips();
                MMAppContext.Instance.SPControlStrips.Connect(app);

                MMAppContext.Instance.EmbeddedBrowser = new MMEmbeddedBrowser();
                MMAppContext.Instance.EmbeddedBrowser.Initialize(app);

                _uiCommands = new MMUICommands();
                _uiCommands.DoWorkInBackground = false;
                _uiCommands.StartWork();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, TelmeTro.ErrMsg_Initialization, true);
            }
        }

        public void OnStartupComplete(ref Array custom)
        {
            SyncManager.Instance.Start();
            if (Properties.Settings.Default.PeriodicRefreshEnabled)
            {
                SyncManager.Instance.InitializePeriodicRefresh();
            }
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
            try
            {
                SyncManager.Instance.CancelAll();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error cancelling the SharePoint commands at shutdown.");
            }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                _uiCommands?.CleanUp();
                _uiCommands = null;
                _reporters?.CleanUp();
                _reporters = null;
                MMAppContext.Instance.Dispose();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disconnecting the SharePoint add-in.");
            }
        }

        /// <summary>Document open / close and topic changes drive the map's refresh and the sends to SharePoint.</summary>
        private void registerEventHandlers()
        {
            MMAppContext.Instance.EventHandlers = new MMEventHandlers();
            MMAppContext.Instance.EventHandlers.RegisterMMEvent(MmEventFlag.mmEventFlagDocumentOpen, false, true, null, onDocumentOpen);
            MMAppContext.Instance.EventHandlers.RegisterMMEvent(MmEventFlag.mmEventFlagDocumentClose, true, false, null, onDocumentClose);
            MMAppContext.Instance.EventHandlers.RegisterMMEvent(MmEventFlag.mmEventFlagObjectModified, false, true, null, onObjectModified);
        }

        private void onDocumentOpen(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            Document doc = pSource as Document;
            if (doc != null)
            {
                string mapIdentifier = MMUtils.GetMapIdentifier(doc);
                MMAppContext.Instance.AddOpenMap(mapIdentifier, false);
                SyncManager.Instance.AddToPeriodicRefresh(mapIdentifier);
            }
        }

        private void onDocumentClose(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            Document doc = pSource as Document;
            if (doc != null)
            {
                string mapIdentifier = MMUtils.GetMapIdentifier(doc);
                SyncManager.Instance.CancelMapCommands(mapIdentifier);
                SyncManager.Instance.RemoveFromPeriodicRefresh(mapIdentifier);
                MMAppContext.Instance.RemoveOpenMap(mapIdentifier);
            }
        }

        /// <summary>A changed synchronized topic (task fields, title) is sent back to its SharePoint item.</summary>
        private void onObjectModified(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            Topic topic = pSource as Topic;
            if (topic != null && MMAppContext.Instance.EventHandlers.IsTopicEnabled(topic.Guid) && topic.IsSynchronizedTopic())
            {
                SyncManager.Instance.AddUpdateToQueue(topic, null);
            }
        }
    }
}
