using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Elnerex.UsageLog.Client.Environment
{
	#region public class VideoInfo
	/// <summary>
	/// This class holds data about the physical displays.
	/// </summary>
	public class VideoInfo
	{
		#region data

		/// <summary>
		/// This is null until Initialize or a setter fills it. Initialize replaces any earlier
		/// list.
		/// </summary>
		private List<Display> _displays;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default contructor for the VideoInfo class.
		/// </summary>
		public VideoInfo()
		{
			_displays = null;
		}

		/// <summary>
		/// Constructor for the VideoInfo class.
		/// </summary>
		/// <param name="displays">List containing display information</param>
		public VideoInfo(List<Display> displays)
		{
			// This is a shallow copy of the list, so the Display objects are shared. A null
			// argument throws.
			_displays = new List<Display>(displays);
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Inits the physical display data for the OS
		/// </summary>
		public void Initialize()
		{
			_displays = new List<Display>();
			// There is one entry per screen, in Screen.AllScreens order, with bounds taken from
			// the full screen rather than the working area.
			foreach (Screen screen in Screen.AllScreens)
			{
				Rectangle rect = screen.Bounds;
				_displays.Add(new Display(new BoundsInfo(rect.X, rect.Y, rect.Width, rect.Height), screen.BitsPerPixel, screen.Primary));
			}
		}

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the video display data.
		/// </summary>
		public List<Display> Displays
		{
			get { return _displays; }
			set { _displays = value; }
		}

		#endregion //accessors
	}
	#endregion //public class VideoInfo
}
