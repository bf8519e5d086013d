using Elnerex.MmExcel.Core;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Class defines command to export map to csv with wizard.
   /// </summary>
   class InteractiveCSVSendToCommand : AddInSendToCommand
   {
      internal InteractiveCSVSendToCommand(ExcelAddIn addIn)
         : base(addIn, ExportFormat.CSV)
      {
      }
   }
}
