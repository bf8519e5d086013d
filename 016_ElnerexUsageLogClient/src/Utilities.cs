using System;
using Elnerex.UsageLog.Common;
using Elnerex.UsageLog.Common.Utilities;

namespace Elnerex.UsageLog.Client
{
	#region public static class Utilities
	/// <summary>
	/// Static class containing utility methods and properties.
	/// </summary>
	public static class Utilities
	{
		#region methods

		/// <summary>
		/// Gets the MindManager product application version based on information from the registry.
		/// </summary>
		/// <returns>MindManager product version</returns>
		public static string GetProductVersion()
		{
			// Each part is read on its own and converted with Convert.ToString, so a missing value
			// becomes an empty string. For example, major 15 with a missing minor and build 1234
			// gives "15..1234".
			String major = Convert.ToString(RegistryUtils.ReadHklmRegistryValue("Software\\Elnerex\\MindManager\\15\\Settings\\",
																				 "ProductVersionMajor"));

			String minor = Convert.ToString(RegistryUtils.ReadHklmRegistryValue("Software\\Elnerex\\MindManager\\15\\Settings\\",
																				 "ProductVersionMinor"));

			String build = Convert.ToString(RegistryUtils.ReadHklmRegistryValue("Software\\Elnerex\\MindManager\\15\\Settings\\",
																				 "ProductVersionBuild"));

			return String.Format("{0}.{1}.{2}", major, minor, build);
		}
		#endregion
	}
	#endregion //public static class Utilities
}
