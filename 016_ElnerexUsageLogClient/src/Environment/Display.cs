using System;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class Display
	/// <summary>
	/// Class to hold information about a display
	/// </summary>
	public class Display
	{
		#region data

		/// <summary>
		/// Bounds may be null when the default constructor is used.
		/// </summary>
		private BoundsInfo _boundsInfo;
		private Int32 _bitsPerPixel;
		private Boolean _primary;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the Display class
		/// </summary>
		public Display() : this(null, 0, false)
		{
		}

		/// <summary>
		/// Contructor for the Display class
		/// </summary>
		/// <param name="bounds">Display boundaries (i.e. height and width), see BoundsInfo class</param>
		/// <param name="bitsPerPixel">Number of bits per pixel</param>
		/// <param name="primary">Specifies if this is the primary display</param>
		public Display(BoundsInfo bounds, Int32 bitsPerPixel, Boolean primary)
		{
			// The bounds object is stored by reference and not copied.
			_boundsInfo = bounds;
			_bitsPerPixel = bitsPerPixel;
			_primary = primary;
		}

		#endregion //constructor

		#region accessors

		/// <summary>
		/// Gets or sets the display boundaries data (i.e. height and width)
		/// </summary>
		public BoundsInfo Bounds
		{
			get { return _boundsInfo; }
			set { _boundsInfo = value; }
		}

		/// <summary>
		/// Gets or sets the display bit depth
		/// </summary>
		public Int32 BitsPerPixel
		{
			get { return _bitsPerPixel; }
			set { _bitsPerPixel = value; }
		}

		/// <summary>
		/// Gets or sets if this display is the primary display
		/// </summary>
		public Boolean Primary
		{
			get { return _primary; }
			set { _primary = value; }
		}

		#endregion //accessors
	}
	#endregion //public class Display
}
