using System.Xml.Serialization;
using Elnerex.UsageLog.Client.Environment;
using Elnerex.UsageLog.Common;
using Elnerex.IO.Log;

namespace Elnerex.UsageLog.Client
{
	#region public class EventInfo

	/// <summary>
	/// This class holds information about the user event being
	/// logged.
	/// </summary>
	public class EventInfo
	{
		#region data

		/// <summary>
		/// Normally either the command or the environment part is set, depending on the
		/// constructor, and the other is null.
		/// </summary>
		private EventType _eventType;
		private CommandInfo _commandInfo;
		private EnvironmentInfo _environmentInfo;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the EventInfo class
		/// </summary>
		public EventInfo()
		{
			// General type with no payload.
			_eventType = EventType.General;
			_commandInfo = null;
			_environmentInfo = null;
		}

		/// <summary>
		/// Constructor for the EventInfo class
		/// </summary>
		/// <param name="eventType">See the EventType enum</param>
		/// <param name="commandInfo">See the CommandInfo class</param>
		public EventInfo(EventType eventType, CommandInfo commandInfo)
		{
			// This is for command events. The environment part stays null.
			_eventType = eventType;
			_commandInfo = commandInfo;
			_environmentInfo = null;
		}

		/// <summary>
		/// Constructor for the EventInfo class
		/// </summary>
		/// <param name="eventType">See EventType enum</param>
		/// <param name="environmentInfo">See EnvironmentInfo class</param>
		public EventInfo(EventType eventType, EnvironmentInfo environmentInfo)
		{
			// This is for environment events. The command part stays null.
			_eventType = eventType;
			_commandInfo = null;
			_environmentInfo = environmentInfo;
		}
		#endregion //constructor

		#region accesors

		/// <summary>
		/// Sets or gets the EventType enumeration
		/// </summary>
		public EventType EventType
		{
			set { _eventType = value; }
			get { return _eventType; }
		}

		/// <summary>
		/// Sets or gets the CommandInfo class
		/// </summary>
		public CommandInfo CommandInformation
		{
			set { _commandInfo = value; }
			get { return _commandInfo; }
		}

		/// <summary>
		/// Sets or gets the EnvironmentInfo class
		/// </summary>
		public EnvironmentInfo EnvironmentInformation
		{
			set { _environmentInfo = value; }
			get { return _environmentInfo; }
		}

		#endregion // accesors
	}
	#endregion //public class EventInfo
}
