/*
 * Holds the registry key paths and value names that the usage-logging settings are read from, the
 * defaults used when those values are absent, the size and time factors, and the executable,
 * process and window names used to find and control the log sender program.
 */
using System;
using System.IO;

namespace Elnerex.UsageLog.Common
{
	/// <summary>Contains global constants for the Usage logging system.</summary>
	public static class Constants
	{
		#region Public constants

		/// <summary>
		/// Key paths are relative and end in a backslash, and the Settings and Installer keys sit
		/// below this one.
		/// </summary>
		public const string MmKeyName = @"Software\Elnerex\MindManager\15\";
		public const string MmSettingsKeyName = @"Software\Elnerex\MindManager\15\Settings\";
		public const string MmInstallerKeyName = @"Software\Elnerex\MindManager\15\Installer\";
		public const string WinStartUpApplns = @"Software\Microsoft\Windows\CurrentVersion\Run";
		/// <summary>
		/// Value names are looked up under one of the key paths above, not on their own.
		/// </summary>
		public const string UserGuidValueName = "UserGuid";
		public const string UsageLogBufferSizeValueName = "UsageLogBufferSize";
		public const string UsageLogFileSizeLimitValueName = "UsageLogFileSizeLimit";
		public const string UsageLogServerUriValueName = "UsageLogServerUri";
		public const string UsageLogLastUploadTimestampValueName = "UsageLogLastUploadTimestamp";
		public const string UsageLogUploadIntervalValueName = "UsageLogUploadInterval";
		public const string AllowLoggingValueName = "AllowLogging";
		public const string BetaLoggingValueName = "BetaLogging";
		public const string UsageLogFolderSizeLimitValueName = "UsageLogFolderSizeLimit";
		public const string UsageLogFailedAttmeptsValueName = "UsageLogFailedAttmepts";
		public const string ProductVersionMajorValueName = "ProductVersionMajor";
		public const string ProductVersionMinorValueName = "ProductVersionMinor";
		public const string ProductVersionBuildValueName = "ProductVersionBuild";
		public const string ResourceLanguageValueName = "ResourceLanguage";
		public const string MMInstallationPath = "MainDir";

		public const string LocalUserDataDirectoryValueName = "LocalUserDataDirectory";

		/// <summary>
		/// "C:\Documents and Settings\[User]\Local Settings\Application Data\Elnerex\MindManager\15"
		/// </summary>
		public static string DefaultLocalUserDataDirectory
		{
			// Recomputed on every access, so it follows the local application data folder of
			// whichever user runs the code.
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Elnerex\MindManager\15");
			}
		}

		/// <summary>
		/// "DesignPartner"
		/// </summary>
		public static string DesignPartnerFolderName
		{
			// Returns the same literal on every call; it names a subfolder placed under the local
			// user data directory.
			get
			{
				return "DesignPartner";
			}
		}

		// Buffer/size limits

		public const int DefaultLogBufferSize = 50;
		public const int DefaultLogFolderSizeLimit = 50;
		/// <summary>
		/// 524288 bytes is 512 × 1024, that is 512 kilobytes.
		/// </summary>
		public const long DefaultLogFileSizeLimit = 524288;

		/// <summary>
		/// Logging is off unless a stored setting turns it on.
		/// </summary>
		public const bool DefaultUsageLogEnabled = false;

		// Destination and time intervals

		public const string DefaultServerUri = "http://usagelog.example/UsageLogServer/UsageLogServer.srf";
		/// <summary>
		/// An upper bound on counted upload failures.
		/// </summary>
		public const int MaxFailedAttempts = 10;

		/// <summary>
		/// In milliseconds: 4 × 60 × 60 × 1000 = 14,400,000.
		/// </summary>
		public const long DefaultUploadInterval = 4 * 60 * 60 * 1000L;			// 4 hours
		/// <summary>
		/// In milliseconds: 4 × 24 × 60 × 60 × 1000 = 345,600,000, still small enough for an int,
		/// held as long like the default.
		/// </summary>
		public const long MaxUploadInterval = 4 * 24 * 60 * 60 * 1000L;		// 4 days

		// Sizes

		public const int BytesPerKilobyte = 1024;
		/// <summary>
		/// 1024 × 1024 = 1,048,576 bytes.
		/// </summary>
		public const int BytesPerMegabyte = 1024 * 1024;

		// Time

		public const int MillisecondsPerSecond = 1000;

		// Settings

		public const string LogSenderApplnName = "MmDesignPartner.exe";
		/// <summary>
		/// The executable name without ".exe", the form that process lookup by name expects.
		/// </summary>
		public const string LogSenderProcessName = "MmDesignPartner";
		/// <summary>
		/// Must match the running sender's window title exactly, because its window is found by
		/// title.
		/// </summary>
		public const string LogSenderWindowTitle = "MindManager DesignPartner Application";

		// Testing constants

		public const string TestLogFileName = "TestData.xml";
		/// <summary>
		/// Test-only names.
		/// </summary>
		public const string TestOutputLogFileName = "TestData-0000-0000-0000-000000000000";

		#endregion Public constants
	}
}
