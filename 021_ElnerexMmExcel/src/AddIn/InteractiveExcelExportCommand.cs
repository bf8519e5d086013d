/*
 * An export command fixed to the Excel format. All of its behaviour comes from AddInExportCommand.
 */
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.UI;
using AddInLib = Elnerex.AddInLibrary;

namespace Elnerex.MmExcel.AddIn
{
	internal class InteractiveExcelExportCommand : AddInExportCommand
	{
		internal InteractiveExcelExportCommand(ExcelAddIn addIn)
			: base(addIn, ExportFormat.Excel)
		{ }
	}
}
