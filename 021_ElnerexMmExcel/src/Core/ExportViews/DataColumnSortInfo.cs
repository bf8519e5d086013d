using Elnerex.MmExcel.Core;
using System;

namespace Elnerex.MmExcel.Core.ExportViews
{
	/// <summary>
	/// Small object that have all minimal information for column need to organization in SortingOrder
	/// </summary>
	internal class DataColumnSortInfo : IEquatable<ExportSettings.ColumnSortingInfo>
	{
		internal ExportColumnType Type
		{
			get;
			set;
		}

		/// <summary>
		/// Column base type
		/// </summary>
		internal ExportColumnType BaseType => ExportDataColumn.GetBaseColumnType(Type);

		/// <summary>
		/// Column id defined in hyperlinks, tag sets, properties set.
		/// </summary>
		internal string Id { get; set; } = String.Empty;

		internal string Title { get; set; } = String.Empty;

		#region Public methods

		/// <summary>
		/// Build info instance from the assembled column object (not from view)
		/// </summary>
		/// <param name="column">Exp data column object</param>
		/// <returns>Column info object</returns>
		internal static DataColumnSortInfo Build(ExportDataColumn column)
		{
			// Title falls back to the enum name of the type, so titled sorting of general columns
			// compares type names here, not the header text a view would show.
			return new DataColumnSortInfo
			{
				Type = column.Type,
				Id = column.Id,
				Title = column.Type.ToString()
			};
		}

		/// <summary>
		/// Build info instance from the assembled view object instance
		/// </summary>
		/// <param name="view">Export data column view</param>
		/// <returns>Column info object</returns>
		internal static DataColumnSortInfo Build(DataColumnView view)
		{
			return new DataColumnSortInfo
			{
				Type = view.Column.Type,
				Id = view.Column.Id,
				Title = view.Title
			};
		}

		/// <summary>
		/// Converting object to DataColumnSortInfo depending on its type
		/// </summary>
		/// <param name="obj">Insource object</param>
		/// <returns>Created column sort info</returns>
		internal static DataColumnSortInfo Build(object obj)
		{
			// Any other input, including null, yields null, which Compare then orders after every
			// non-null value.
			DataColumnSortInfo result = null;
			if (obj is ExportDataColumn)
				result = Build(obj as ExportDataColumn);
			else if (obj is DataColumnView)
				result = Build(obj as DataColumnView);
			else if (obj is DataColumnSortInfo)
				result = obj as DataColumnSortInfo;
			return result;
		}

		/// <summary>
		/// Define object EQ operator 
		/// </summary>
		/// <param name="sortingInfo">Elmenmt of sorting order vector</param>
		/// <returns>Compare resilt</returns>
		public bool Equals(ExportSettings.ColumnSortingInfo sortingInfo)
		{
			// Equality is asymmetric in kind: it matches a saved sorting entry by base type, so
			// every column of one base type matches the same entry unless the type is keyed by id.
			bool result = (this.BaseType == sortingInfo.BaseType);
			if (result)
			{
				switch (BaseType)
				{
					// Hyperlink, property and tag columns of the same base type are told apart
					// only by Id; for all other base types a base type match alone is enough.
					case ExportColumnType.Hyperlink:
					case ExportColumnType.Property:
					case ExportColumnType.Tag:
						result = (Id == sortingInfo.Id);
						break;
				}
			}
			return result;
		}

		#endregion
	}
}
