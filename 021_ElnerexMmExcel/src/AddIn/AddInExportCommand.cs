/*
 * Provides the shared enable logic and the wizard-driven export flow for export commands that work
 * on the active map. A command is enabled only when the base check passes, an active map exists
 * and is browsable, and DataUtils reports the map as supported. Both Execute() and
 * Export(mapReader, fileName) end in Execute(mapReader, ...), which loads the map's saved export
 * settings, shows an ExportWizard as a modal dialog and, on success, writes the chosen settings
 * back to the map. A static flag, shared by every subclass, keeps a second wizard from opening
 * while one is shown.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.MmExcel.UI;
using System;
using System.Windows.Forms;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Base command class for excel export commands.
   /// </summary>
   abstract class AddInExportCommand : ExportCommandBase
   {
      /// <summary>
      /// Static, so it is shared by all export commands; while it is true, any further Execute call
      /// skips the wizard and returns true at once.
      /// </summary>
      private static bool m_isWizardStarted = false;
      internal AddInExportCommand(ExcelAddIn addIn, ExportFormat format)
         : base(addIn.Application)
      {
         AddIn = addIn;
         Format = format;
      }
      internal ExportFormat Format { get; private set; }
      internal InteractiveExportFilter ExportFilter { get; set; }
      internal IMapReader ActiveMap { get { return Application.ActiveMap; } }
      protected ExcelAddIn AddIn { get; private set; }
      protected override void Update(ref bool isEnabled, ref bool isChecked)
      {
         isChecked = false;
         isEnabled = IsCommandEnabled();
      }

      public override bool IsCommandEnabled()
      {
         // The checks are chained: each one runs only if the one before passed, and each fetches
         // ActiveMap again and disposes it at the end of its using block.
         bool isEnabled = base.IsCommandEnabled();
         if (isEnabled)
         {
            using (var mapReader = ActiveMap)
               isEnabled = mapReader != null && mapReader.Browsable;
         }
         if (isEnabled)
         {
            using (var map = ActiveMap)
               isEnabled = DataUtils.IsMapSupported(map);
         }
         return isEnabled;
      }

      protected override void Execute()
      {
         using (var map = ActiveMap)
         {
            if (map != null)
               Execute(map);
         }
      }

      protected override bool Export(IMapReader mapReader, string fileName)
      {
         return Execute(mapReader, false, fileName);
      }

      /// <summary>
      /// Folder last chosen in this instance's wizard, handed to the next wizard this instance
      /// opens; it starts empty.
      /// </summary>
      string m_initFolder = string.Empty;
      protected virtual bool Execute(IMapReader mapReader, bool selectedBranchesOnly = false, string filePath = null)
      {
         // If a wizard is already open, success starts as true and the whole body is skipped.
         var success = m_isWizardStarted;
         if (!success)
         {
            try
            {
               MapSettingsSerializer settingsSerializer = new MapSettingsSerializer(mapReader, false) { Logger = AddIn.Logger };
               using (settingsSerializer)
               {
                  ExportSettings exportSettings = settingsSerializer.Deserialize();
                  ExportWizard exportWizard = new ExportWizard(AddIn, mapReader, exportSettings, Format, selectedBranchesOnly, filePath);
                  exportWizard.ExportFilter = ExportFilter;
                  exportWizard.InitFolder = m_initFolder;
                  using (exportWizard)
                  {
                     try
                     {
                        // Set just before the dialog is shown; the finally block clears it even if
                        // ShowDialog throws.
                        m_isWizardStarted = true;
                        // The owner is the application's main window when Application implements
                        // IApplicationWindows, otherwise null.
                        if (exportWizard.ShowDialog((Application as IApplicationWindows)?.MainWindow) == DialogResult.OK)
                        {
                           m_initFolder = exportWizard.InitFolder;
                           // Settings are saved back to the map only for a run that succeeded and
                           // was not canceled, but the value returned below depends on IsSucceeded
                           // alone.
                           if (exportWizard.Settings.IsSucceeded && !exportWizard.Settings.IsCanceled)
                           {
                              exportSettings = exportWizard.Settings.ExportSettings;
                              settingsSerializer.Serialize(exportSettings);
                           }
                           success = exportWizard.Settings.IsSucceeded;
                        }
                     }
                     finally
                     {
                        m_isWizardStarted = false;
                     }
                  }
               }
            }
            catch (OperationCanceledException)
            {
               // A cancellation raised anywhere in the flow counts as success, so callers do not
               // treat it as a failure.
               success = true;
            }
            catch (Exception ex)
            {
               // Any other exception is logged, shown to the user in an exception box, and leaves
               // success false.
               string message = "Error of " + Format + " exporting.";
               AddIn.Logger?.LogException(ex, message + " Non critical error, execution continues.");
               Notifications.ExceptionBox(ex, Resources.ExcelExportDisplayName);
            }
         }
         return success;
      }
   }
}
