/*
 * Menu entry that wraps an AddInExportCommand. InitCommand sets the caption, tooltip, icons,
 * feedback name and feedback label from the command's format. Execute renames the feedback action
 * for the current map before the base class runs the command.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmExcel.Core;
using System;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Base command class for export commands that display in menu
   /// </summary>
   class MenuExportCommand : InteractiveCommand
   {
      public MenuExportCommand(object context)
         : base(context)
      {
      }

      /// <summary>
      /// Set by InitCommand and dereferenced in Execute, so InitCommand must run before Execute.
      /// </summary>
      internal IFeedbackManager FeedbackManager { get; set; }

      internal const string c_excelSmallImageFilename = "MmExcelExport.png";
      internal const string c_excelLargeImageFilename = "MmExcelExportLarge.png";
      internal const string c_csvSmallImageFilename = "MmCSVExport.png";
      internal const string c_csvLargeImageFilename = "MmCSVExportLarge.png";
      /// <summary>
      /// Returns false if any step throws, for example on a null feedbackManager; properties
      /// assigned before the failure keep their values.
      /// </summary>
      internal bool InitCommand(AddInExportCommand command, string caption, IFeedbackManager feedbackManager)
      {
         bool success = true;
         try
         {
            Command = command;
            Caption = caption;
            FeedbackManager = feedbackManager;
            FeedbackName = FeedbackManager.ActionToString(FeedbackActions.ExportWizard);
            ExportFormat format = command.Format;

            FeedbackLabel = DataUtils.GetFeedbackLabel(format);
            // Every format other than CSV gets the Excel tooltip and images.
            if (format == ExportFormat.CSV)
            {
               ToolTip = Properties.Resources.CSVExportTooltip;
               ImagePath = AddInUtilities.ImagePath(c_csvSmallImageFilename);
               LargeImagePath = AddInUtilities.ImagePath(c_csvLargeImageFilename);
            }
            else
            {
               ToolTip = Properties.Resources.ExcelExportTooltip;
               ImagePath = AddInUtilities.ImagePath(c_excelSmallImageFilename);
               LargeImagePath = AddInUtilities.ImagePath(c_excelLargeImageFilename);
            }
         }
         catch (Exception ex)
         {
            success = false;
            Logger?.LogException(ex);
         }
         return success;
      }

      protected override void Execute()
      {
         // If Command is not an AddInExportCommand, the reader is null and is still passed to
         // GetExportSelectedAction; the map is disposed once the name is chosen.
         using (var reader = (Command as AddInExportCommand)?.ActiveMap)
         {
            FeedbackActions fddAction = FeedbackUtils.GetExportSelectedAction(reader);
            string name = FeedbackManager.ActionToString(fddAction);
            FeedbackName = name;
         }
         // FeedbackName is set before base.Execute, so the run is reported under the action chosen
         // for the current map.
         base.Execute();
      }
   }
}
