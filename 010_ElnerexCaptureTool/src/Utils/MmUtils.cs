/*
 * Locates MindManager and its settings: registry values come from a per-user key named after this
 * assembly's major version, with machine-wide fallbacks. The executable is looked for only beside
 * this assembly. Desktop and Start menu shortcuts have their hotkeys cleared through the Windows
 * Shell COM interface. The methods keep no shared state, so they can be called in any order.
 */
using Microsoft.Win32;
using Shell32;
using System;
using System.IO;
using System.Reflection;

namespace Elnerex.CaptureTool.Utils
{
   class MmUtils
   {

      internal object ReadRegistrySettingsValue(string keyName)
      {
         object res = null;
         try
         {
            var currentAssembly = Assembly.GetExecutingAssembly();
            // Only the major version is used, so for major 22 the key under each hive is
            // SOFTWARE\Elnerex\MindManager\22\Settings.
            var version = currentAssembly.GetName().Version.Major;
            var root = string.Format(@"SOFTWARE\Elnerex\MindManager\{0}\Settings", version);
            using (RegistryKey baseKey = Registry.CurrentUser.OpenSubKey(root))
            {
               // The machine-wide key is tried when the per-user key is missing or lacks the
               // value.
               {
                  res = baseKey?.GetValue(keyName);
                  // if not found, try reading from HKEY_LOCAL_MACHINE:
                  if (res == null)
                  {
                     // try reading from HKEY_LOCAL_MACHINE:
#pragma warning disable CA1416
                     RegistryKey regKey = Registry.LocalMachine.OpenSubKey(root);
                     // The 32-bit view is tried only when the 64-bit key itself is missing; if
                     // that key exists but lacks the value, the result stays null.
                     if (regKey == null)
                     {
                        // try the 32-bit registry view
                        root = string.Format(@"SOFTWARE\WOW6432Node\Elnerex\MindManager\{0}\Settings", version);
                        regKey = Registry.LocalMachine.OpenSubKey(root);
                     }
                     using (RegistryKey key = regKey)
                     {
                        res = key?.GetValue(keyName);
                     }
#pragma warning restore CA1416
                  }
               }
            }
         }
         catch
         {
            // A registry failure is reported the same way as a missing value, as null.
            res = null;
         }
         return res;
      }

      internal bool TryFindMindManager(out string mmPath)
      {
         bool res = false;
         mmPath = string.Empty;
         // Only the folder holding this assembly is checked; on failure mmPath stays an empty
         // string rather than null.
         var mmPathCandidate = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), cMindManagerName);
         if (File.Exists(mmPathCandidate))
         {
            res = true;
            mmPath = mmPathCandidate;
         }

         return res;
      }

      internal string GetShortcutsFolderName() => cShortcutsFolder;
      internal string GetShortcutFileName() => cShortcutFileName;

      internal void DisableShortcutHotkeys()
      {
         // These are the per-user and all-users desktops, plus the per-user and all-users Start
         // menu program folders narrowed to the product subfolder.
         var pathes = new[]
         {
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), GetShortcutsFolderName()),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), GetShortcutsFolderName())
         };

         foreach (var path in pathes)
         {
            // Each folder has its own try, so a missing folder, an absent shortcut or a failed
            // save skips only that folder and the loop goes on.
            try
            {
               var shl = new Shell32.Shell();
               if (shl != null)
               {
                  var dir = shl.NameSpace(path);
                  if (dir != null)
                  {
                     var itm = dir.Items().Item(GetShortcutFileName());
                     if (itm != null)
                     {
                        var fileLnk = itm.GetLink as ShellLinkObject;
                        if (fileLnk != null)
                        {
                           // A hotkey of 0 means no key combination is assigned, and Save writes
                           // the change back into the .lnk file.
                           fileLnk.Hotkey = 0; // clear
                           fileLnk.Save();
                        }
                     }
                  }
               }
            }
            catch { }
         }
      }

      #region Constants

      // install folder:
      internal const string cMindManagerName = "MindManager.exe";


      internal const string cTaskPaneParam = "ShowTaskPane";
      internal const string cCaptureQueuePaneId = "14";
      internal const string cMmAccountParam = "MindManagerAccount";

      private const string cShortcutsFolder = "MindManager 22";
      private const string cShortcutFileName = "MindManager Snap.lnk";

      #endregion
   }
}
