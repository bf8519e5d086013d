using Elnerex.MmExcel.Core;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Class defines command to export map to excel with wizard.
   /// </summary>
   class InteractiveExcelSendToCommand : AddInSendToCommand
   {
      internal InteractiveExcelSendToCommand(ExcelAddIn addIn)
         : base(addIn, ExportFormat.Excel)
      {
      }
   }
}
