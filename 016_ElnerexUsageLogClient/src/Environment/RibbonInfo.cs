using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class RibbonInfo

	/// <summary>
	/// This class holds data about the Ribbon window.
	/// </summary>
	[GuidAttribute("2FCE01F1-87A9-423B-ACA6-E5CFCCC72C8C")]
	[ClassInterface(ClassInterfaceType.None)]
	public class RibbonInfo : IRibbonInfo
	{
		#region data

		/// <summary>
		/// Normal by default. Nothing here reads the live ribbon.
		/// </summary>
		private WindowState _state;

		#endregion //data

		#region contructor

		/// <summary>
		/// Default constructor for the RibbonInfo class.
		/// </summary>
		public RibbonInfo()
			: this(WindowState.Normal)
		{
		}
		/// <summary>
		/// Constructor for the RibbonInfo class.
		/// </summary>
		/// <param name="state">Ribbon window state</param>
		public RibbonInfo(WindowState state)
		{
			// The state is stored as given.
			_state = state;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Sets the Ribbon window state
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
		/// Gets or sets the Ribbon window state
		/// </summary>
		public WindowState State
		{
			get { return _state; }
			set { _state = value; }
		}

		#endregion //accessors
	}
	#endregion //public class RibbonInfo
}
