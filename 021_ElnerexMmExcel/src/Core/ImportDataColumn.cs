/*
 * Maps each import column type to its display title from the resources. A Topic column is titled
 * as a level, and a Link column uses the hyperlink title.
 */
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Data structure for establish relations between column and data in Excel document
	/// </summary>
	internal static class ImportDataColumn
	{
		#region Static methods

		/// <summary>
		/// Types without a case, such as any added to the enum, return string.Empty rather than
		/// null.
		/// </summary>
		internal static string GetTypeTitle(ImportColumnType type)
		{
			var r = string.Empty;

			switch (type)
			{
				case ImportColumnType.Topic:
					r = Resources.ColumnTitle_Level;
					break;
				case ImportColumnType.Property:
					r = Resources.ColumnTitle_Property;
					break;
				case ImportColumnType.Note:
					r = Resources.ColumnTitle_Note;
					break;
				case ImportColumnType.TaskStartDate:
					r = Resources.ColumnTitle_StartDate;
					break;
				case ImportColumnType.TaskDueDate:
					r = Resources.ColumnTitle_DueDate;
					break;
				case ImportColumnType.Link:
					r = Resources.ColumnTitle_Hyperlink;
					break;
			}

			return r;
		}

		#endregion
	}
}
