using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class WindowInfo

	/// <summary>
	/// This class holds data about the MindManager or WorkspaceManager window.
	/// </summary>
	[GuidAttribute("E94FB85F-0A55-4403-A6DD-BDAA559661E2")]
	[ClassInterface(ClassInterfaceType.None)]
	public class WindowInfo : IWindowInfo
	{
		#region data

		/// <summary>
		/// Normal by default. Nothing here reads the live window.
		/// </summary>
		private WindowState _state;

		#endregion //data

		#region contructor

		/// <summary>
		/// Default constructor for the WindowInfo class.
		/// </summary>
		public WindowInfo()
			: this(WindowState.Normal)
		{
		}
		/// <summary>
		/// Constructor for the WindowInfo class.
		/// </summary>
		/// <param name="state">Window state</param>
		public WindowInfo(WindowState state)
		{
			_state = state;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Sets the window state
		/// </summary>
		/// <param name="state">state</param>
		public void SetState(WindowState state)
		{
			// This has the same effect as the State setter.
			_state = state;
		}

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the window state
		/// </summary>
		public WindowState State
		{
			get { return _state; }
			set { _state = value; }
		}

		#endregion //accessors
	}
	#endregion //public class WindowInfo
}
