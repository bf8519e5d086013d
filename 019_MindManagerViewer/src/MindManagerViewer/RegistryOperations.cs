/*
 * Removes entries from the recent-file list in the current user registry hive when they point
 * under the temp folder to a file that no longer exists. Nothing happens while TEMPFOLDER is still
 * null. CreateSubKey opens the key, or creates it if missing. Entries outside the temp folder, or
 * whose file still exists, are kept. Any failure is logged and reported to the caller as
 * InitializeException.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace MindManagerViewer
{
    public static class RegistryOperations
    {
        public static void RemoveDimensionsTempLinks()
        {
            string tempFolder = AllForms.TEMPFOLDER;
           
            if (tempFolder == null)
            {
                return;
            }

            RegistryKey fileList = null;

            try
            {

                fileList = Registry.CurrentUser.CreateSubKey(AllForms.REG_RECENT_FILE_PATH);
                string[] fileListElements = fileList.GetSubKeyNames();

                foreach (string key in fileListElements)
                {

                    RegistryKey currentKey = Registry.CurrentUser.CreateSubKey(AllForms.REG_RECENT_FILE_PATH + @"\" + key);

                    if ((currentKey.GetValue("Path") as string).StartsWith(AllForms.TEMPFOLDER) && !File.Exists(currentKey.GetValue("Path") as string))
                    {
                        fileList.DeleteSubKey(key);
                    }
                    currentKey.Close();

                }

                fileList.Close();
                Log.Logger.Info("Dimensions temp links removed.");
            }
            catch (Exception)
            {
                Log.Logger.Error("Error in [RemoveDimensionsTempLinks].");
                fileList.Close();
                throw new InitializeException();
            }

        }
    }
}
