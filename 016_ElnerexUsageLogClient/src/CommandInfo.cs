using System;


namespace Elnerex.UsageLog.Client
{
	#region public class CommandInfo
	/// <summary>
	/// This is the class that holds data about commands clicked or executed.
	/// </summary>
	public class CommandInfo
	{
		#region data

		/// <summary>
		/// All fields stay null or false until a constructor or setter assigns them; nothing here
		/// validates or copies the values.
		/// </summary>
		private String _id;
		private String _name;
		private String _sourceID;
		private String _sourceName;
		private String _language;
		private CommandContext _commandContext;
		private Boolean _keyBoardUsed;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the CommandInfo class.
		/// </summary>
		public CommandInfo()
		{
			// Every reference field starts out null, so an entry built this way has no command,
			// source or context until its setters are called.
			_id = null;
			_name = null;
			_sourceID = null;
			_sourceName = null;
			_commandContext = null;
			_keyBoardUsed = false;
			_language = null;
		}

		/// <summary>
		/// Constructor for the CommandInfo class.
		/// </summary>
		/// <param name="id">Command ID</param>
		/// <param name="name">Command Name (nullable)</param>
		/// <param name="sourceID">Command Source ID</param>
		/// <param name="sourceName">Command Source Name (nullable)</param>
		/// <param name="context">Command Context (nullable)</param>
		/// <param name="keyboardUsed">Keyboard (bool)</param>
		/// <param name="language">User Locale (nullable)</param> 
		public CommandInfo(String id, String name, String sourceID, String sourceName, CommandContext context, Boolean keyboardUsed, String language)
		{
			// The values are stored as given, with no checks. Name, source name, context and
			// language may be null.
			_id = id;
			_name = name;
			_sourceID = sourceID;
			_sourceName = sourceName;
			_commandContext = context;
			_keyBoardUsed = keyboardUsed;
			_language = language;
		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Sets or gets the Command ID
		/// </summary>
		public String ID
		{
			set { _id = value; }
			get { return _id; }
		}
		/// <summary>
		/// Sets or gets the Command Name
		/// </summary>
		public String Name
		{
			set { _name = value; }
			get { return _name; }
		}
		/// <summary>
		/// Sets or gets the Command Language
		/// </summary>
		public String Language
		{
			set { _language = value; }
			get { return _language; }
		}
		/// <summary>
		/// Sets or gets the Command Source Add-in ID
		/// </summary>
		public String SourceID
		{
			set { _sourceID = value; }
			get { return _sourceID; }
		}
		/// <summary>
		/// Sets or gets the Command Source Add-in Name
		/// </summary>
		public String SourceName
		{
			set { _sourceName = value; }
			get { return _sourceName; }
		}
		/// <summary>
		/// Sets or gets the Command Context, see CommandContext class
		/// </summary>
		public CommandContext CommandContext
		{
			set { _commandContext = value; }
			get { return _commandContext; }
		}
		/// <summary>
		/// Sets or gets whether the keyboard was used to execute this command
		/// </summary>
		public Boolean KeyBoardUsed
		{
			set { _keyBoardUsed = value; }
			get { return _keyBoardUsed; }
		}
		#endregion //accessors
	}
	#endregion //public class CommandInfo

	#region public class CommandContext
	/// <summary>
	/// This is the class that holds data about the commands context
	/// </summary>
	public class CommandContext
	{
		#region data

		private CommandContextUI _commandContextUI;
		private RibbonTab _ribbonTab;
		private TaskPaneTab _taskPaneTab;
		private String _contextMenu;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the CommandContext class
		/// </summary>
		public CommandContext()
		{
			// The context menu field is not set here, so it keeps the default null for a reference
			// field.
			_commandContextUI = CommandContextUI.Unknown;
			_ribbonTab = null;
			_taskPaneTab = null;
		}

		/// <summary>
		/// Constructor for the CommandContext class
		/// </summary>
		/// <param name="contextUI">Where the command originated from (TaskPane, Ribbon, Other)</param>
		/// <param name="previousTabId">Previous Ribbon Tab ID</param>
		/// <param name="ribbonTabURI">Ribbon Tab URI</param>
		/// <param name="ribbonTabID">Ribbon Tab ID</param>
		/// <param name="TaskPaneTabId">TaskPane Tab ID</param>
		/// <param name="PreviousTaskPaneTabId">Previous TaskPane Tab ID</param>
		/// <param name="contextMenu">Context Menu ID</param>
		public CommandContext(CommandContextUI contextUI, String previousTabId, String ribbonTabURI, String ribbonTabID, string TaskPaneTabId, string PreviousTaskPaneTabId, String contextMenu)
		{
			// The UI origin is always stored. The tab and menu parts below are created only when
			// there is data for them.
			_commandContextUI = contextUI;

			// A ribbon tab is recorded when either the ID or the URI is present. For example, ID
			// null and URI "x" still produce a RibbonTab with a null ID.
			if (!String.IsNullOrEmpty(ribbonTabID) || !String.IsNullOrEmpty(ribbonTabURI))
			{
				_ribbonTab = new RibbonTab(ribbonTabID, ribbonTabURI, previousTabId);
			}
			else
			{
				_ribbonTab = null;
			}

			// An empty string is stored as null, so an empty menu and an absent menu look the same
			// afterwards.
			if (!String.IsNullOrEmpty(contextMenu))
			{
				_contextMenu = contextMenu;
			}
			else
			{
				_contextMenu = null;
			}

			// The previous task pane tab is only kept when a current tab ID is present. With
			// TaskPaneTabId empty, PreviousTaskPaneTabId is dropped even if it has a value.
			if (!String.IsNullOrEmpty(TaskPaneTabId))
			{
				_taskPaneTab = new TaskPaneTab(PreviousTaskPaneTabId, TaskPaneTabId);
			}
			else
			{
				_taskPaneTab = null;
			}

		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Sets or gets the CommandContextUI enum 
		/// </summary>
		public CommandContextUI CommandContextUI
		{
			set { _commandContextUI = value; }
			get { return _commandContextUI; }
		}

		/// <summary>
		/// Sets or gets the Ribbon tab info
		/// </summary>
		public RibbonTab RibbonTab
		{
			set { _ribbonTab = value; }
			get { return _ribbonTab; }
		}

        /// <summary>
        /// Sets or gets the ContextMenu info
        /// </summary>
        public String ContextMenu
        {
            set { _contextMenu = value; }
            get { return _contextMenu; }
        }

		/// <summary>
		/// sets or gets the TaskPane tab info
		/// </summary>
		public TaskPaneTab TaskPaneTab
		{
			set { _taskPaneTab = value; }
			get { return _taskPaneTab; }
		}

		#endregion //accessors
	}
	#endregion //public class CommandContext
}
