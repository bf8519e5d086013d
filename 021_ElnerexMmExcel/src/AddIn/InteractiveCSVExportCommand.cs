using Elnerex.MmExcel.Core;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Class defines command to export map to csv with wizard.
   /// </summary>
   class InteractiveCSVExportCommand : AddInExportCommand
   {
      internal InteractiveCSVExportCommand(ExcelAddIn addIn)
         : base(addIn, ExportFormat.CSV)
      {
      }
   }
}
