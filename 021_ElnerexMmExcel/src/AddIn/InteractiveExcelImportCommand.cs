/*
 * Excel import command that hosts an ImportWizard inside an application task pane. The wizard and
 * the pane are static: the first instance creates them and later instances, such as a ribbon and a
 * backstage command, share them. A ribbon click toggles the pane, while a backstage click or
 * Import(fileName) starts or continues the wizard and activates the pane. The command is enabled
 * only when the wizard exists and the pane is valid. Disposing any instance disposes the shared
 * wizard and deletes the pane.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.MmExcel.UI;
using System;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Class defines command to import from excel file with wizard.
   /// </summary>
   class InteractiveExcelImportCommand : AddInImportCommand, IDisposable
   {
      internal InteractiveExcelImportCommand(ExcelAddIn addIn, bool backstageCommand)
         : base(addIn, ImportFormat.Excel)
      {
         IsBackstageCommand = backstageCommand;
         // Creation happens only when the static field is empty, so later instances reuse the
         // existing wizard and pane.
         if (m_importWizard == null)
            m_importWizard = new ImportWizard(AddIn);
         // Null when Application does not implement IUiTaskPanes; the command then reports itself
         // disabled in Update.
         if (m_taskPane == null)
            m_taskPane = (Application as IUiTaskPanes)?.CreateTaskPane(
               m_importWizard.Handle,
               AddInUtilities.ImagePath(MenuExportCommand.c_excelSmallImageFilename),
               Resources.ExcelImportTaskPaneCaption,
               Resources.ExcelImportTaskPaneShotCaption);
         if (m_taskPane != null)
            m_taskPane.PreTranslateInputType = TaskPanePreTranslateInput.PreTranslateMessage;
      }
      internal ImportWizard Wizard { get { return m_importWizard; } }
      internal bool IsBackstageCommand { get; private set; }
      internal void ActivateWizard()
      {
         if (m_importWizard != null && (m_taskPane?.IsValid ?? false))
            m_taskPane.Activate();
      }
      protected override void Execute()
      {
         // If command is in backstage then execute command directly
         if (IsBackstageCommand)
         {
            OnBackstageClick();
            return;
         }
         // If command is in ribbon then check-and-change task pane state 
         OnClick();
      }
      protected override void Update(ref bool isEnabled, ref bool isChecked)
      {
         base.Update(ref isEnabled, ref isChecked);
         if (isEnabled)
         {
            if (IsBackstageCommand)
            {
               OnUpdateBackstageState(ref isEnabled, ref isChecked);
               return;
            }
            OnUpdateState(ref isEnabled, ref isChecked);
         }
      }

      /// <summary>
      /// Always returns true; it only hands the file to the wizard and activates the pane.
      /// </summary>
      protected override bool Import(string fileName)
      {
         bool success = true;
         OnBackstageClick(fileName);
         return success;
      }

      protected override bool ImportToFile(string srcFilename, string dstFilename)
      {
         return false;
      }

      private void OnUpdateState(ref bool isEnabled, ref bool isChecked)
      {
         OnUpdateBackstageState(ref isEnabled, ref isChecked);
         // m_taskPane cannot be null here when isEnabled is true, because the backstage check
         // required IsValid == true; checked reflects whether the pane is activated.
         isChecked = isEnabled && m_taskPane.IsActivated;
      }

      private void OnUpdateBackstageState(ref bool isEnabled, ref bool isChecked)
      {
         isEnabled = m_importWizard != null && m_taskPane?.IsValid == true;
         isChecked = false;
      }

      private void OnClick()
      {
         if (m_importWizard != null && (m_taskPane?.IsValid ?? false))
         {
            // Toggle: an activated pane is hidden, and any other pane is activated.
            if (m_taskPane.IsActivated)
               m_taskPane.Visible = false;
            else
               m_taskPane.Activate();
         }
      }

      private void OnBackstageClick(string srcPath = null)
      {
         if (m_importWizard != null && (m_taskPane?.IsValid ?? false))
         {
            // srcPath is null when called from Execute and holds the chosen file when called from
            // Import.
            m_importWizard.StartOrContinue(srcPath);
            m_taskPane.Activate();
         }
      }

      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            // The fields are static, so disposing one instance tears down the wizard and pane for
            // every instance; the next instance constructed creates new ones.
            m_importWizard?.Dispose();
            m_importWizard = null;

            if (m_taskPane != null)
            {
               m_taskPane.Delete();
               m_taskPane.Dispose();
               m_taskPane = null;
            }
         }
      }

      public void Dispose()
      {
         Dispose(true);
      }

      static UiTaskPane m_taskPane = null;
      static ImportWizard m_importWizard = null;
   }
}
