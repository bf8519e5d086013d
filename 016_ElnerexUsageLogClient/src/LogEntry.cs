using System;
using System.Xml.Serialization;
using Elnerex.UsageLog.Common;
using Elnerex.IO.Log;

namespace Elnerex.UsageLog.Client
{
	#region public class LogEntry

	/// <summary>
	/// This class holds all information about user actions or events
	/// </summary>
	public class LogEntry
	{
		#region data

		/// <summary>
		/// The user and session GUIDs are kept as strings so that an empty GUID can be stored as
		/// null.
		/// </summary>
		private String _userGuid;
		private String _sessionGuid;
		private Guid _entryGuid;
		private DateTime _timestamp;
		private String _appInfo;
		private EventInfo _eventInfo;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the LogEntry class.
		/// </summary>
		public LogEntry()
			: this(Guid.Empty, Guid.Empty, String.Empty, null)
		{
		}

		/// <summary>
		/// Constructor for the LogEntry class.
		/// </summary>
		/// <param name="userGuid">Guid for the user</param>
		/// <param name="sessionGuid">Guid for the session</param>
		/// <param name="appInfo">Application info</param>
		/// <param name="eventInfo">See EventInfo class</param>
		public LogEntry(Guid userGuid, Guid sessionGuid, String appInfo, EventInfo eventInfo)
		{
			// An empty GUID is stored as null instead of a string of zeros.
			if (userGuid != Guid.Empty)
			{
				_userGuid = userGuid.ToString();
			}
			else
			{
				_userGuid = null;
			}

			if (sessionGuid != Guid.Empty)
			{
				_sessionGuid = sessionGuid.ToString();
			}
			else
			{
				_sessionGuid = null;
			}

			// Each entry gets a new ID and a UTC timestamp when it is built. The parameterless
			// constructor used during deserialization also gets new ones until the setters
			// overwrite them.
			_entryGuid = Guid.NewGuid();
			_timestamp = DateTime.UtcNow;
			_appInfo = appInfo;
			_eventInfo = eventInfo;
		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Sets or gets the user Guid as a string value.
		/// </summary>
		public String ClientGuid
		{
			set { _userGuid = value; }
			get { return _userGuid; }
		}

		/// <summary>
		/// Sets or gets the session Guid as a string value.
		/// </summary>
		public String SessionGuid
		{
			set { _sessionGuid = value; }
			get { return _sessionGuid; }
		}

		/// <summary>
		/// Sets or gets the user event Guid
		/// </summary>
		public Guid EntryGuid
		{
			set { _entryGuid = value; }
			get { return _entryGuid; }
		}

		/// <summary>
		/// Sets or gets the date information
		/// </summary>
		public DateTime Timestamp
		{
			set { _timestamp = value; }
			get { return _timestamp; }
		}

		/// <summary>
		/// Sets or gets the application information
		/// </summary>
		public String App
		{
			set { _appInfo = value; }
			get { return _appInfo; }
		}

		/// <summary>
		/// Sets or gets the EventInfo class.
		/// </summary>
		public EventInfo EntryInformation
		{
			set { _eventInfo = value; }
			get { return _eventInfo; }
		}
		#endregion //accessors
	}
	#endregion //public class LogEntry
}
