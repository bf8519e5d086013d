using System;
using Elnerex.UsageLog.Common.Utilities;
using System.Xml.Serialization;
using Elnerex.UsageLog.Common;

namespace Elnerex.UsageLog.Client.Environment
{
	#region public class MindManagerInfo

	/// <summary>
	/// Class to hold information about the MindManager application
	/// </summary>
	public class MindManagerInfo
	{
		#region data

		/// <summary>
		/// Any field whose source cannot be read keeps its constructor default: null,
		/// DateTime.MinValue, Unknown or null.
		/// </summary>
		private string _version;
		private DateTime _installationDate;
		private MmColorScheme _colorScheme;
		private TrialInfo _trialInfo;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the MindManagerInfo class
		/// </summary>
		public MindManagerInfo()
			: this(null, DateTime.MinValue, MmColorScheme.Unknown, null)
		{
		}

		/// <summary>
		/// Constructor for the MindManagerInfo class
		/// </summary>
		/// <param name="version">Version of MindManager application</param>
		/// <param name="installationDate">Installation date of the MindManager application</param>
		/// <param name="colorScheme">MindManager display color scheme used</param>
		/// <param name="trialInfo">Trial information, see TrialInfo class</param>
		public MindManagerInfo(String version, DateTime installationDate, MmColorScheme colorScheme, TrialInfo trialInfo)
		{
			_version = version;
			_installationDate = installationDate;
			_colorScheme = colorScheme;
			_trialInfo = trialInfo;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Inits the POD data for MindManagerInfo
		/// </summary>
		public void Initialize()
		{
			// Each value is read in its own try block, so one failure leaves only that field at
			// its default while the others are still read.
			try
			{
				_version = Utilities.GetProductVersion();
			}
			catch { }
			try
			{
				// The install time is read from HKLM. The string format is whatever
				// Utils.ParseMmRegistryDateTime accepts.
				String installDateTime = (String)RegistryUtils.ReadHklmRegistryValue("Software\\Elnerex\\MindManager\\15\\Installer\\",
																				   "InstallTime");
				_installationDate = Utils.ParseMmRegistryDateTime(installDateTime);
			}
			catch { }
			try
			{
				// The registry value is cast straight to the enum, which only works if it comes
				// back as a boxed value of matching type. Otherwise the cast throws and the scheme
				// stays as it was.
				_colorScheme = (MmColorScheme)RegistryUtils.ReadHkcuRegistryValue("Software\\Elnerex\\MindManager\\15\\Settings\\",
																				   "ColorScheme");
			}
			catch { }
			try
			{
				// The TrialInfo is assigned before Initialize runs, so if Initialize throws, a
				// default TrialInfo (not expired, 0 days) is still kept.
				_trialInfo = new TrialInfo();
				_trialInfo.Initialize();
			}
			catch { }
		}

		#endregion //methods

		#region accesssors

		/// <summary>
		/// Gets or sets the MindManager application version
		/// </summary>
		public string Version
		{
			set { _version = value; }
			get { return _version; }
		}

		/// <summary>
		/// Gets or sets the date and time of when the MindManager application was installed
		/// </summary>
		public DateTime InstallationDate
		{
			set { _installationDate = value; }
			get { return _installationDate; }
		}

		/// <summary>
		/// Get or sets the selected MindManager display color scheme, 
		/// refer to MmColorScheme enum for color scheme codes.
		/// </summary>
		public MmColorScheme ColorScheme
		{
			set { _colorScheme = value; }
			get { return _colorScheme; }
		}

		/// <summary>
		/// Gets or sets trial information
		/// </summary>
		public TrialInfo Trial
		{
			set { _trialInfo = value; }
			get { return _trialInfo; }
		}

		#endregion
	}
	#endregion //public class MindManagerInfo
}
