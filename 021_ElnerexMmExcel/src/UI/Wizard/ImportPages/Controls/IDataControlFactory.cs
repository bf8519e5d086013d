/*
 * A contract for building, recycling and disposing the controls for import layout columns.
 * AddControlsMode chooses whether controls are added, replaced or recycled.
 */
namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
	internal enum AddControlsMode { Add, Replace, Recycling };

	internal interface IDataControlFactory
	{
		DataControl Build(Core.ImportLayout.DataColumn column);
		void Recycle(DataControl control, Core.ImportLayout.DataColumn column);
		bool IsRecyclingPossible(DataControl control, Core.ImportLayout.DataColumn column);
		void Dispose(DataControl control);
	}
}
