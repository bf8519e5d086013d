using Microsoft.Win32;

namespace Elnerex.UsageLog.Common.Utilities
{
	/// <summary>
	/// Support for registry reads and writes.
	/// </summary>

	public static class RegistryUtils
	{
		public static object ReadHkcuRegistryValue(string keyName, string valueName)
		{
			return ReadRegistryValue(Registry.CurrentUser, keyName, valueName);
		}

		public static object ReadHklmRegistryValue(string keyName, string valueName)
		{
			return ReadRegistryValue(Registry.LocalMachine, keyName, valueName);
		}

		/// <summary>
		/// Returns null if the key or the value does not exist.
		/// </summary>
		public static object ReadRegistryValue(RegistryKey hive, string keyName, string valueName)
		{
			object valueRead = null;

			using (RegistryKey regKey = hive.OpenSubKey(keyName))
			{
				if (regKey != null)
				{
					valueRead = regKey.GetValue(valueName);
				}
			}

			return valueRead;
		}

		public static bool WriteHkcuRegistryValue(string keyName, string valueName, object value, RegistryValueKind kind)
		{
			return WriteRegistryValue(Registry.CurrentUser, keyName, valueName, value, kind);
		}

		public static bool WriteHklmRegistryValue(string keyName, string valueName, object value, RegistryValueKind kind)
		{
			return WriteRegistryValue(Registry.LocalMachine, keyName, valueName, value, kind);
		}

		/// <summary>
		/// Creates the key if needed; returns false on any failure, such as no rights to HKLM,
		/// instead of throwing.
		/// </summary>
		public static bool WriteRegistryValue(RegistryKey hive, string keyName, string valueName, object value, RegistryValueKind kind)
		{
			bool succeeded = true;

			try
			{
				using (RegistryKey regKey = hive.CreateSubKey(keyName))
				{
					regKey.SetValue(valueName, value, kind);
				}
			}
			catch
			{
				succeeded = false;
			}

			return succeeded;
		}

		/// <summary>
		/// Check if the specified registry value has been stored in the current user hive.
		/// If the registry value has not been set then store the default value.
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="valueName"></param>
		/// <param name="defaultValue"></param>
		/// <param name="kind"></param>
		/// <returns>value from the registry or the default value if none is stored</returns>
		public static object InitializeHkcuRegistryValue(string keyName, string valueName, object defaultValue, RegistryValueKind kind)
		{
			return InitializeRegistryValue(Registry.CurrentUser, keyName, valueName, defaultValue, kind);
		}

		public static object InitializeHklmRegistryValue(string keyName, string valueName, object defaultValue, RegistryValueKind kind)
		{
			return InitializeRegistryValue(Registry.LocalMachine, keyName, valueName, defaultValue, kind);
		}

		/// <summary>
		/// Check if the specified registry value has been stored in the current hive.
		/// If the registry value has not been set then store the default value.
		/// </summary>
		/// <param name="hive"></param>
		/// <param name="keyName"></param>
		/// <param name="valueName"></param>
		/// <param name="defaultValue"></param>
		/// <param name="kind"></param>
		/// <returns>value from the registry or the default value if none is stored</returns>
		public static object InitializeRegistryValue(RegistryKey hive, string keyName, string valueName, object defaultValue, RegistryValueKind kind)
		{
			// Only a missing value is replaced; a stored zero or wrong type is returned as it is,
			// and callers deal with it.
			object valueToReturn = defaultValue;

			object valueToRead = ReadRegistryValue(hive, keyName, valueName);
			if (valueToRead == null)
			{
				// The result of the write is ignored, so the default is returned even if it could
				// not be stored.
				WriteRegistryValue(hive, keyName, valueName, defaultValue, kind);
			}
			else
			{
				valueToReturn = valueToRead;
			}

			return valueToReturn;
		}
	}
}
