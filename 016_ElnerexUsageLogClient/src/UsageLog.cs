using System;
using System.Runtime.InteropServices;
using Elnerex.UsageLog.Common;
using Elnerex.UsageLog.Common.Utilities;

namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// This class contains the intialization functions, functions for logging events and 
    /// functions to stop and start the logger.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("6686030E-E8A7-41D3-9EAE-055432FC8B00")]
    public class UsageLog : IDisposable, ILogger
    {
        private const string Startup = "Startup";
        private const string Shutdown = "Shutdown";
        private const string Application = "Application";
        private const string ApplicationStartup = "Application Startup";
        private const string ApplicationShutdown = "Application Shutdown";
                
        /// <summary>
        /// Static so every UsageLog instance in the process writes the same user and session ids.
        /// </summary>
        private static Guid __userGuid;
        private static Guid __sessionGuid;        
        private Logger _logger;
        private int _logBufferSize;        
        private bool _isInitialized;
        private Environment.SubscriptionInfo _subscriptionInfo;
        private string _language;
        private string _appInfo;

        /// <summary>
        /// Initalizes the logger state
        /// </summary>
        public UsageLog()
        {
            _logger = null;                        
            _logBufferSize = 0;            
            _isInitialized = false;
            _language = string.Empty;
            _appInfo = string.Empty;
        }

        /// <summary>
        /// Runs once per process, so all instances share one session guid until the process
        /// restarts.
        /// </summary>
        static UsageLog()
        {           
            InitializeGuids();
        }

        /// <summary>
        /// Disposeable interface implementation
        /// </summary>
        public void Dispose()
        {
            if (_logger != null)
            {
                _logger.Dispose();
            }
            _logger = null;
        }

        /// <summary>
        /// This function Initializes the UsageLog and Logs the Environment information for the first time
        /// </summary>
        public void Start()
        {
           // Initialize if not initialized
           Initialize();
           // The startup command is logged before the environment so it is the first entry of a
           // session.
           LogStartupCommandInformation();
           // Uses whatever subscription info was set beforehand, so SetSubscriptionInfo must be
           // called before Start for it to appear.
           LogStartupEnvironmentInformation();
        }

        /// <summary>
        /// This function logs the last event in the log
        /// </summary>
        public void ShutDown()
        {    
            // Only logs the event; the logger stays open until Dispose.
            LogShutdownCommandInformation();
        }
        /// <summary>
        /// This method retrieves the subscription info and sets it for the UsageLog object.
        /// </summary>
        /// <param name="subscriptionInfo">the subscription information</param>
        public void SetSubscriptionInfo(Environment.SubscriptionInfo subscriptionInfo)
        {
            _subscriptionInfo = subscriptionInfo;
        }

        /// <summary>
        /// Implementing LogEvent from the ILogger Interface
        /// </summary>
        /// <param name="eventType">Event type</param>
        /// <param name="commandInfo">Command Information</param>
        public void LogEvent(EventType eventType, CommandInfo commandInfo)
        {
            // Command events are dropped here and must go through LogCommandEvent, which builds
            // the full command context.
            if ((eventType == EventType.Command))
            {
                return;
            }
            EventInfo eventInfo = new EventInfo(eventType, commandInfo);
            Log(eventInfo);
        }

        /// <summary>
        /// Implementing LogCommandEvent from the ILogger Interface
        /// This passes on the information to the logger object to log the command event
        /// </summary>
        /// <param name="commandID">Command ID</param>
        /// <param name="commandName">Command Name</param>
        /// <param name="sourceID">Source ID</param>
        /// <param name="sourceDesc">Source Description</param>
        /// <param name="contextUI">Context UI</param>
        /// <param name="RibbonTabID">Ribbon Tab ID</param>
        /// <param name="RibbonTabURI">Ribbon Tab URI</param>
        /// <param name="previousRibbonTabId">Previous Ribbon Tab ID</param>
        /// <param name="TaskPaneId">Active Task pane ID</param>
        /// <param name="PreviousTaskPaneId">Previous Active Task pane ID</param>
        /// <param name="contextMenu">Context Menu</param>
        /// <param name="keyBoardUsed">Keyboard flag</param>
        /// <param name="language">Language</param>
        public void LogCommandEvent(string commandID,
                                    string commandName,
                                    string sourceID,
                                    string sourceDesc,
                                    CommandContextUI contextUI,
                                    string RibbonTabID,
                                    string RibbonTabURI,
                                    string previousRibbonTabId,
                                    string TaskPaneId,
                                    string PreviousTaskPaneId,
                                    string contextMenu,
                                    bool keyBoardUsed,
                                    string language)
        {
            // CommandContext takes the previous ribbon tab id first and the URI before the id,
            // unlike this method's parameter order.
            CommandContext commandContext = new CommandContext(contextUI, previousRibbonTabId, RibbonTabURI, RibbonTabID, 
                                                               TaskPaneId, PreviousTaskPaneId, contextMenu);
            CommandInfo commandInfo = new CommandInfo(commandID, commandName, sourceID, sourceDesc,
                                                      commandContext, keyBoardUsed, language);
            EventInfo eventInfo = new EventInfo(EventType.Command, commandInfo);
            Log(eventInfo);
        }

        /// <summary>
        /// Implementing LogEnvironment from the ILogger Interface
        /// This passes on the Environment information to the logger object to log the environment event
        /// </summary>
        /// <param name="environmentInfo">Environment Information</param>
        public void LogEnvironment(Environment.IEnvironmentInfo environmentInfo)
        {            
            // An IEnvironmentInfo that is not an EnvironmentInfo becomes null through the cast and
            // is logged as such.
            EventInfo eventInfo = new EventInfo(EventType.Environment, environmentInfo as Environment.EnvironmentInfo);
            Log(eventInfo);
        }

        /// <summary>
        /// This function Starts the LogSenderService.
        /// </summary>
        public void StartLogService()
        {
            // Any failure to start the service is swallowed, so callers get no signal that
            // uploading is not running.
            try
            {
                Utils.StartLogSenderService();                
            }
            catch
            {
            }
        }

        /// <summary>
        /// This function stops the LogSenderService.
        /// </summary>
        public void StopLogService()
        {
            try
            {
                Utils.StopLogSenderService();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Used internally. Archives the log files
        /// </summary>
        internal void Archive()
        {
            _logger.Archive();
        }

        /// <summary>
        /// Runs on every Start, so language and app info are read again each time.
        /// </summary>
        private void Initialize()
        {
            _language = Convert.ToString(RegistryUtils.ReadHklmRegistryValue("Software\\Elnerex\\MindManager\\15\\Settings\\", "ResourceLanguage"));
            // With an app version of 15.0 and language "en", this gives "MMD 15.0 en".
            _appInfo = string.Format("MMD {0} {1}", Utilities.GetProductVersion(), _language);
            
            InitializeLogger();
        }
        
        private void Log(EventInfo info)
        {
            // Every log call before a successful initialization, or after it failed, is silently
            // discarded.
            if (!_isInitialized)
            {
                return;
            }

            _logger.Log(new LogEntry(__userGuid, __sessionGuid, _appInfo, info));
        }

        private static void InitializeGuids()
        {
            __userGuid = SettingsManager.GetSettings().GetUserGuid();
            __sessionGuid = Guid.NewGuid();
        }

        internal static Guid UserGuid
        {
            get { return __userGuid; }
            private set { __userGuid = value; }
        }

        internal static Guid SessionGuid
        {
            get { return __sessionGuid; }
            private set { __sessionGuid = value; }
        }

        /// <summary>
        /// An existing logger is reused, so a repeated Start does not pick up a changed buffer
        /// size.
        /// </summary>
        private void InitializeLogger()
        {
            try
            {
                _logBufferSize = SettingsManager.GetSettings().GetLogBufferSize();
                if (_logger == null)
                {
                    _logger = new Logger(__userGuid.ToString(), _logBufferSize);
                }

                _isInitialized = true;
            }
            catch
            {
                _isInitialized = false;
            }
        }

        private void LogStartupCommandInformation()
        {
            CommandContext commandContext = new CommandContext(CommandContextUI.Application, null, null, null, null, null, null);
            CommandInfo commandInfo = new CommandInfo(Startup, ApplicationStartup, null, Application, 
                                                      commandContext, false, _language);
            
            EventInfo eventInfo = new EventInfo(EventType.Command, commandInfo);
            Log(eventInfo);
        }

        private void LogShutdownCommandInformation()
        {            
            CommandContext commandContext = new CommandContext(CommandContextUI.Application, null, null, null, null, null, null);
            CommandInfo commandInfo = new CommandInfo(Shutdown, ApplicationShutdown, null, Application, commandContext,
                                                      false, _language);
            
            EventInfo eventInfo = new EventInfo(EventType.Command, commandInfo);
            Log(eventInfo);
        }

        private void LogStartupEnvironmentInformation()
        {
            Environment.EnvironmentInfo environmentInfo = new Environment.EnvironmentInfo();
            environmentInfo.Initialize(_subscriptionInfo);
            EventInfo eventInfo = new EventInfo(EventType.Environment, environmentInfo);
            Log(eventInfo);
        }
    }
}
