using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Microsoft.Win32;

namespace Elnerex
{
    /// <summary>
    /// Provides utility methods for managed add-ins.
    /// </summary>
    public static class AddInUtilities
    {
        /// <summary>
        /// CredUIPromptForCredentialsW return status codes
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Status codes are inherited from Windows libraries.")]
        [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Status codes are inherited from Windows libraries.")]
        [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Status codes are inherited from Windows libraries.")]
        [SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags", Justification = "Status codes are inherited from Windows libraries.")]
        public enum CredUIReturnCodes
        {
            /// <summary>
            /// The values are the Win32 error codes that CredUIPromptForCredentials returns, so
            /// they must keep these exact numbers.
            /// </summary>
            NO_ERROR = 0,
            ERROR_CANCELLED = 1223,
            ERROR_NO_SUCH_LOGON_SESSION = 1312,
            ERROR_NOT_FOUND = 1168,
            ERROR_INVALID_ACCOUNT_NAME = 1315,
            ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_FLAGS = 1004
        }

        /// <summary>
        /// Used by CredUIPromptForCredentials
        /// see: http://msdn.microsoft.com/en-us/library/bb773205(VS.85).aspx
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Flags are inherited from Windows libraries.")]
        public enum CREDUI_FLAGS
        {
            /// <summary>
            /// Each member is a native flag bit, meant to be combined with bitwise OR; the numbers
            /// must match the native header.
            /// </summary>
            INCORRECT_PASSWORD = 0x00001,
            DO_NOT_PERSIST = 0x00002,
            REQUEST_ADMINISTRATOR = 0x00004,
            EXCLUDE_CERTIFICATES = 0x00008,
            REQUIRE_CERTIFICATE = 0x00010,
            SHOW_SAVE_CHECK_BOX = 0x00040,
            ALWAYS_SHOW_UI = 0x00080,
            REQUIRE_SMARTCARD = 0x00100,
            PASSWORD_ONLY_OK = 0x00200,
            VALIDATE_USERNAME = 0x00400,
            COMPLETE_USERNAME = 0x00800,
            PERSIST = 0x01000,
            SERVER_CREDENTIAL = 0x04000,
            EXPECT_CONFIRMATION = 0x20000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000
        }

        [SuppressMessage("Microsoft.Security", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "This is an IAddInUtilities wrapper class.")]
        [SuppressMessage("Microsoft.Performance", "CA1401:PInvokesShouldNotBeVisible", Justification = "This is an IAddInUtilities wrapper class.")]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible", Justification = "We are defining the PInvoke signature here.")]
        public struct CREDUI_INFO
        {
            /// <summary>
            /// Field order and the Unicode layout mirror the native structure; set cbSize to
            /// Marshal.SizeOf of this struct before passing it.
            /// </summary>
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        /// <summary>
        /// These are the capacities to pass as maxUserName and maxPassword; the StringBuilders
        /// passed with them need at least this capacity.
        /// </summary>
        public static int CRED_MAX_USERNAME_LENGTH = 513;
        public static int CREDUI_MAX_PASSWORD_LENGTH = 256;

        /// <summary>
        /// The native call writes userName and password into the StringBuilders in place. pfSave
        /// carries the save check box state in both directions.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Native method is named CredUIPromptForCredentialsW.")]
        [SuppressMessage("Microsoft.Security", "CA2118:ReviewSuppressUnmanagedCodeSecurityUsage", Justification = "Suppression approved. Adding additional security demand.")]
        [DllImport("credui", EntryPoint = "CredUIPromptForCredentials", CharSet = CharSet.Unicode)]
        public static extern CredUIReturnCodes CredUIPromptForCredentials(
                    ref CREDUI_INFO creditUR,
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


        /// <summary>
        /// Gets the "Title" property from the assembly.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                // Requires an AssemblyTitleAttribute on this assembly; without one, attributes[0]
                // throws.
                var assembly = typeof(AddInUtilities).Assembly;
                object[] attributes =
                    assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
                var title = ((AssemblyTitleAttribute)attributes[0]).Title;
                return title;
            }
        }

        /// <summary>
        /// Gets the full path to an image file contained withing the "sys" subfolder.
        /// </summary>
        /// <remarks>
        /// Directory.GetCurrentDirectory is not reliable when loaded by an external program
        /// such as Microsoft Word, so we use Assembly.GetExecutingAssembly().Location instead.
        /// </remarks>
        /// <param name="fileName">The image file name.</param>
        /// <returns>The full path to the image file.</returns>
        public static string ImagePath(string fileName)
        {
            // Only builds the path; it does not check that the file exists.
            return Path.Combine(
                    Path.Combine
                        (
                            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                            "sys"
                        ),
                    fileName
                    );
        }

        /// <summary>
        /// Returns the path to the best matching language-specific image of the specified name.
        /// </summary>
        /// <remarks>
        /// Localized image file names contain a language code extension, as in Topic.fr.png or
        /// Topic.en-AU.png. Image extensions must be .gif, .jpg, .png, or .bmp.
        /// The file name is matched in the following order:
        /// 
        /// The entire LCID.  If English (Australia) is specified, Topic.en-AU.png is used if found.
        /// The neutral LCID. If English (Australia) is not found, Topic.en.png is used if found.
        /// Language name.    If English is not found, Topic.png is used.
        /// 
        /// </remarks>
        /// <param name="fileName">The file name. May contain a localization suffix.</param>
        /// <param name="languageCode">The two- or five-letter language code or a CultureInfo.Name.</param>
        /// <returns>The path to the best matching language-specific image.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We are concerned with API-agnostic behavior.")]
        public static string LocalizableImagePath(string fileName, string languageCode)
        {
            // default path
            var path = ImagePath(fileName);

            // check for language-specific path
            if (!string.IsNullOrEmpty(languageCode))
            {
                // Example: "Topic.png" with "en-AU" first tries sys\Topic.en-AU.png, then
                // sys\Topic.en.png, then falls back to sys\Topic.png.
                var fileExtension = Path.GetExtension(fileName);
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                var langPath = ImagePath(fileNameWithoutExtension + "." + languageCode + fileExtension);

                var langPathExists = File.Exists(langPath);
                while (!langPathExists)
                {
                    // try without country code
                    int lastDash = languageCode.LastIndexOf('-');
                    // Stop when no dash is left or the dash is the first character, so the code is
                    // never cut down to nothing.
                    if (lastDash <= 0)
                    {
                        break;
                    }

                    // Drops one trailing segment per pass, e.g. "zh-Hant-TW" becomes "zh-Hant" and
                    // then "zh".
                    languageCode = languageCode.Substring(0, lastDash);
                    langPath = ImagePath(fileNameWithoutExtension + "." + languageCode + fileExtension);
                    langPathExists = File.Exists(langPath);
                }

                // did we find it?
                if (langPathExists)
                {
                    // If no localized file exists, the default path is kept whether or not that
                    // file exists.
                    path = langPath;
                }
            }

            return path;
        }
        /// <summary>
        /// Gets the registry location for MindManager.
        /// </summary>
        public static string MmRegistryLocation
        {
            get
            {
                // Same text as RegistryLocation, including its trailing backslash.
                return RegistryLocation;
            }
        }

        /// <summary>
        /// Gets the value of the specified admin registry setting.
        /// </summary>
        /// <param name="valueName">The name of the value to get.</param>
        /// <returns>The value, or <c>null</c> if not present.</returns>
        public static object GetAdminRegistrySetting(string valueName)
        {
            // The per-user hive wins; the machine hive is read only when the value is absent for
            // the user. The result is null only when both lack it.
            object value = GetRegistrySettingsValue(Registry.CurrentUser, valueName);
            if (value == null)
            {
                value = GetRegistrySettingsValue(Registry.LocalMachine, valueName);
            }

            return value;
        }

        /// <summary>
        /// Gets a boolean value from the specified registry key.  Nonzero values are
        /// considered to be TRUE and zero is considered to be FALSE.
        /// </summary>
        /// <param name="key">The RegistryKey to get the value from.</param>
        /// <param name="valueName">The name of the value to get.</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>The boolean value.</returns>
        public static bool GetRegistryBoolValue(RegistryKey key, string valueName, bool defaultValue)
        {
            // key must not be null; a missing value yields defaultValue.
            var value = key.GetValue(valueName);
            bool result = defaultValue;
            if (value != null)
            {
                // Any value whose text is not exactly "0" counts as true, so a string such as
                // "false" also reads as true.
                result = (value.ToString() != "0") ? true : false;
            }
            return result;
        }

        /// <summary>
        /// Gets a boolean value from the specified registry key.  Nonzero values are
        /// considered to be TRUE and zero is considered to be FALSE.
        /// </summary>
        /// <param name="valueName">The name of the value to get.</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>The boolean value.</returns>
        public static bool GetAdminRegistrySetting(string valueName, bool defaultValue)
        {
            bool result = defaultValue;

            object value = GetAdminRegistrySetting(valueName);
            if (value != null)
            {
                // The same "0"-only-is-false rule, applied to the HKCU-then-HKLM lookup.
                result = value.ToString() != "0" ? true : false;
            }

            return result;
        }

        /// <summary>
        /// Determines if LSD Internet access is enabled based on the registry setting.
        /// </summary>
        /// <returns>True if enabled, false if not.</returns>
        public static bool IsLSDInternetConnectionEnabled()
        {
            // Enabled unless either hive explicitly holds a value that reads as false.
            return GetAdminRegistrySetting("InternetConnectionEnabled", true);
        }

        /// <summary>
        /// Centers the form on the MindManager window.
        /// </summary>
        /// <param name="application">The MindManager Application object.</param>
        /// <param name="form">The form to be centered.</param>
        [CLSCompliant(false)]
        public static void CenterForm(Application application, Form form)
        {
            // Integer division; e.g. Left 100, Width 1000, form Width 400 gives x = 100 + 300 =
            // 400. A form wider than the host gets a negative offset.
            int x = application.Left + (application.Width - form.Width) / 2;
            int y = application.Top + (application.Height - form.Height) / 2;

            form.SetDesktopLocation(x, y);
        }

        #region private utility methods

        /// <summary>
        /// Gets the HKCU/CMU or HKLM/CMU registry location.
        /// </summary>
        private static string RegistryLocation = @"Software\Elnerex\MindManager\23\";
        /// <summary>
        /// Yields @"Software\Elnerex\MindManager\23\Settings\", opened under each hive.
        /// </summary>
        public static string SettingsKeyName
        {
            get
            {
                return RegistryLocation + "Settings\\";
            }
        }

        /// <summary>
        /// Gets a value from the Settings subkey of the specified registry hive.
        /// </summary>
        /// <param name="registryHive">The hive to use (e.g. Registry.LocalMachine).</param>
        /// <param name="valueName">The name of the value to get.</param>
        /// <returns>The value, or <c>null</c> if not present.</returns>
        private static object GetRegistrySettingsValue(RegistryKey registryHive, string valueName)
        {
            object value = null;
            // Returns null when the Settings key is absent in this hive, which lets the caller
            // fall back to the other hive.
            var settingsKey = registryHive.OpenSubKey(SettingsKeyName);
            if (settingsKey != null)
            {
                value = settingsKey.GetValue(valueName);
            }

            return value;
        }

        #endregion// private utility methods
    }

    internal static class ComUtilities
    {
        internal static int Release(object reference)
        {
            // Only COM objects should be passed to this 

            if (reference != null && reference.GetType().IsCOMObject)
            {
                // Returns the remaining runtime-callable-wrapper count; null or non-COM objects
                // are left untouched and give 0.
                return Marshal.ReleaseComObject(reference);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns only selected topics that have no selected ancestor. Selecting A and its
        /// grandchild C yields just A. Non-topic selections are never returned.
        /// </summary>
        internal static List<Topic> GetTopicSelectionRoot(Document document)
        {
            var selectionList = new List<Topic>();
            var guidList = new List<string>();

            // Gather every selected GUID first so that the ancestry test sees the whole selection,
            // whatever the enumeration order.
            foreach (DocumentObject docObj in document.Selection)
            {
                guidList.Add(docObj.Guid);
            }

            foreach (DocumentObject docObj in document.Selection)
            {
                Topic topic = docObj as Topic;
                if (topic != null)
                {
                    if (!IsTopicAncestorInList(topic, guidList))
                    {
                        selectionList.Add(topic);
                    }
                }
            }

            return selectionList;
        }

        /// <summary>
        /// Walks ParentTopic up to the root; the topic's own GUID is not tested.
        /// </summary>
        internal static bool IsTopicAncestorInList(Topic topic, List<string> guidList)
        {
            bool result = false;

            Topic parent = topic.ParentTopic;
            if (parent != null)
            {
                if (guidList.Contains(parent.Guid))
                {
                    result = true;
                }
                else
                {
                    result = IsTopicAncestorInList(parent, guidList);
                }
            }

            return result;
        }

        internal static ComObjectWrapper<T> CreateComObjectWrapper<T>(T rawObject) where T : class
        {
            return new ComObjectWrapper<T>(rawObject);
        }

        /// <summary>
        /// Returns a boolean value that indicates whether or not the specified application object is wrapping a valid version of the
        /// MindManager application.
        /// </summary>
        /// <param name="app">The application to validate</param>
        internal static bool IsApplicatonValid(object app)
        {
            var appType = typeof(Application);
            var valid = app != null && appType.IsInstanceOfType(app);

            if (valid)
            {
                // Takes the major number, e.g. Version "23.1.2" gives "23".
                string verNumStr = (app as Application).Version.Split(new char[] { '.' }).FirstOrDefault();

                int appVer = 0;
                // If the version cannot be parsed or no type library is found, only the type check
                // decides validity.
                if (Int32.TryParse(verNumStr, out appVer))
                {
                    int ver = 0;

                    if (TryFindTypeLibVersion(appType.GUID, out ver))
                    {
                        // The registered type library's major version must be at least the
                        // application's major version.
                        valid = ver >= appVer;
                    }
                }

            }
            return valid;
        }

        /// <summary>
        /// Finds the type library version from Windows registry
        /// </summary>
        /// <param name="guid">The type</param>
        /// <returns>Type library version number</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We catch exception types generically to simplify the code.")]
        private static bool TryFindTypeLibVersion(Guid guid, out int ver)
        {
            // Returns false with ver 0 when no version is found or any exception occurs.
            bool result = false;
            ver = 0;

            RegistryKey rKey = null;
            try
            {
                // Try for x86 and x64 architecture
                var regPath = String.Format(@"Interface\{{{0}}}\TypeLib", guid);
                // The doubled braces emit literal braces, producing a path such as
                // Interface\{guid}\TypeLib.
                rKey = Registry.ClassesRoot.OpenSubKey(regPath);

                var verStr = rKey?.GetValue("Version")?.ToString();

                // If not found, try for the Win32on64 registry location
                if (string.IsNullOrEmpty(verStr))
                {
                    // Fallback for the 32-bit registration view on 64-bit Windows.
                    regPath = @"WOW6432Node\" +  regPath;
                    rKey = Registry.ClassesRoot.OpenSubKey(regPath);

                    verStr = rKey?.GetValue("Version")?.ToString();
                }

                if (!string.IsNullOrEmpty(verStr))
                {
                    // there may be a .x which we want to drop
                    verStr = verStr.Split(new char[] { '.' }).FirstOrDefault();
                    // Registry type library versions are hex, so "17.0" becomes "17", which parses
                    // as 0x17 = 23.
                    result = Int32.TryParse(verStr, NumberStyles.AllowHexSpecifier, null, out ver);
                }
            }
            catch (Exception)
            {
                // ignore any exceptions
            }
            finally
            {
                rKey?.Dispose();
            }

            return result;
        }
    }

    /// <summary>
    /// The ComObjectWrapper class
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops", Justification = "This code is acceptable based on perf testing.")]
    internal class ComObjectWrapper<T> : IDisposable where T : class
    {
        /// <summary>
        /// Holds one COM reference, which Dispose releases.
        /// </summary>
        private T m_object = default(T);

        internal ComObjectWrapper(T reference)
        {
            m_object = reference;
        }

        public T Item
        {
            get { return m_object; }
        }

        public bool IsValid
        {
            get { return m_object != null; }
        }

        /// <summary>
        /// The dispose method
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release raw object
                ComUtilities.Release(m_object);
                // Cleared so that a second Dispose passes null to Release and does nothing; after
                // disposal, Item is null and IsValid is false.
                m_object = default(T);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns the raw object without transferring ownership; the wrapper still releases it on
        /// Dispose.
        /// </summary>
        public static explicit operator T(ComObjectWrapper<T> wrapper)
        {
            return wrapper.Item;
        }
    }
}
