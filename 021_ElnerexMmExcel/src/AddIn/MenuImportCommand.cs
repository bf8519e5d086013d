/*
 * Menu entry that wraps an AddInImportCommand, filling in its caption, tooltip, feedback name,
 * feedback label and icons in InitCommand.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmExcel.Core;
using System;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Base command class for import commands that display in menu
   /// </summary>
   class MenuImportCommand : InteractiveCommand
   {
      public MenuImportCommand(object context)
         : base(context)
      {
      }

      /// <summary>
      /// Returns false if any step throws; properties assigned before the failure keep their
      /// values.
      /// </summary>
      internal bool InitCommand(AddInImportCommand command, string caption, string tooltip, IFeedbackManager feedbackManager)
      {
         bool success = true;
         try
         {
            Command = command;
            Caption = caption;
            ToolTip = tooltip;
            // The feedback name is the ImportExcel action whatever the format.
            FeedbackName = feedbackManager.ActionToString(FeedbackActions.ImportExcel);
            ImportFormat format = command.Format;

            FeedbackLabel = DataUtils.GetFeedbackLabel(format);
            // CSV imports get the CSV icons and all other formats get the Excel icons; the literal
            // file names match the constants in MenuExportCommand.
            if (format == ImportFormat.CSV)
            {
               ImagePath = AddInUtilities.ImagePath("MmCSVExport.png");
               LargeImagePath = AddInUtilities.ImagePath("MmCSVExportLarge.png");
            }
            else
            {
               ImagePath = AddInUtilities.ImagePath("MmExcelExport.png");
               LargeImagePath = AddInUtilities.ImagePath("MmExcelExportLarge.png");
            }
         }
         catch (Exception ex)
         {
            success = false;
            Logger?.LogException(ex);
         }
         return success;
      }
   }
}
