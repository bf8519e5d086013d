using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Base command class for send to to excel or csv commands.
   /// </summary>
   abstract class AddInSendToCommand : AddInExportCommand
   {
      internal AddInSendToCommand(ExcelAddIn addIn, ExportFormat format)
         : base(addIn, format)
      {
      }

      /// <summary>
      /// Send-to exports only the selected branches of the active map; nothing happens without a
      /// map.
      /// </summary>
      protected override void Execute()
      {
         using (var map = ActiveMap)
         {
            if (map != null)
               Execute(map, true);
         }
      }
   }
}
