using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class PanAndZoomInfo

	/// <summary>
	/// This class holds data about the Pan And Zoom window.
	/// </summary>
	[GuidAttribute("934B7B8D-1C56-439A-BD3B-3E012AE23C0E")]
	[ClassInterface(ClassInterfaceType.None)]
	public class PanAndZoomInfo : IPanAndZoomInfo
	{
		#region data

		/// <summary>
		/// False by default. The caller reports the real state.
		/// </summary>
		private bool _visible;

		#endregion //data

		#region contructor

		/// <summary>
		/// Default constructor for the PanAndZoomInfo class.
		/// </summary>
		public PanAndZoomInfo()
			: this(false)
		{
		}
		/// <summary>
		/// Constructor for the PanAndZoomInfo class.
		/// </summary>
		public PanAndZoomInfo(bool visible)
		{
			// The flag is stored as given.
			_visible = visible;
		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Gets or sets whether the Pan And Zoom window is visible or not
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		#endregion //accessors
	}
	#endregion //public class PanAndZoomInfo
}
