/*
 * Reads and writes the add-in's settings under one fixed subkey, in either the current-user or the
 * local-machine hive, and looks up the installed Java runtime. Settings errors are shown through
 * Utils.HandleError and then swallowed, so callers get null or false instead of an exception. The
 * Java lookups swallow errors silently and fall back to zero or an empty string.
 */
#region

using System;
using System.Globalization;
using Microsoft.Win32;

#endregion

namespace Elnerex.MmPlayerExport.Utilities
{
    public static class RegistryUtils
    {
        /// <summary>
        /// Returns null when the subkey or value is missing, and also after any exception, which is
        /// first reported in an error box.
        /// </summary>
        public static object ReadUserRegistryKey(string keyName)
        {
            object value = null;
            try
            {
                using (var appKey =
                    Registry.CurrentUser.OpenSubKey(@"Software\Elnerex\MindManager\16\AddIns\Elnerex.MmPlayerExport.7"))
                    if (appKey != null)
                        value = appKey.GetValue(keyName);
            }
            catch (Exception ex)
            {
                Utils.HandleError(ex);
            }

            return value;
        }

        public static object ReadMachineRegistryKey(string keyName)
        {
            object value = null;
            try
            {
                using (var appKey =
                    Registry.LocalMachine.OpenSubKey(@"Software\Elnerex\MindManager\16\AddIns\Elnerex.MmPlayerExport.7"))
                    if (appKey != null)
                        value = appKey.GetValue(keyName);
            }
            catch (Exception ex)
            {
                Utils.HandleError(ex);
            }

            return value;
        }

        /// <summary>
        /// CreateSubKey opens the subkey or creates it, so the first write also makes the key. The
        /// method returns false only when an exception was caught and reported.
        /// </summary>
        public static bool WriteUserRegistryKey(string keyName, object keyValue,
            RegistryValueKind kind)
        {
            var bSuccess = true;
            try
            {
                using (var appKey =
                    Registry.CurrentUser.CreateSubKey(@"Software\Elnerex\MindManager\16\AddIns\Elnerex.MmPlayerExport.7"))
                    appKey.SetValue(keyName, keyValue, kind);
            }
            catch (Exception ex)
            {
                bSuccess = false;
                Utils.HandleError(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// This writes to the local-machine hive, which usually needs elevated rights. Without them
        /// the exception is reported and false is returned.
        /// </summary>
        public static bool WriteMachineRegistryKey(string keyName, object keyValue,
            RegistryValueKind kind)
        {
            var bSuccess = true;
            try
            {
                using (var appKey =
                    Registry.LocalMachine.CreateSubKey(
                        @"Software\Elnerex\MindManager\16\AddIns\Elnerex.MmPlayerExport.7"))
                    appKey.SetValue(keyName, keyValue, kind);
            }
            catch (Exception ex)
            {
                bSuccess = false;
                Utils.HandleError(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// Seeds a per-user setting. If no user value exists, it writes defaultValue and returns
        /// it; otherwise it returns the stored value. For example, with nothing stored and a
        /// default of 5, it stores and returns 5; with 7 stored, it returns 7. The result is the
        /// default even if the write fails, because WriteUserRegistryKey reports and swallows its
        /// own errors.
        /// </summary>
        public static object InitializeRegistryValue(string keyName, object defaultValue,
            RegistryValueKind kind)
        {
            var value = defaultValue;
            try
            {
                var existingValue = ReadUserRegistryKey(keyName);
                if (existingValue == null)
                    WriteUserRegistryKey(keyName, defaultValue, kind);
                else
                    value = existingValue;
            }
            catch (Exception ex)
            {
                Utils.HandleError(ex);
            }

            return value;
        }

        /// <summary>
        /// Returns true only for a non-empty string that parses. For example, "1.8" gives 1.8 and
        /// true, while a missing key gives an empty string, which yields 0 and false.
        /// </summary>
        public static bool GetJavaCurrentVersion(out double currentVersion)
        {
            var currentVersionString = GetJavaCurrentVersionString();

            var result = false;
            currentVersion = 0;

            try
            {
                // en-US guarantees '.' as the decimal separator
                if (currentVersionString.Length > 0 &&
                    Double.TryParse(currentVersionString, NumberStyles.Number,
                        CultureInfo.CreateSpecificCulture("en-US"),
                        out currentVersion))
                    result = true;
            }
            catch (Exception)
            {
                // unable to parse value, just ignore
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string when the key or the CurrentVersion value is absent, or on any
        /// exception, such as a non-string value failing the cast.
        /// </summary>
        private static string GetJavaCurrentVersionString()
        {
            const string JAVA_SUB_KEY = @"SOFTWARE\JavaSoft\Java Runtime Environment\";

            var currentVersionString = string.Empty;

            try
            {
                using (var javaKey = Registry.LocalMachine.OpenSubKey(JAVA_SUB_KEY))
                    if (javaKey != null)
                        currentVersionString = (string)javaKey.GetValue("CurrentVersion", string.Empty);
            }
            catch (Exception)
            {
                // unable to get value, just ignore
            }

            return currentVersionString;
        }

        /// <summary>
        /// Opens the per-version subkey named by CurrentVersion and appends \bin\java.exe to its
        /// JavaHome, so a JavaHome of X gives X\bin\java.exe. The path is returned only if that
        /// file exists; otherwise, or on any failure, the result is empty.
        /// </summary>
        public static string GetJavaExePath()
        {
            const string JAVA_SUB_KEY = @"SOFTWARE\JavaSoft\Java Runtime Environment\";

            var javaPath = string.Empty;
            var currentVersionString = GetJavaCurrentVersionString();

            if (currentVersionString.Length > 0)
                try
                {
                    using (
                        var currentVersionKey =
                            Registry.LocalMachine.OpenSubKey(JAVA_SUB_KEY + currentVersionString))
                        if (currentVersionKey != null)
                        {
                            var javaHome = (string)currentVersionKey.GetValue("JavaHome");
                            if (javaHome.Length > 0)
                            {
                                javaPath = javaHome + @"\bin\java.exe";
                                if (!System.IO.File.Exists(javaPath))
                                    javaPath = string.Empty;
                            }
                        }
                }
                catch (Exception)
                {
                    // unable to get value, just ignore
                }

            return javaPath;
        }
    }
}
