using System;
using Microsoft.Win32;

namespace MindManagerViewer
{
    /// <summary>
    /// The viewer's settings in the registry (AllForms.REG_OPTIONS_PATH): the auto-view toggles, the pane width,
    /// the IE warning and the Office preview; the home page is the host's setting (AllForms.REG_HOME_PAGE_PATH).
    /// </summary>
    public static class RegistryHelper
    {
        private const string VIEW_HYPERLINKS = "AutoViewHyperlinks";
        private const string VIEW_ATTACHMENTS = "AutoViewAttachments";
        private const string BROWSER_WIDTH = "BrowserWidth";
        private const string IE_WARNING = "IEWarning";
        private const string OFFICE_PREVIEW = "OfficePreview";
        private const string HOME_PAGE = "HomePage";
        private const int DEFAULT_BROWSER_WIDTH = 400;

        /// <summary>Set when the warning is turned off for this session only (not saved).</summary>
        private static bool _ieWarningDisabledForSession = false;

        private static object Read(string keyPath, string name, object defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        private static void Write(string keyPath, string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(name, value);
            }
        }

        public static void GetRegistrySettings(out bool viewHyperlinks, out bool viewAttachments)
        {
            viewHyperlinks = Convert.ToInt32(Read(AllForms.REG_OPTIONS_PATH, VIEW_HYPERLINKS, 1)) != 0;
            viewAttachments = Convert.ToInt32(Read(AllForms.REG_OPTIONS_PATH, VIEW_ATTACHMENTS, 1)) != 0;
        }

        public static void SaveRegistrySettings(bool viewHyperlinks, bool viewAttachments)
        {
            Write(AllForms.REG_OPTIONS_PATH, VIEW_HYPERLINKS, viewHyperlinks ? 1 : 0);
            Write(AllForms.REG_OPTIONS_PATH, VIEW_ATTACHMENTS, viewAttachments ? 1 : 0);
        }

        public static int BrowserWidth
        {
            get { return Convert.ToInt32(Read(AllForms.REG_OPTIONS_PATH, BROWSER_WIDTH, DEFAULT_BROWSER_WIDTH)); }
            set { Write(AllForms.REG_OPTIONS_PATH, BROWSER_WIDTH, value); }
        }

        public static bool IsIEWarningEnabled()
        {
            return !_ieWarningDisabledForSession && Convert.ToInt32(Read(AllForms.REG_OPTIONS_PATH, IE_WARNING, 1)) != 0;
        }

        public static void EnableIEWarning()
        {
            _ieWarningDisabledForSession = false;
            Write(AllForms.REG_OPTIONS_PATH, IE_WARNING, 1);
        }

        /// <summary>The warning is off for this session; with saveToRegistry it stays off in later sessions.</summary>
        public static void DisableIEWarning(bool saveToRegistry)
        {
            _ieWarningDisabledForSession = true;
            if (saveToRegistry)
            {
                Write(AllForms.REG_OPTIONS_PATH, IE_WARNING, 0);
            }
        }

        public static bool OfficePreview
        {
            get { return Convert.ToInt32(Read(AllForms.REG_OPTIONS_PATH, OFFICE_PREVIEW, 0)) != 0; }
            set { Write(AllForms.REG_OPTIONS_PATH, OFFICE_PREVIEW, value ? 1 : 0); }
        }

        /// <summary>The page the Home button opens; about:blank when none is set.</summary>
        public static string HomePage
        {
            get { return Read(AllForms.REG_HOME_PAGE_PATH, HOME_PAGE, "about:blank") as string; }
            set { Write(AllForms.REG_HOME_PAGE_PATH, HOME_PAGE, value); }
        }
    }
}
