/*
 * Reports whether the machine has an Internet connection through wininet's
 * InternetGetConnectedState, and gives a power check that always answers true.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Common
{
	public static class SystemStatus
	{
		/// <summary>
		/// Defines Internet connection states as returned by InternetGetConnectedState.
		/// </summary>
		public enum InetConnState
		{
			/// <summary>
			/// Powers of two, so several states can be set together in one flags value.
			/// </summary>
			modem = 1,
			lan = 2,
			proxy = 4,
			ras = 16,
			offline = 32,
			configured = 64
		}

		[DllImport("wininet.dll", SetLastError=true, CharSet=CharSet.Ansi)]
		private static extern bool InternetGetConnectedState(ref int lpSFlags, int dwReserved);

		public static bool IsConnected()
		{
			int flags = 0;
			// Only the call's return value decides the result; the filled flags are ignored.
			if (InternetGetConnectedState(ref flags, 0))
			{
				return true;
			}
			
			return false;
		}

		public static bool IsPowered()
		{
			return true;
		}
	}
}
