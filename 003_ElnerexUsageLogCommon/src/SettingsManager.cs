using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Elnerex.UsageLog.Common.Utilities;
using Microsoft.Win32;

namespace Elnerex.UsageLog.Common
{
	/// <summary>
	/// Process-wide cache of usage log settings; most getters read the registry once and then keep
	/// the value.
	/// </summary>
	public sealed class SettingsManager
	{
		#region Private constants

		private const string LogFileExtension = "txt";
		private const string TimestampFormat = "yyyyMMddHHmmssfff";
		private const string ArchiveNameFormat = "{0}.{1}.{2}";

		#endregion Private constants

		#region Private data members

		private static SettingsManager _instance;
		private Guid _userGuid;
		private int _logBufferSize;
		private int _logFolderSizeLimit;
		private long _logFileSizeLimit;
		private string _logFilename;
		private string _logFolderPath;
		private string _installationPath;
		private Uri _serverUri;
		private DateTime _lastUploadTimestamp;
		private long _uploadInterval;

		#endregion Private data members

		#region Constructor/destructor

		private SettingsManager()
		{

		}

		#endregion Constructor/destructor

		#region Public functions

		/// <summary>
		/// The lazy creation has no lock, so two threads calling at once can each create an
		/// instance.
		/// </summary>
		static public SettingsManager GetSettings()
		{
			// Create the one and only SettingsManager

			if (_instance == null)
			{
				_instance = new SettingsManager();
			}

			return _instance;
		}

		public string GetLogFileExtension()
		{
			return LogFileExtension;
		}

		public string GetLogFolderPath()
		{
			// We don't want to store the user's user guid as a subfolder name, so
			// we'll create a folder for DesignPartner logs
			if (String.IsNullOrEmpty(_logFolderPath))
			{
				// A per-user data folder set in HKCU overrides the default local application data
				// location.
				string localDataDir = (string)RegistryUtils.ReadHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.LocalUserDataDirectoryValueName);
				if (String.IsNullOrEmpty(localDataDir))
				{
					_logFolderPath = Path.Combine(Constants.DefaultLocalUserDataDirectory, Constants.DesignPartnerFolderName);
				}
				else
				{
					_logFolderPath = Path.Combine(localDataDir, Constants.DesignPartnerFolderName);
				}
			}

			return _logFolderPath;
		}

		public string GetLogFilename()
		{
			if (String.IsNullOrEmpty(_logFilename))
			{
				// The log file is named after the user guid, for example "<guid>.txt".
				_logFilename = String.Format("{0}.{1}", GetUserGuid().ToString(), LogFileExtension);
			}

			return _logFilename;
		}

		public string GetLogFilePath()
		{
			return Path.Combine(GetLogFolderPath(), GetLogFilename());
		}

		public string GetLogArchiveFilename()
		{
			// Produces "<guid>.<UTC yyyyMMddHHmmssfff>.txt", so archives sort by time and two
			// taken in the same millisecond share a name.
			return String.Format(ArchiveNameFormat,
			                     Path.GetFileNameWithoutExtension(GetLogFilename()),
			                     DateTime.UtcNow.ToString(TimestampFormat),
			                     LogFileExtension);
		}

		public Guid GetUserGuid()
		{
			// Read the user guid from the registry - if it is there then we'll use it
			// otherwise we'll generate one and save it in the registry
			if (_userGuid == Guid.Empty)
			{
				// Try to read the user guid from the registry
				string userGuid = (string)RegistryUtils.ReadHkcuRegistryValue(
					Constants.MmSettingsKeyName, Constants.UserGuidValueName);
				if (String.IsNullOrEmpty(userGuid))
				{
					// Generate a new user guid
					_userGuid = Guid.NewGuid();

					// Write the generated guid to the registry
					RegistryUtils.WriteHkcuRegistryValue(
						Constants.MmSettingsKeyName, Constants.UserGuidValueName, _userGuid.ToString(),
						RegistryValueKind.String);
				}
				else
				{
					// A stored value that is not a valid guid makes this constructor throw.
					_userGuid = new Guid(userGuid);
				}
			}

			return _userGuid;
		}

		public int GetLogBufferSize()
		{
			// Zero means "not loaded", which is why a stored zero is replaced below.
			if (_logBufferSize == 0)
			{
				// The cast fails if the stored value is not a DWORD, since a QWORD reads back as
				// long.
				_logBufferSize = (int)RegistryUtils.InitializeHkcuRegistryValue(
					Constants.MmSettingsKeyName, Constants.UsageLogBufferSizeValueName, Constants.DefaultLogBufferSize,
					RegistryValueKind.DWord);

				// Ensure a zero value cannot be stored because if it is there next time then will be used.
				if (_logBufferSize == 0)
				{
					_logBufferSize = Constants.DefaultLogBufferSize;
					RegistryUtils.WriteHkcuRegistryValue(
						Constants.MmSettingsKeyName, Constants.UsageLogBufferSizeValueName, Constants.DefaultLogBufferSize,
						RegistryValueKind.DWord);
				}
			}

			return _logBufferSize;
		}

		public int GetLogFolderSizeLimit()
		{
			if (_logFolderSizeLimit == 0)
			{
				_logFolderSizeLimit = (int)RegistryUtils.InitializeHkcuRegistryValue(
					Constants.MmSettingsKeyName, Constants.UsageLogFolderSizeLimitValueName, Constants.DefaultLogFolderSizeLimit,
					RegistryValueKind.DWord);

				// Ensure a zero value cannot be stored because if it is there next time then will be used.
				if (_logFolderSizeLimit == 0)
				{
					_logFolderSizeLimit = Constants.DefaultLogFolderSizeLimit;
					RegistryUtils.WriteHkcuRegistryValue(
						Constants.MmSettingsKeyName, Constants.UsageLogFolderSizeLimitValueName, Constants.DefaultLogFolderSizeLimit,
						RegistryValueKind.DWord);
				}
			}

			return _logFolderSizeLimit;
		}

		public long GetLogFileSizeLimit()
		{
			if (_logFileSizeLimit == 0)
			{
				// May be a DWORD, written by the zero check below, or a QWORD, so both int and
				// long are accepted.
				object valueRead = RegistryUtils.InitializeHkcuRegistryValue(
					Constants.MmSettingsKeyName, Constants.UsageLogFileSizeLimitValueName, Constants.DefaultLogFileSizeLimit,
					RegistryValueKind.QWord);

				// Test if this is an int or a long
				if ((valueRead != null) && (valueRead is int))
				{
					_logFileSizeLimit = (int)valueRead;
				}
				else if ((valueRead != null) && (valueRead is long))
				{
					_logFileSizeLimit = (long)valueRead;
				}
				else
				{
					_logFileSizeLimit = Constants.DefaultLogFileSizeLimit;
				}

				// Ensure a zero value cannot be stored because if zero is stored next time then it will be used.
				if (_logFileSizeLimit == 0)
				{
					_logFileSizeLimit = Constants.DefaultLogFileSizeLimit;
					// Rewritten as a DWORD, which is why the read above must accept an int.
					RegistryUtils.WriteHkcuRegistryValue(
						Constants.MmSettingsKeyName, Constants.UsageLogFileSizeLimitValueName, Constants.DefaultLogFileSizeLimit,
						RegistryValueKind.DWord);
				}
			}

			return _logFileSizeLimit;
		}

		public Uri GetServerUri()
		{
			if (_serverUri == null)
			{
				// Read from HKLM, and the default is written back there; that write fails quietly
				// without rights to HKLM.
				string serverUri = (string)RegistryUtils.ReadHklmRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogServerUriValueName);
				if (String.IsNullOrEmpty(serverUri))
				{
					_serverUri = new Uri(Constants.DefaultServerUri);

					RegistryUtils.WriteHklmRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogServerUriValueName,
					                                     Constants.DefaultServerUri, RegistryValueKind.String);
				}
				else
				{
					_serverUri = new Uri(serverUri);
				}
			}

			return _serverUri;
		}

		public DateTime GetLastUploadTimestamp()
		{
			// Read the last upload timestamp from the registry - if it is not there
			// then DateTime.MinValue is returned
			if (_lastUploadTimestamp == DateTime.MinValue)
			{
				// Try to read the last upload timestamp from the registry
				object valueRead = RegistryUtils.ReadHkcuRegistryValue(
					Constants.MmSettingsKeyName, Constants.UsageLogLastUploadTimestampValueName);
				// A value stored as anything other than a QWORD makes this unboxing cast throw.
				long dateTimeTick = (valueRead == null) ? 0 : (long)valueRead;

				if (dateTimeTick == 0)
				{
					return DateTime.MinValue;
				}
				else
				{
					_lastUploadTimestamp = new DateTime(dateTimeTick);
				}
			}
			return _lastUploadTimestamp;
		}

		public long GetUploadInterval()
		{
			// This will store the default upload interval if not there
			_uploadInterval = (long)RegistryUtils.InitializeHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogUploadIntervalValueName,
			                                                                  Constants.DefaultUploadInterval, RegistryValueKind.QWord);
			// Ensure zero value is not stored as this will be used if it is there
			if (_uploadInterval == 0)
			{
				_uploadInterval = Constants.DefaultUploadInterval;
				RegistryUtils.WriteHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogUploadIntervalValueName, Constants.DefaultUploadInterval, RegistryValueKind.QWord);
			}

			return _uploadInterval;
		}

		/// <summary>
		/// Zero or negative values are ignored and leave the stored interval unchanged.
		/// </summary>
		public void SetUploadInterval(long uploadInterval)
		{
			if (uploadInterval > 0)
			{
				RegistryUtils.WriteHkcuRegistryValue(
					Constants.MmSettingsKeyName, Constants.UsageLogUploadIntervalValueName, uploadInterval, RegistryValueKind.QWord);
			}
		}

		public int GetFailedAttempts()
		{
			object valueRead = RegistryUtils.ReadHkcuRegistryValue(
				Constants.MmSettingsKeyName, Constants.UsageLogFailedAttmeptsValueName);
			if (valueRead != null)
			{
				// Parses through ToString so that both DWORD and QWORD values work.
				return int.Parse(valueRead.ToString());
			}
			return 0;
		}

		public void SetFailedAttempts(int failedAttempts)
		{
			RegistryUtils.WriteHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogFailedAttmeptsValueName, failedAttempts, RegistryValueKind.QWord);
		}

		public bool GetAllowLogging()
		{
			bool isLoggingEnabled = false;

			//Check for the logging key to be set from the MM's options
            object mmFeedbackEnabled = RegistryUtils.ReadHkcuRegistryValue( Constants.MmSettingsKeyName, Constants.AllowLoggingValueName);

			//Check if its a Pre Release NVBuild
			object betaLogEnable = RegistryUtils.ReadHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.BetaLoggingValueName); 

            if (mmFeedbackEnabled != null)
			{
				// BetaLogging only counts when AllowLogging is present; if AllowLogging is
				// missing, logging is off whatever BetaLogging says.
				if ((int.Parse(mmFeedbackEnabled.ToString()) == 1) || ((betaLogEnable != null) && (int.Parse(betaLogEnable.ToString()) == 1)))
				{
					isLoggingEnabled = true;
				}
			}

			return isLoggingEnabled;
		}

		public string GetInstallationPath()
		{
			if (String.IsNullOrEmpty(_installationPath))
			{
				// Setup the installation path
				_installationPath = RegistryUtils.ReadHklmRegistryValue(Constants.MmInstallerKeyName, Constants.MMInstallationPath) as string;
			}
			return _installationPath;
		}


		#endregion Public functions
		#region Private functions

		private string GetCurrentUsername()
		{
			string username = null;

			ManagementClass computerSystem = new ManagementClass("Win32_ComputerSystem");
			ManagementObjectCollection computerSystemCollection = computerSystem.GetInstances();

			foreach (ManagementObject aComputerSystem in computerSystemCollection)
			{
				string tmpUsername = (string)aComputerSystem["Username"];
				if (!String.IsNullOrEmpty(tmpUsername))
				{
					username = tmpUsername;
					break;
				}
			}

			// Strip off the domain name.
			int pos1 = username.LastIndexOf("\\");
			if (pos1 != -1)
                username = username.Substring(pos1 + 1);
			return username;
		}

		#endregion Private functions
	}
}
