/*
 * Keeps import defaults in the current user's registry, under the add-in key at
 * Options\Import\Defaults for general flags and Options\Import\LevelDefaults for level flags, each
 * stored as an integer 1 or 0. The class serves as its own IImportOptionsSerializer.
 * ImportOptionsKind flags choose which group Serialize and Deserialize handle, and one call can
 * cover both groups. Errors are logged and not rethrown, and a failed read gives fresh default
 * ImportOptions. The class also exposes a one-character column separator override read from the
 * add-in key, with the legacy CSV key as a fallback.
 */
using Microsoft.Win32;
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmExcel.Core;
using System;
using System.Linq;

namespace Elnerex.MmExcel.AddIn
{
   internal class AddInOptionsManager : IAddInOptions, IImportOptionsSerializer
   {
      const string c_optionsKeyName = "Options";
      /// <summary>
      /// Value names HasSettings looks for in the general key; the presence of any one of them
      /// counts.
      /// </summary>
      readonly static string[] c_importValuesNames = new string[]
      {
         c_addNumericalPropertiesValueName, c_autoSumNumericalPropertiesValueName, c_showAdvancedOptionsValueName
      };
      const string c_importKeyName = "Import";
      const string c_defaultsKeyName = "Defaults";
      const string c_levelDefaultsKeyName = "LevelDefaults";
      const string c_addNumericalPropertiesValueName = "AutoAddNumericalProperties";
      const string c_autoSumNumericalPropertiesValueName = "AutoSumOnProperties";
      const string c_showAdvancedOptionsValueName = "ShowAdvancedOptions";
      readonly static string[] c_importLevelValuesNames = new string[]
      {
         c_allowDuplicatesValueName, c_skipEmptyCellsValueName
      };
      const string c_allowDuplicatesValueName = "AllowDuplicates";
      const string c_skipEmptyCellsValueName = "SkipEmptyCells";

      internal Elnerex.AddInLibrary.ILogger Logger { get; set; }

      public IImportOptionsSerializer ImportOptionsSerializer { get { return this; } }

      /// <summary>
      /// Read from the registry on every get, with no caching.
      /// </summary>
      public char SystemColumnSeparatorOverride { get { return ReadColumnSeparatorFromRegistry(); } }

      #region IImportOptionsSerializer members

      const string c_FieldSeparatorRegValue = "FieldSeparator";

      /// <summary>
      /// Returns the first character of the FieldSeparator string, so ";," gives ';'; returns '\0'
      /// when neither key holds a non-empty string, and a non-string value counts as absent because
      /// of the as cast.
      /// </summary>
      private static char ReadColumnSeparatorFromRegistry()
      {
         string separator = string.Empty;
         using (var subKey = Registry.CurrentUser.OpenSubKey(ExcelAddIn.RegistryKey))
         {
            if (subKey != null)
               separator = subKey.GetValue(c_FieldSeparatorRegValue) as string;
         }
         // The legacy CSV key is read only when the current key has no value or an empty one.
         if (string.IsNullOrEmpty(separator))
         {
            using (var subKey = Registry.CurrentUser.OpenSubKey(ExcelAddIn.LegacyCSVRegistryKey))
            {
               if (subKey != null)
                  separator = subKey.GetValue(c_FieldSeparatorRegValue) as string;
            }
         }
         if (!string.IsNullOrEmpty(separator))
            return separator[0];
         return '\0';
      }

      /// <summary>
      /// True when either key holds at least one known value name; any other value names are
      /// ignored.
      /// </summary>
      bool IImportOptionsSerializer.HasSettings
      {
         get
         {
            bool hasSettings = false;
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GetImportOptionsKeyPath(), false))
            {
               if (regKey != null)
                  hasSettings = regKey.GetValueNames().Intersect(c_importValuesNames).Any();
            }
            if (!hasSettings)
            {
               using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GetImportLevelOptionsKeyPath(), false))
               {
                  if (regKey != null)
                     hasSettings = regKey.GetValueNames().Intersect(c_importLevelValuesNames).Any();
               }
            }
            return hasSettings;
         }
      }

      void IImportOptionsSerializer.Serialize(ImportOptions settings, ImportOptionsKind serializationKind)
      {
         try
         {
            if (serializationKind.HasFlag(ImportOptionsKind.GeneralOptions))
            {
               using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(GetImportOptionsKeyPath()))
               {
                  // Convert.ToInt32 stores each bool as 1 or 0.
                  regKey.SetValue(c_autoSumNumericalPropertiesValueName, Convert.ToInt32(settings.AutoSumOnProperties));
                  regKey.SetValue(c_addNumericalPropertiesValueName, Convert.ToInt32(settings.AutoAddNumericalProperties));
                  regKey.SetValue(c_showAdvancedOptionsValueName, Convert.ToInt32(settings.ShowAdvancedOptions));
                  regKey.Close();
               }
            }

            // Checked separately from the general group, so one call can write both groups when
            // both flags are set.
            if (serializationKind.HasFlag(ImportOptionsKind.LevelOptions))
            {
               using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(GetImportLevelOptionsKeyPath()))
               {
                  regKey.SetValue(c_allowDuplicatesValueName, Convert.ToInt32(settings.Level.AllowDuplicates));
                  regKey.SetValue(c_skipEmptyCellsValueName, Convert.ToInt32(settings.Level.SkipEmptyCells));
                  regKey.Close();
               }
            }
         }
         catch (Exception ex)
         {
            // Write errors are logged only; if the level write fails, the general values already
            // written stay in place.
            string message = "Error of writting AddIn import defaults to registry.";
            Logger?.LogException(ex, message + " Non critical error, execution continues.");
         }
      }

      ImportOptions IImportOptionsSerializer.Deserialize(ImportOptionsKind serializationKind)
      {
         // Starts from ImportOptions defaults, and each default is passed to GetValue, so a
         // missing value keeps its default.
         ImportOptions importOptions = new ImportOptions();
         try
         {
            if (serializationKind.HasFlag(ImportOptionsKind.GeneralOptions))
            {
               using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GetImportOptionsKeyPath(), false))
               {
                  if (regKey != null)
                  {
                     // Convert.ToBoolean turns a stored 0 into false and any other integer into
                     // true; a string value other than "True" or "False" throws and falls into the
                     // catch below.
                     importOptions.AutoSumOnProperties = Convert.ToBoolean(regKey.GetValue(c_autoSumNumericalPropertiesValueName, importOptions.AutoSumOnProperties));
                     importOptions.AutoAddNumericalProperties = Convert.ToBoolean(regKey.GetValue(c_addNumericalPropertiesValueName, importOptions.AutoAddNumericalProperties));
                     importOptions.ShowAdvancedOptions = Convert.ToBoolean(regKey.GetValue(c_showAdvancedOptionsValueName, importOptions.ShowAdvancedOptions));
                  }
               }
            }

            if (serializationKind.HasFlag(ImportOptionsKind.LevelOptions))
            {
               using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GetImportLevelOptionsKeyPath()))
               {
                  if (regKey != null)
                  {
                     importOptions.Level.AllowDuplicates = Convert.ToBoolean(regKey.GetValue(c_allowDuplicatesValueName, importOptions.Level.AllowDuplicates));
                     importOptions.Level.SkipEmptyCells = Convert.ToBoolean(regKey.GetValue(c_skipEmptyCellsValueName, importOptions.Level.SkipEmptyCells));
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Any read error throws away values already read and returns a full set of defaults.
            importOptions = new ImportOptions();
            string message = "Error of reading AddIn import defaults from registry.";
            Logger?.LogException(ex, message + " Non critical error, execution continues.");
         }
         return importOptions;
      }

      private static string GetImportOptionsKeyPath()
      {
         // Builds RegistryKey\Options\Import\Defaults under HKEY_CURRENT_USER; the level path
         // differs only in its last segment.
         return ExcelAddIn.RegistryKey + @"\" + c_optionsKeyName + @"\" + c_importKeyName + @"\" + c_defaultsKeyName;
      }

      private static string GetImportLevelOptionsKeyPath()
      {
         return ExcelAddIn.RegistryKey + @"\" + c_optionsKeyName + @"\" + c_importKeyName + @"\" + c_levelDefaultsKeyName;
      }
      #endregion
   }
}
