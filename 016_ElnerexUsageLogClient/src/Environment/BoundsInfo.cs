using System;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class BoundsInfo
	/// <summary>
	/// Class to hold the Height and Width bounds of the display
	/// </summary>
	public class BoundsInfo
	{
		#region data

		/// <summary>
		/// These are pixel values in screen coordinates. X and Y can be negative for displays
		/// placed left of or above the primary one.
		/// </summary>
		private Int32 _x;
		private Int32 _y;
		private Int32 _width;
		private Int32 _height;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the BoundsInfo class
		/// </summary>
		public BoundsInfo()
			:this(0, 0, 0 ,0)
		{
		}

		/// <summary>
		/// Constructor for the BoundsInfo class
		/// </summary>
		/// <param name="x">Starting x-coordinate of display</param>
		/// <param name="y">Starting y-coordinate of display</param>
		/// <param name="width">Total width of display</param>
		/// <param name="height">Total height of display</param>
		public BoundsInfo(Int32 x, Int32 y, Int32 width, Int32 height)
		{
			// The values are stored as given. Width and height are not checked for being positive.
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Gets or sets the starting x-coordinate of display
		/// </summary>
		public Int32 X
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// Gets or sets the starting y-coordinate of display
		/// </summary>
		public Int32 Y
		{
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// Gets or sets the width of display
		/// </summary>
		public Int32 Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Gets or sets the height of display
		/// </summary>
		public Int32 Height
		{
			get { return _height; }
			set { _height = value; }
		}
		#endregion //accessors
	}
	#endregion //public class BoundsInfo
}
