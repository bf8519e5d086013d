/*
 * Base for import commands: it holds the add-in and the import format, and reports itself enabled
 * when the base check passes and either no map is open or the open map is supported.
 */
using Elnerex.AddInLibrary;
using Elnerex.MmExcel.Core;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Base command class for excel import commands.
   /// </summary>
   abstract class AddInImportCommand : ImportCommandBase
    {
      internal AddInImportCommand(ExcelAddIn addIn, ImportFormat format)
         : base(addIn.Application)
      {
         AddIn = addIn;
         Format = format;
      }
      internal ImportFormat Format { get; private set; }
      internal IMapReader ActiveMap { get { return Application.ActiveMap; } }
      protected ExcelAddIn AddIn { get; private set; }
      protected override void Update(ref bool isEnabled, ref bool isChecked)
      {
         isChecked = false;
         isEnabled = IsCommandEnabled();
      }

      public override bool IsCommandEnabled()
      {
         bool isEnabled = base.IsCommandEnabled();
         if (isEnabled)
         {
            using (var map = ActiveMap)
            {
               // Unlike the export check, a missing active map (null) still leaves import enabled.
               isEnabled = (map == null || DataUtils.IsMapSupported(map));
            }
         }
         return isEnabled;
      }
   }
}
