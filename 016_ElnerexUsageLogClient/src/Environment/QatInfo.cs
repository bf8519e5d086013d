using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class QatInfo

	/// <summary>
	/// This class holds data about the contents of the QAT when a new MindManager session is created
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("175119D8-153A-4E06-AB1F-370548B370B2")]
	public class QatInfo : IQatInfo
	{

		#region data

		/// <summary>
		/// Command IDs in QAT order. This may be null when nothing has been set.
		/// </summary>
		private string[] _contents;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the QatInfo class
		/// </summary>
		public QatInfo()
			: this (null)
		{
		}

		/// <summary>
		/// Constructor for the QatInfo class
		/// </summary>
		/// <param name="contents">Array of Command IDs that exist in the current QAT</param>
		private QatInfo(string[] contents)
		{
			// The array reference is kept and not copied.
			_contents = contents;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Sets the array of QAT command IDs
		/// </summary>
		/// <param name="contents">Array of Command IDs</param>
		public void SetContents(string[] contents)
		{
			// This replaces the whole array and has the same effect as the Contents setter.
			_contents = contents;
		}
		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the array of QAT command IDs
		/// </summary>
		public string[] Contents
		{
			get { return _contents; }
			set { _contents = value; }
		}

		#endregion //accessors
	}
	#endregion //public class QatInfo
}
