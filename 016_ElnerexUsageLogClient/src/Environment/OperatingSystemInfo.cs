using System;
using Elnerex.UsageLog.Common;
using System.Xml.Serialization;


namespace Elnerex.UsageLog.Client.Environment
{
	#region public class OperatingSystemInfo
	/// <summary>
	/// Class to hold information about the operating system
	/// </summary>
	public class OperatingSystemInfo
	{
		#region data

		/// <summary>
		/// Null until Initialize or a setter fills it.
		/// </summary>
		private string _version;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the OperatingSystemInfo class
		/// </summary>
		public OperatingSystemInfo()
			: this(null)
		{
		}

		/// <summary>
		/// Constructor for the OperatingSystemInfo class
		/// </summary>
		/// <param name="version">Version of the operating system</param>
		public OperatingSystemInfo(String version)
		{
			_version = version;
		}
		#endregion //constructor

		#region methods

		/// <summary>
		/// Instatiates the physical OS details for the OS
		/// </summary>
		public void Initialize()
		{
			// This is the runtime's OS version string, which includes the platform name and the
			// version numbers.
			_version = System.Environment.OSVersion.VersionString;
		}

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the version String
		/// </summary>
		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		#endregion
	}
	#endregion //public class OperatingSystemInfo
}
