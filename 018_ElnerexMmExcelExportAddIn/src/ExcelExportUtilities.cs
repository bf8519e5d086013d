/*
 * Collects what a CSV export needs before it runs. It shows the layout-settings dialog, prepares
 * the host's Save As dialog with one file filter and a suggested path, and derives
 * locale-dependent output details. The field separator comes from a per-user registry value when
 * one is present, and otherwise from the culture's list separator. The code page is 932 for a
 * Japanese UI and 1252 otherwise, and the Excel version is read from the registry. The methods
 * share no state and can be called in any order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Microsoft.Win32;
using Application = Elnerex.MindManager.Interop.Application;
using FileDialog = Elnerex.MindManager.Interop.FileDialog;

namespace Elnerex.MmExcelExportAddIn
{
    internal static class ExcelExportUtilities
    {
        /// <summary>
        /// The ref parameter is replaced with the dialog's settings only when the user confirms
        /// with OK; on cancel the caller's settings stay as they were.
        /// </summary>
        public static bool GetExportSettings(ref ExcelExportAddInExportSettings settings, LockableOptions lockedOptions)
        {
            bool retval = false;

            using (LayoutTypeSelectionForm dialog = new LayoutTypeSelectionForm())
            {
                dialog.Initialize(settings, lockedOptions);

                retval = dialog.ShowDialog() == DialogResult.OK;

                if (retval)
                {
                    settings = dialog.ExportSettings;
                }
            }

            return retval;
        }

        public static bool GetFilePath(bool exportDocument, Application application, string fileExtension, out string filePath)
        {
            bool retval = false;
            filePath = string.Empty;

            FileDialog fd = application.GetFileDialog(MmFileDialogType.mmFileDialogSaveAs);
            if (exportDocument)
                fd.Title = MmExcelExportAddIn.ExportMapDialogTitle;
            else
                fd.Title = MmExcelExportAddIn.ExportBranchDialogTitle;

            // Remove the savers except for the one we need
            for (int i = 1; i <= fd.Filters.Count; ++i)
            {
                // Filters are 1-based and Count is re-read on each pass. After Delete(i) the next
                // filter moves into slot i, so decrementing i makes the loop check that slot again
                // instead of skipping it.
                if (!fd.Filters[i].Extensions.Contains(fileExtension))
                {
                    fd.Filters.Delete(i);
                    --i;
                }
            }

            Document doc = application.ActiveDocument;
            string initialFolder = doc.Path;
            string mjid = doc.MjServiceID;
            // Documents that have never been saved (empty Path) or that have a non-empty
            // MjServiceID start in the user's Documents folder.
            if (initialFolder.Length == 0 || mjid.Length > 0)
            {
                initialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            string initialFilename = doc.Name;
            if (!exportDocument)
            {
                // we wish to export the branch. Make the initial filename the
                // branch topic and remove illegal filename chars.
                initialFilename = doc.Selection.PrimaryTopic.Text.Trim();
                // Example: on Windows, topic text "Q1/Q2: Plan" becomes "Q1Q2 Plan". If nothing
                // remains after stripping, the document name is used instead.
                char[] invalidChars = Path.GetInvalidFileNameChars();
                foreach (char c in invalidChars)
                {
                    initialFilename = initialFilename.Replace(c.ToString(), string.Empty);
                }
                if (string.IsNullOrEmpty(initialFilename))
                {
                    initialFilename = doc.Name;
                }
            }
            // ChangeExtension replaces whatever follows the last dot. "Plan.mmap" gives
            // "Plan.csv", but topic text "v1.2 goals" gives "v1.csv".
            initialFilename = Path.ChangeExtension(initialFilename, fileExtension);
            initialFolder = Path.Combine(initialFolder, initialFilename);
            fd.InitialFileName = initialFolder;

            // Any nonzero result counts as accepted. On cancel, filePath stays empty and false is
            // returned.
            if (fd.Show() != 0)
            {
                filePath = fd.Item;
                retval = true;
            }
            return retval;
        }

        public static string GetFieldSeparator()
        {
            string currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
            string fieldSeparator = ",";
            string registrySep = ReadSeparatorStringFromRegistry();

            // A non-empty registry value overrides the culture. Otherwise ";" is substituted only
            // when the list separator is empty and the UI culture is de-DE, fr-FR or ru-RU; in any
            // other case the empty separator is returned.
            if (string.IsNullOrEmpty(registrySep))
            {
                fieldSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

                // Fallback for some locales
                if (string.IsNullOrEmpty(fieldSeparator) && (currentCulture == "de-DE" || currentCulture == "fr-FR" || currentCulture == "ru-RU"))
                {
                    fieldSeparator = ";";
                }
            }
            else
            {
                fieldSeparator = registrySep;
            }
            return fieldSeparator;
        }

        static string ReadSeparatorStringFromRegistry()
        {
            string retval = null;
            string addInKeyName = ExceExportAddInUtilities.GetAddInRegistryKey();

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(addInKeyName))
            {
                if (key != null)
                {
                    // A value that is not a string reads as null, which the caller treats the same
                    // as a missing value.
                    retval = key.GetValue("FieldSeparator") as string;
                }
            }
            return retval;
        }

        public static int GetCodePage()
        {     
            string currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
            return currentCulture == "ja-JP" ? 932 : 1252;
        }

        public static int GetExcelVersion()
        {
            int retval = 0;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer"))
            {
                if (key != null)
                {
                    string version = key.GetValue(string.Empty) as string;
                    if (version != null)
                    {
                        // Example: "Excel.Application.16" yields 16. A tail that does not parse
                        // leaves retval at 0, because TryParse sets it to 0 on failure.
                        int index = version.LastIndexOf('.');
                        if (index >= 0)
                        {
                            version = version.Substring(index + 1);
                            int.TryParse(version, out retval);
                        }
                    }
                }
            }
            return retval;
        }
    }
}
