using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class AddInsInfo

	/// <summary>
	/// This class holds data about the add-ins loaded when a new MindManager session is created
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("F1782A55-977F-499A-B555-6F52EE50D509")]
	public class AddInsInfo : IAddInsInfo
	{
		#region data

		/// <summary>
		/// This may be null. The default constructor leaves it null, and no list is created here.
		/// </summary>
		private string[] _addIns;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the AddInsInfo class
		/// </summary>
		public AddInsInfo()
			: this(null)
		{
		}

		/// <summary>
		/// Constructor for the AddInsInfo class
		/// </summary>
		/// <param name="addIns">Array of loaded add-ins names</param>
		private AddInsInfo(string[] addIns)
		{
			// The array reference is stored as given, so later changes to the caller's array show
			// up here.
			_addIns = addIns;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Sets the array of add-in names
		/// </summary>
		/// <param name="addIns">Array of add-in names</param>
		public void SetAddIns(string[] addIns)
		{
			// This replaces the whole array and has the same effect as the AddIns setter.
			_addIns = addIns;
		}
		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the array of add-in names
		/// </summary>
		public string[] AddIns
		{
			get { return _addIns; }
			set { _addIns = value; }
		}

		#endregion //accessors
	}
	#endregion //public class AddInsInfo
}
