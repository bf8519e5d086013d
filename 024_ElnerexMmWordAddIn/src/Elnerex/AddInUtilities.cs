using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using MmAddInHelper = Elnerex.AddInLibrary;
using MmInterop = Elnerex.MindManager.Interop;

namespace Elnerex
{
    public static class AddInUtilities
    {
        #region Api and Constants

        //Api for UI Prompt for credentials
        [DllImport("credui", CharSet = CharSet.Unicode)]
        public static extern CredUIReturnCodes CredUIPromptForCredentials(ref CREDUI_INFO creditUR, 
            StringBuilder targetName, 
            IntPtr reserved1, 
            int iError, 
            StringBuilder userName, 
            int maxUserName, 
            StringBuilder password, 
            int maxPassword,
            [MarshalAs(UnmanagedType.Bool)] 
            ref bool pfSave, 
            CREDUI_FLAGS flags);

        //Flags to control how the dialog is displayed
        public enum CREDUI_FLAGS
        {
            INCORRECT_PASSWORD = 0x00001,
            /// <summary>
            /// The credentials should not be persisted.
            /// </summary>
            DO_NOT_PERSIST = 0x00002,
            /// <summary>
            /// The UserName parameter can contain the administrator UserName.
            /// </summary>
            REQUEST_ADMINISTRATOR = 0x00004,
            /// <summary>
            /// The connection-certificate list should be ignored.
            /// </summary>
            EXCLUDE_CERTIFICATES = 0x00008,
            /// <summary>
            /// Only certificates are required.
            /// </summary>
            REQUIRE_CERTIFICATE = 0x00010,
            /// <summary>
            /// The Save check box should be displayed.
            /// </summary>
            SHOW_SAVE_CHECK_BOX = 0x00040,
            ALWAYS_SHOW_UI = 0x00080,
            /// <summary>
            /// Only smart card logon is supported.
            /// </summary>
            REQUIRE_SMARTCARD = 0x00100,
            PASSWORD_ONLY_OK = 0x00200,
            /// <summary>
            /// Simple validation should be performed on the user name.
            /// </summary>
            VALIDATE_USERNAME = 0x00400,
            /// <summary>
            /// A complete user name is required.
            /// </summary>
            COMPLETE_USERNAME = 0x00800,
            PERSIST = 0x001000,
            /// <summary>
            /// The TargetName is a server credential
            /// </summary>
            SERVER_CREDENTIAL = 0x004000,
            EXPECT_CONFIRMATION = 0x020000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000,
        }

        //This struct must be marshaled.
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        public struct CREDUI_INFO
        {
            /// <summary>
            /// Must be set to the marshaled size of this struct before the call, or the API rejects
            /// the structure.
            /// </summary>
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        //Define return codes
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

        //Max username and password
        public static int CRED_MAX_USERNAME_LENGTH = 513;
        public static int CREDUI_MAX_PASSWORD_LENGTH = 256;
        /// <summary>
        /// Both the user and machine lookups use this same relative path, so changing it moves
        /// every setting at once.
        /// </summary>
        static private string RegistryLocation = @"Software\Elnerex\MindManager\23\";
        #endregion

        public static string AssemblyTitle
        {
            get
            {
                // Throws if the assembly carries no AssemblyTitleAttribute, because index 0 of an
                // empty array is read.
                return ((AssemblyTitleAttribute)typeof(AddInUtilities).Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true)[0]).Title;
            }
        }

        /// <summary>
        /// Images are resolved relative to this assembly's folder, not the host process, so the
        /// "sys" folder must sit next to the add-in DLL.
        /// </summary>
        public static string ImagePath(string fileName)
        {
            var assemblyPath = Assembly.GetExecutingAssembly().Location;
            string assemblyDir = System.IO.Path.GetDirectoryName(assemblyPath);
            var root = System.IO.Path.Combine(assemblyDir, "sys");
            return Path.Combine(root, fileName);
        }

        /// <summary>
        /// Returns the image path for the given fileName, but also localized
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public static string LocalizableImagePath(string fileName, string languageCode)
        {
            // The generic image path is the fallback when no localized file exists at any level of
            // the language code.
            string localized = ImagePath(fileName);

            if (!string.IsNullOrEmpty(languageCode))
            {
                string extension = Path.GetExtension(fileName);
                string baseFileName = Path.GetFileNameWithoutExtension(fileName);
                // The language code goes between base name and extension, e.g. "logo.png" with
                // "de-DE" gives "logo.de-DE.png" under the "sys" folder.
                string localizedName = ImagePath(baseFileName + "." + languageCode + extension);

                if (File.Exists(localizedName))
                {
                    localized = localizedName;
                }
                else
                {
                    // Strips one trailing subtag per pass until a file exists, e.g. "zh-Hant-TW"
                    // tries "logo.zh-Hant-TW.png", then "logo.zh-Hant.png", then "logo.zh.png".
                    while (true)
                    {
                        int pos = languageCode.LastIndexOf('-');
                        // A dash at index 0 or no dash at all ends the search, so a code like "-x"
                        // never yields an empty language part.
                        if (pos <= 0)
                        {
                            break;
                        }

                        languageCode = languageCode.Substring(0, pos);
                        localizedName = ImagePath(baseFileName + "." + languageCode + extension);

                        if (File.Exists(localizedName))
                        {
                            localized = localizedName;
                            break;
                        }
                    }
                }
            }

            return localized;
        }

        /// <summary>
        /// Returns the location in the registry (under HLM or current user) where our
        /// items are installed.
        /// </summary>
        public static string MmRegistryLocation
        {
            get
            {
                return RegistryLocation;
            }
        }

        /// <summary>
        /// Returns the name of the registry sub key for our settings
        /// </summary>
        public static string SettingsKeyName
        {
            get
            {
                return RegistryLocation + @"Settings\";
            }
        }

        /// <summary>
        /// Checks the current user first, then the local machine for an entry.
        /// This allows administrators to overide the user values.
        /// 
        /// Returns null if no entry can be found.
        /// </summary>
        public static object GetAdminRegistrySetting(string valueName)
        {
            // The current user is read first, so a per-user value wins over the machine value
            // whenever both exist.
            object value = GetRegistrySettingsValue(Registry.CurrentUser, valueName);
            if (value == null)
            {
                value = GetRegistrySettingsValue(Registry.LocalMachine, valueName);
            }

            return value;
        }

        /// <summary>
        /// Boolean values are stored in the registry as DWORDs.
        /// This returns a bool based on the given value being 1
        /// </summary>
        static public bool GetRegistryBoolValue(RegistryKey key,
                                         string valueName,
                                         bool defaultValue)
        {
            object value = key.GetValue(valueName);

            // Not present means the default...
            System.Boolean values = defaultValue;

            // If present, we must check the return value
            if (value != null)
            {
                // Any stored value other than the text "0" counts as true, including strings such
                // as "false".
                values = value.ToString() != "0";
            }

            return values;
        }

        /// <summary>
        /// Checks the current user first, then the local machine for an entry.
        /// This allows administrators to overide the user values.
        /// 
        /// Returns defaultValue if no entry can be found.
        /// </summary>
        public static bool GetAdminRegistrySetting(string valueName, bool defaultValue)
        {
            bool value = defaultValue;
            object obj = GetAdminRegistrySetting(valueName);
            if (obj != null)
            {
                // Same rule as GetRegistryBoolValue: only a value whose text is "0" reads as
                // false.
                value = obj.ToString() != "0";
            }

            return value;
        }

        /// <summary>
        /// Returns internet connection enabled setting using admin settings and defaulting to enabled
        /// </summary>
        /// <returns></returns>
        public static bool IsLSDInternetConnectionEnabled()
        {
            // With no entry in either hive the connection counts as enabled.
            return GetAdminRegistrySetting("InternetConnectionEnabled", true);
        }

        [CLSCompliant(false)]
        public static void CenterForm(MmInterop.Application application, Form form)
        {
            // Centres over the host window rather than the screen; negative coordinates are
            // possible if the form is larger than the host.
            int x = application.Left + (application.Width - form.Width) / 2;
            int y = application.Top + (application.Height - form.Height) / 2;
            form.SetDesktopLocation(x, y);
        }

        private static object GetRegistrySettingsValue(RegistryKey registryHive, string valueName)
        {
            object value = null;

            // If not specified, we default to not selected
            RegistryKey key = registryHive.OpenSubKey(SettingsKeyName);
            // A missing settings key yields null, which callers treat as "not set" and fall back
            // to another hive or a default.
            if (key != null)
            {
                value = key.GetValue(valueName);
            }

            return value;
        }
    }
}
