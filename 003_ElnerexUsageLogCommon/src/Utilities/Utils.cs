using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Elnerex.UsageLog.Common.Utilities
{
	public static class Utils
	{
		/// <summary>
		/// The window message that asks a window to close.
		/// </summary>
		static readonly uint WM_CLOSE = 0x0010;
		private static readonly string ExceptionDialogCaption = "Elnerex MindManager";

		[DllImport( "User32.dll")]
		public static extern long SendMessage(uint hwnd, uint wMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("User32.dll")]
		public static extern uint FindWindow(string lpClassName, string lpWindowName);

		public static void HandleError(Exception ex)
		{
			string errMsg = String.Format("{0}\n{1}", ex.Message, ex.StackTrace);
			MessageBox.Show(null, errMsg, ExceptionDialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ShowExceptionDialog(string message)
		{
			MessageBox.Show(message, ExceptionDialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static DateTime ParseMmRegistryDateTime(string dateTime)
		{
			DateTime result = DateTime.MinValue;

			char[] delimiter = new char[] {'-', '|', ':'};
			// Expects "month-day-year|hour:minute:second"-style tokens, for example
			// "3-14-2011|13:05:09"; the result is UTC.
			string[] dateTokens = dateTime.Split(delimiter);

			try
			{
				int month = int.Parse(dateTokens[0]);
				int day = int.Parse(dateTokens[1]);
				int year = int.Parse(dateTokens[2]);
				int hour = int.Parse(dateTokens[3]);
				int minute = int.Parse(dateTokens[4]);
				int second = int.Parse(dateTokens[5]);
				result = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
			}
			catch (Exception ) 
			{
				// Missing tokens, non-numeric tokens and out-of-range dates all end up as this
				// ArgumentException.
				throw new ArgumentException("Cannot parse date/time string.");
			}

			return result;
		}

		#region Log Sender Service

		public static void StartLogSenderService()
		{
			// Get the installation path for MM
			string installationPath = SettingsManager.GetSettings().GetInstallationPath();
			if (String.IsNullOrEmpty(installationPath))
			{
				// Get out of here. Can't do anything without knowing where MM is installed
				return;
			}

			// Make sure we have a trailing slash
			if (installationPath.EndsWith("\\") == false)
			{
				installationPath = installationPath + "\\";
			}

			// Get the file to execute
			FileInfo logSenderAppln = new FileInfo(installationPath + Constants.LogSenderApplnName);

			// Make sure the file exists
			if (logSenderAppln.Exists == false)
			{
				// Can't do anything without the log sender application
				return;
			}

			// Find out if there is already a log sender running
			Process[] instances = Process.GetProcessesByName(Constants.LogSenderProcessName);
			// Any process with this name counts as running, whatever its path.
			if (instances.Length > 0)
			{
				// The service is running - get out of here
				return;
			}

			// Start up the service and let it run in the background. We want to get this happening as soon
			// as possible to catch log files that need uploading before we try to upload the current log file.
			Process process = new Process();
			process.StartInfo.FileName = logSenderAppln.FullName;
			process.EnableRaisingEvents = true;

			// The sender is started before the Run key is written, so it runs now as well as at
			// the next logon.
			process.Start();

			// Store the start up application so that the log sender service will restart after reboots
			using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(Constants.WinStartUpApplns, true))
			{
				// This will either create the value if it doesn't exist or 
				// update the value if it exists
				runKey.SetValue(Constants.LogSenderApplnName, logSenderAppln.FullName);
			}
		}

		public static void StopLogSenderService()
		{
			// Stop the app that sends log files by asking its window to close.

			// Get the installation path for MM
			string installationPath = SettingsManager.GetSettings().GetInstallationPath();
			if (String.IsNullOrEmpty(installationPath))
			{
				// Get out of here. Can't do anything without knowing where MM is installed
				return;
			}

			// Make sure we have a trailing slash
			if (installationPath.EndsWith("\\") == false)
			{
				installationPath = installationPath + "\\";
			}

			// Get the file to execute
			FileInfo logSenderAppln = new FileInfo(installationPath + Constants.LogSenderApplnName);

			// Make sure the file exists
			if (logSenderAppln.Exists == false)
			{
				// Can't do anything if the log sender application is not installed
				return;
			}

			try
			{
				// Shut the service down.
				// Try to get window handle of service 
				uint serviceWindow = FindWindow(null, Constants.LogSenderWindowTitle);

				// Tell the parent service window to close 
				// Ensures the quit proc is executed and all resources are freed 
				SendMessage(serviceWindow, Utils.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);

				// Remove the key that keeps the service running after reboots
				using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(Constants.WinStartUpApplns, true))
				{
					// Throws if the value is missing; the empty catch hides that and any other
					// failure.
					runKey.DeleteValue(Constants.LogSenderApplnName);
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion Log Sender Service
	}
}
