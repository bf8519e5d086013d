using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Interop = Elnerex.MindManager.Interop;
using Elnerex;

using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    /// <summary>
    /// Component  
    /// </summary>
    internal partial class Component : IDisposable
    {
        #region Objects
        /// <summary>
        /// Elnerex MindManager application object
        /// </summary>
        internal static Interop.Application application;
        /// <summary>
        /// Option pane object
        /// </summary>
        internal Interop.OptionPane _optionPane;
        /// <summary>
        /// Task pane object
        /// </summary>
        internal Interop.TaskPane _taskPane;
        /// <summary>
        /// Events object
        /// </summary>
        internal static Events _events;
        /// <summary>
        /// Commands object
        /// </summary>
        Commands _commands;
        /// <summary>
        /// Controlstrips object
        /// </summary>
        ControlStrips _controlStrips;
        #endregion

        #region Properties

        /// <summary>
        /// Settings object
        /// </summary>
        internal static Settings settings;
        /// <summary>
        /// Ribbons object
        /// </summary>
        internal static Ribbons ribbon;
        /// <summary>
        /// Option pane object
        /// </summary>
        internal static OptionPane optionPane;
        /// <summary>
        /// Task pane object
        /// </summary>
        internal static TaskPane taskPane;
        /// <summary>
        /// Configuration map list
        /// </summary>
        internal static List<ConfigurationMap> configurationMaps;
        /// <summary>
        /// Schema type list
        /// </summary>
        internal static List<SchemaType> schemaTypes;
        /// <summary>
        /// Connections list
        /// </summary>
        internal static List<Connection> connections;
        /// <summary>
        /// Business type list
        /// </summary>
        internal static List<BusinessType> businessTypes;
        #endregion

        #region Thread
        /// <summary>
        /// Background thread that reads schema type, connection and settings files so the
        /// constructor returns without waiting on disk access.
        /// </summary>
        private Thread loadConfiguration;
        private UpdateUiDelegate updateUiDelegate;
        private delegate void UpdateUiDelegate();
        #endregion

        private bool disposed;

        #region Component()
        /// <summary>
        /// Constructor
        /// </summary>
        public Component(Interop.Application application)
        {
            //Sets the Elnerex Application class as a static class
            Component.application = application;

            //Initializes static lists
            schemaTypes = new List<SchemaType>();
            connections = new List<Connection>();
            businessTypes = new List<BusinessType>();
            configurationMaps = new List<ConfigurationMap>();

            //Loads lists with configuration data 
            if (!Utility.GetKey(DatabaseLinker.RegistryRunOnce))
            {
                // First-run setup runs only while the run-once registry value is unset;
                // AddRegistryValues then sets it, so later starts skip this block.
                AddFilesAndFolders();
                // Must follow AddFilesAndFolders, because the default database is copied into the
                // user folder that step creates.
                AddDefaultConnection();
                AddRegistryValues();
            }

            //Calls the different methods to add objects and handlers
            AddEvents();
            AddCommands();
            AddControlStripTypes();
            AddBusinessTypes();
            AddRibbons();
            AddTaskPanes();
            AddOptionPanes();

            // Attribute writes under this add-in's namespace neither mark documents as modified
            // nor add undo steps.
            application.SetCustomAttributeIsModifyingDocument(DatabaseLinker.Uri, false);
            application.SetCustomAttributeEmitsUndoHistory(DatabaseLinker.Uri, false);

            // Created before the thread starts because AddConfiguration marshals UI updates back
            // through this delegate once loading finishes.
            updateUiDelegate = new UpdateUiDelegate(UpdateUiElements);

            // Started last, after every pane exists: AddConfiguration ends by calling
            // taskPane.Invoke, so taskPane must already be built and its handle created.
            loadConfiguration = new Thread(new ParameterizedThreadStart(AddConfiguration));
            // The worker thread takes the caller's UI culture so resource strings shown from it,
            // such as load warnings, match MindManager's language.
            loadConfiguration.CurrentUICulture = CultureInfo.CurrentUICulture;
            // Paths are resolved here on the main thread and passed in, so the worker makes no
            // call on the application object.
            loadConfiguration.Start(new string[] { application.GetPath(Interop.MmDirectory.mmDirectorySystem), Utility.UserDir });
        }

        #region UpdateUiElements()
        /// <summary>
        /// Updates UI controls from within the main thread
        /// </summary>
        private void UpdateUiElements()
        {
            // Runs on the UI thread through Invoke, because the panes are Windows Forms controls
            // owned by the main thread.
            taskPane.UpdateConnections();
            ribbon.UpdateConnections();
            optionPane.UpdateConnections();
            taskPane.UpdateSettings();

            // The tab stays hidden from AddTaskPanes until settings are loaded, then takes the
            // saved value.
            _taskPane.TabVisible = Component.settings.ShowTaskPaneTab;
        }
        #endregion

        #region AddConfiguration()
        /// <summary>
        /// Method for loading connections and schema types
        /// </summary>
        /// <param name="data">Elnerex system directory path and user directory path</param>
        private void AddConfiguration(object data)
        {
            // The argument must be a two-element string array: system directory first, user
            // directory second, as built in the constructor.
            object[] array = (object[])data;
            string systemDirectory = (string)array[0];
            string userDirectory = (string)array[1];

            //Reads paths of connection and schema type files
            List<string> systemSchemaTypeFiles = new List<string>(Utility.GetFiles(systemDirectory, ("*" + DatabaseLinker.ExtensionSchemaType)));
            List<string> userConnectionFiles = new List<string>(Utility.GetFiles(userDirectory + DatabaseLinker.FolderConnection, ("*" + DatabaseLinker.ExtensionConnection)));
            List<string> userSchemaTypeFiles = new List<string>(Utility.GetFiles(userDirectory + DatabaseLinker.FolderSchemaType, ("*" + DatabaseLinker.ExtensionSchemaType)));

            //Adds loaded schema types into the schematype list
            foreach (string schemaTypeFile in systemSchemaTypeFiles)
            {
                // System schema types are added before user ones; when both define the same type,
                // the one added first is kept if AddSchemaType skips duplicates.
                SchemaType.AddSchemaType(SchemaType.LoadSchemaTypeFile(schemaTypeFile), false);
            }

            foreach (string schemaTypeFile in userSchemaTypeFiles)
            {
                SchemaType.AddSchemaType(SchemaType.LoadSchemaTypeFile(schemaTypeFile), false);
            }

            // Connections are loaded after all schema types, because Connection.AddConnection
            // rejects a connection whose type is not yet in schemaTypes.
            foreach (string connectionFile in userConnectionFiles)
            {
                Connection.AddConnection(Connection.LoadConnectionFile(connectionFile), false);
            }

            // Connections sort by name through Connection.CompareTo, so lists built from them
            // appear in alphabetical order.
            schemaTypes.Sort();
            connections.Sort();

            // Settings are assigned on the worker thread; until this line runs, settings is null
            // and handlers that read it cannot run yet.
            settings = Settings.LoadSettings(userDirectory + DatabaseLinker.FileNameSettings);
            taskPane.Invoke(updateUiDelegate);
        }
        #endregion

        #region AddFilesAndFolders()
        /// <summary>
        /// Method for creating the necessary folders
        /// </summary>
        private void AddFilesAndFolders()
        {
            Utility.CreateFolder(Utility.UserDir);
            Utility.CreateFolder(Utility.UserDir + DatabaseLinker.FolderConnection);
            Utility.CreateFolder(Utility.UserDir + DatabaseLinker.FolderSchemaType);
        }
        #endregion

        #region AddDefaultConnection()
        /// <summary>
        /// Method for creating the default connection
        /// </summary>
        private void AddDefaultConnection()
        {
            Utility.CopyDefaultDatabase(application.GetPath(Interop.MmDirectory.mmDirectorySystem) + DatabaseLinker.DefaultDatabase, Utility.UserDir + DatabaseLinker.DefaultDatabase);
            Utility.CreateConnection(Utility.UserDir + DatabaseLinker.DefaultDatabase);
        }
        #endregion

        #region AddRegistryValues()
        /// <summary>
        /// Method for creating the registry values
        /// </summary>
        /// <remarks>
        /// Most of the created values won't be needed, but have been 
        /// implemented for the sake of extensibility
        /// </remarks>
        private void AddRegistryValues()
        {
            // The run-once value is written first among these keys, so the constructor's first-run
            // block does not repeat on later starts.
            Utility.SetKey(DatabaseLinker.RegistryRunOnce, 1, true);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditConnections, 1, false);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditMbo, 1, false);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditRelations, 1, false);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditVisualisations, 1, false);
        }
        #endregion

        #region AddBusinessTypes()
        /// <summary>
        /// Method for creating all business types
        /// </summary>
        private void AddBusinessTypes()
        {
            // Builds business types from the topics of every document already open when the add-in
            // loads.
            foreach (Interop.Document document in application.AllDocuments)
            {
                foreach (Interop.Topic topic in document.Range(Interop.MmRange.mmRangeAllTopics, true))
                {
                    BusinessType.AddBusinessType(topic);
                }
            }
        }
        #endregion

        #region AddEvents()
        /// <summary>
        /// Method for creating the Events class
        /// </summary>
        private void AddEvents()
        {
            _events = new Events(application);
        }
        #endregion

        #region AddCommands()
        /// <summary>
        /// Method for creating the Commands class
        /// </summary>
        private void AddCommands()
        {
            _commands = new Commands(application);
        }
        #endregion

        #region AddControlStripTypes()
        /// <summary>
        /// Method for creating the ControlStrips class
        /// </summary>
        private void AddControlStripTypes()
        {
            _controlStrips = new ControlStrips(application);
        }
        #endregion

        #region AddRibbons()
        /// <summary>
        /// Method for creating the Ribbon class
        /// </summary>
        private void AddRibbons()
        {
            ribbon = new Ribbons(application, this);
        }
        #endregion

        #region AddTaskPanes()
        /// <summary>
        /// Method for creating the task pane and the TaskPane objects
        /// </summary>
        private void AddTaskPanes()
        {
            taskPane = new TaskPane(application);
            _taskPane = application.TaskPanes.Add(
                                                  (int)taskPane.Handle,
                                                  application.GetPath(Interop.MmDirectory.mmDirectorySystem) + DatabaseLinker.ImagePathTaskPane,
                                                  Resources.TaskPaneCaption,
                                                  Resources.TaskPaneCaption
                                                 );
            // Hidden until UpdateUiElements applies the ShowTaskPaneTab setting after background
            // loading ends.
            _taskPane.TabVisible = false;
        }
        #endregion
        #endregion

        #region Handlers

        #region _optionPane_Submit()
        private void _optionPane_Submit(Interop.OptionPane pOptionPane)
        {
            // The settings file is written only when a value changed, but the task pane is
            // refreshed either way.
            if (optionPane.ShownRecords != Component.settings.CountShownRecords ||
                optionPane.ShownRelations != Component.settings.CountShownRelationObjects ||
                optionPane.ShowTaskPaneTab != Component.settings.ShowTaskPaneTab)
            {
                settings.CountShownRecords = optionPane.ShownRecords;
                settings.CountShownRelationObjects = optionPane.ShownRelations;
                settings.ShowTaskPaneTab = optionPane.ShowTaskPaneTab;
                Settings.SaveSettings(settings, Utility.UserDir + DatabaseLinker.FileNameSettings);
            }
            taskPane.UpdateSettings();
            _taskPane.TabVisible = Component.settings.ShowTaskPaneTab;
            if (_taskPane.Visible && Component.settings.ShowTaskPaneTab)
            {
                _taskPane.Activate();
            }
            // The COM reference passed in by the event is released once the handler is done with
            // it.
            Utility.Release(pOptionPane);
        }
        #endregion

        #region _optionPane_InitializeData()
        /// <summary>
        /// Method for attaching custom UI to the Option pane
        /// </summary>
        /// <param name="pOptionPane">The optionpane that triggers the event</param>
        private void _optionPane_InitializeData(Interop.OptionPane pOptionPane)
        {
            optionPane.Initialize();
            // The COM reference passed in by the event is released here as well.
            Utility.Release(pOptionPane);
        }
        #endregion
        #endregion

        #region Dispose()
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because Dispose(true) has already released resources.
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
