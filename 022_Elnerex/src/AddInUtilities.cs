using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Extensibility;
using Microsoft.Win32;
using Elnerex.MindManager.Interop;
using Elnerex.MmOpml;
using System.Windows.Forms;
using System.Xml.Xsl;

namespace Elnerex
{
    /// <summary>
    /// Utilities for AddIns
    /// </summary>
    public static class AddInUtilities
    {
        #region Registry Utilities

        public static string MmRegistryLocation
        {
            get { return RegistryLocation; }
        }

        private static string RegistryLocation = @"Software\Elnerex\MindManager\23\";

        /// <summary>
        /// Gets an administrative value from the current user or the local machine registry
        /// </summary>
        /// <param name="valueName">The name of the value to retrieve</param>
        /// <returns>The value from the registry, or else null if not found</returns>
        public static Object GetAdminRegistrySetting(string valueName)
        {
            // The current user's value wins; the local machine is read only when the user hive has
            // no settings key or no such value.
            Object valueData = GetRegistrySettingsValue(Registry.CurrentUser, valueName);
            if (valueData == null)
            {
                valueData = GetRegistrySettingsValue(Registry.LocalMachine, valueName);
            }
            return valueData;
        }

        /// <summary>
        /// Gets a boolean value from the registry
        /// </summary>
        /// <param name="key">The value containing registry key</param>
        /// <param name="valueName">The name of the value to retrieve</param>
        /// <param name="defaultValue">Default value to be used when the requested registry entry/value doesn't exist</param>
        /// <returns></returns>
        public static bool GetRegistryBoolValue(RegistryKey key, string valueName, bool defaultValue)
        {
            Object valueData = key.GetValue(valueName);
            bool boolValue = defaultValue;
            if (valueData != null)
            {
                // Any stored value other than one whose text is "0" counts as true, so "false" or
                // an empty string read as true.
                boolValue = (valueData.ToString() != "0");
            }
            return boolValue;
        }

        /// <summary>
        /// Gets an administrative boolean value from the current user or the local machine registry
        /// </summary>
        /// <param name="valueName">The name of the value to retrieve</param>
        /// <param name="defaultValue">Default value to be used when the requested value/entry doesn't exist</param>
        /// <returns></returns>
        public static bool GetAdminRegistrySetting(string valueName, bool defaultValue)
        {
            bool boolValue = defaultValue;
            Object valueData = GetAdminRegistrySetting(valueName);
            if (valueData != null)
            {
                // Same rule as the key-based overload: only a value whose text is "0" is false.
                boolValue = (valueData.ToString() != "0");
            }
            return boolValue;
        }

        #endregion

        public static string SettingsKeyName
        {
            // For example, "Software\Elnerex\MindManager\23\" becomes
            // "Software\Elnerex\MindManager\23\Settings\".
            get { return RegistryLocation + @"Settings\"; }
        }

        public static bool IsLSDInternetConnectionEnabled()
        {
            // Defaults to enabled when neither hive holds the value.
            return GetAdminRegistrySetting(@"InternetConnectionEnabled", true);
        }

        /// <summary>
        /// Get the value stored in the specified registry key and value name
        /// </summary>
        /// <param name="registryHive">The hive containing the key</param>
        /// <param name="valueName">The name of the value to get</param>
        /// <returns>The value correspoding to the specified value key and name or null when not found.</returns>
        private static object GetRegistrySettingsValue(RegistryKey registryHive, string valueName)
        {
            Object valueData = null;
            // Returns null rather than failing when the hive has no settings key.
            RegistryKey settingsKey = registryHive.OpenSubKey(SettingsKeyName);
            if (settingsKey != null)
            {
                valueData = settingsKey.GetValue(valueName);
            }
            return valueData;
        }

        #region Credential handling

        /// <summary>
        /// Maxium length of a user name when getting kerberos tickets.
        /// </summary>
        public static int CRED_MAX_USERNAME_LENGTH = (256 + 1 + 256);

        /// <summary>
        /// Maximum password length of a password.
        /// </summary>
        public static int CREDUI_MAX_PASSWORD_LENGTH = (512 / 2);

        /// <summary>
        /// Buffers passed for user name and password must have capacity for the lengths given in
        /// maxUserName and maxPassword.
        /// </summary>
        [DllImport("credui", CharSet = CharSet.Unicode)]
        public static extern CredUIReturnCodes CredUIPromptForCredentials(ref CREDUI_INFO creditUR,
            StringBuilder targetName, IntPtr reserved1, int iError, StringBuilder userName,
            int maxUserName, StringBuilder password, int maxPassword,
            [MarshalAs(UnmanagedType.Bool)] ref bool pfSave, CREDUI_FLAGS flags);

        public enum CREDUI_FLAGS
        {
            INCORRECT_PASSWORD = 0x1,
            DO_NOT_PERSIST = 0x2,
            REQUEST_ADMINISTRATOR = 0x4,
            EXCLUDE_CERTIFICATES = 0x8,
            REQUIRE_CERTIFICATE = 0x10,
            SHOW_SAVE_CHECK_BOX = 0x40,
            ALWAYS_SHOW_UI = 0x80,
            REQUIRE_SMARTCARD = 0x100,
            PASSWORD_ONLY_OK = 0x200,
            VALIDATE_USERNAME = 0x400,
            COMPLETE_USERNAME = 0x800,
            PERSIST = 0x1000,
            SERVER_CREDENTIAL = 0x4000,
            EXPECT_CONFIRMATION = 0x20000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000,
        }

        public enum CredUIReturnCodes
        {
            NO_ERROR = 0,
            ERROR_CANCELLED = 1223,
            ERROR_NO_SUCH_LOGON_SESSION = 1312,
            ERROR_NOT_FOUND = 1168,
            ERROR_INVALID_ACCOUNT_NAME = 1315,
            ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_FLAGS = 1004,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CREDUI_INFO
        {
            public Int32 cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        #region Assembly Attribute Accessors

        public static string AssemblyTitle
        {
            get
            {
                // Get the value of the AssemblyTitle attribute
                object[] attributes =
                    typeof(AddInUtilities).Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
                // Throws if the assembly carries no AssemblyTitle attribute, since the array would
                // be empty.
                return ((AssemblyTitleAttribute)attributes[0]).Title;
            }
        }

        #endregion Assembly Attribute Accessors

        public static string ImagePath(string fileName)
        {
            // Images are looked up in a "sys" folder beside the add-in assembly, not beside the
            // host executable.
            return Path.Combine(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"sys"), fileName);
        }

        /// <summary>
        /// Creates a path to an image file with fallback to generic locale image file.
        /// </summary>
        /// <param name="fileName">The file name of the image to get the path for</param>
        /// <param name="languageCode">The language code to get the image for, if files exists</param>
        /// <returns>
        /// A string containing the image path for the item specified
        /// </returns>
        public static string LocalizableImagePath(string fileName, string languageCode)
        {
            string imagePath = ImagePath(fileName);
            if (!string.IsNullOrEmpty(languageCode))
            {
                string extension = Path.GetExtension(fileName);
                string filename = Path.GetFileNameWithoutExtension(fileName);
                // For "icon.png" with "fr-CA" this probes "icon.fr-CA.png" first.
                string localImagePath = ImagePath(filename + @"." + languageCode + extension);
                bool hasLanguageSpecificImage = File.Exists(localImagePath);
                while (!hasLanguageSpecificImage)
                {
                    // Each pass drops the last "-" segment, so "fr-CA" falls back to "fr"; the
                    // loop stops when no hyphen remains after the first character.
                    int subLocaleCodeIndex = languageCode.LastIndexOf('-');
                    if (subLocaleCodeIndex <= 0)
                    {
                        break;
                    }
                    languageCode = languageCode.Substring(0, subLocaleCodeIndex);
                    localImagePath = ImagePath(filename + @"." + languageCode + extension);
                    hasLanguageSpecificImage = File.Exists(localImagePath);
                }
                // If no localized file exists at any level, the generic path is returned even when
                // that file is missing too.
                if (hasLanguageSpecificImage)
                {
                    imagePath = localImagePath;
                }
            }
            return imagePath;
        }

        /// <summary>
        /// Centers the specified form on the MindManager application that is running the addIn
        /// </summary>
        /// <param name="form">The form to be centered relative to the MindManager application</param>
        [CLSCompliant(false)]
        public static void CenterForm(Elnerex.MindManager.Interop.Application application, Form form)
        {
            // Integer division; for an application 1000 wide at left 100 and a form 300 wide, the
            // form's left is 100 + 350 = 450.
            int formLeft = (application.Left + (((application.Width) - form.Width) / 2));
            int formTop = (application.Top + (((application.Height) - form.Height) / 2));
            form.SetDesktopLocation(formLeft, formTop);
        }

        #endregion
    }
}
