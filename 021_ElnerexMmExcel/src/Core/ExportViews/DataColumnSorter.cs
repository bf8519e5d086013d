/*
 * Orders export columns, column views and sort-info objects with one shared rule set. Each Compare
 * overload turns its arguments into DataColumnSortInfo through Build and passes them to the
 * sort-info overload. That overload puts non-null before null and Topic columns first, ordered by
 * numeric Id. Next come columns found in the Order list, by their position in it, and then the
 * rest by group and type-specific tie-breakers. Order is the only mutable state and is read on
 * each comparison, so it should be filled before a sort starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Elnerex.Shell;

namespace Elnerex.MmExcel.Core.ExportViews
{
	/// <summary>
	/// Comparer providing for coumn sorting by comparing public data type. Sorting depending on user filtering settings
	/// </summary>
	internal class DataColumnSorter : IComparer, IComparer<ExportDataColumn>, IComparer<DataColumnView>, IComparer<DataColumnSortInfo>
	{

		/// <summary>
		/// Ordering dority this list of column style information
		/// </summary>
		public List<ExportSettings.ColumnSortingInfo> Order { get; set; } = new List<ExportSettings.ColumnSortingInfo>();


		/// <summary>
		/// Compare objects
		/// </summary>
		/// <param name="o1">Instance #1 of dataColumnSortInfo object</param>
		/// <param name="o2">Instance #2 of dataColumnSortInfo object</param>
		/// <returns>Compare result</returns>
		public int Compare(object o1, object o2)
		{
			// Build accepts ExportDataColumn, DataColumnView or DataColumnSortInfo and returns
			// null for any other object, which then sorts after the non-null argument.
			var c1 = DataColumnSortInfo.Build(o1);
			var c2 = DataColumnSortInfo.Build(o2);
			return Compare(c1, c2);
		}

		/// <summary>
		/// Compare objects
		/// </summary>
		/// <param name="c1">Instance #1 of ExportDataColumn object</param>
		/// <param name="c2">Instance #2 of ExportDataColumn object</param>
		/// <returns>Compare result</returns>
		public int Compare(ExportDataColumn c1, ExportDataColumn c2)
		{
			// A raw column gets its type name as Title, so title-based tie-breaks compare type
			// names here rather than header text.
			var info1 = DataColumnSortInfo.Build(c1);
			var info2 = DataColumnSortInfo.Build(c2);
			return Compare(info1, info2);
		}

		/// <summary>
		/// Compare views
		/// </summary>
		/// <param name="v1">Instance #1 of DataColumnView object</param>
		/// <param name="v2">Instance #2 of DataColumnView object</param>
		/// <returns>Compare result</returns>
		public int Compare(DataColumnView v1, DataColumnView v2)
		{
			// For views the Title comes from the view, so title-based tie-breaks compare the
			// header text of each view.
			var c1 = DataColumnSortInfo.Build(v1);
			var c2 = DataColumnSortInfo.Build(v2);
			return Compare(c1, c2);
		}

		/// <summary>
		/// Compare sort infos
		/// </summary>
		/// <param name="c1">Instance #1 of DataColumnSortInfo object</param>
		/// <param name="c2">Instance #2 of DataColumnSortInfo object</param>
		/// <returns>Compare result</returns>
		public int Compare(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Zero remains when both arguments are null or when no rule below tells them apart.
			int result = 0;

			bool d1Notnull = c1 != null;
			bool d2Notnull = c2 != null;
			if (d1Notnull && d2Notnull)
			{
				// do we need to sort global columns?
				var FirstType = c1.BaseType;
				var SecondType = c2.BaseType;
				// The test uses the base type, so every type whose base type is Topic is grouped
				// here.
				bool isFirstTopic = (FirstType == ExportColumnType.Topic);
				bool isSecondTopic = (SecondType == ExportColumnType.Topic);
				if (isFirstTopic && isSecondTopic)
				{
					// Both Ids must hold integer text; they are compared as numbers, so Ids "3"
					// and "10" give 3 - 10 = -7 and "3" comes first, unlike an ordinal string
					// compare.
					result = Int32.Parse(c1.Id, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat) -
							 Int32.Parse(c2.Id, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat);
				}
				else if (isFirstTopic && !isSecondTopic)
				{
					// A Topic column precedes any non-Topic column.
					result = -1;
				}
				else if (!isFirstTopic && isSecondTopic)
				{
					// Only the sign matters to sort callers, so this positive value places the
					// non-Topic first argument after the Topic one.
					result = 2;
				}
				else
				{
					// Each index is the first Order entry that DataColumnSortInfo.Equals accepts:
					// same base type and, for Hyperlink, Property and Tag, the same Id as well;
					// other base types match on base type alone; -1 means not listed.
					int index1 = Order.FindIndex(o => c1.Equals(o));
					int index2 = Order.FindIndex(o => c2.Equals(o));

					if (index1 >= 0 && index2 >= 0)
					{
						// Indices 2 and 5 give -3, so the column listed earlier in Order comes
						// first; an equal index means both matched the same entry and share its
						// base type.
						result = index1 - index2;
						if (result == 0)
						{
							// Types not named in this switch keep zero and are left unordered
							// relative to each other.
							switch (FirstType)
							{
								case ExportColumnType.Hyperlink:
									result = CompareHyperlinkBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.TaskDependency:
									result = CompareTaskDependencyBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.Relationship:
									result = CompareRelationshipBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.Comments:
									result = CompareCommentsBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.TaskResource:
									result = CompareTaskResourceBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.TaskPriority:
								case ExportColumnType.TaskProgress:
								case ExportColumnType.TaskStartDate:
								case ExportColumnType.TaskDueDate:
								case ExportColumnType.TaskDuration:
								case ExportColumnType.TaskEffort:
								case ExportColumnType.TaskMilestone:
								case ExportColumnType.TaskGeneralCost:
								case ExportColumnType.TaskResourcesCost:
								case ExportColumnType.TaskTotalCost:
								case ExportColumnType.Property:
								case ExportColumnType.Tag:
								case ExportColumnType.Icon:
								case ExportColumnType.Notes:
									result = CompareGeneralBaseTypedColumns(c1, c2);
									break;
							}
						}
					}
					else if (index1 >= 0 && index2 < 0)
					{
						// A column listed in Order precedes one that is not.
						result = -1;
					}
					else if (index1 < 0 && index2 >= 0)
					{
						// An unlisted first column follows a listed second one.
						result = 1;
					}
					else
					{
						// No applicaable order vector, compare base type
						result = (int)FirstType - (int)SecondType;
						// Here neither column is in Order; equal base types go to the
						// type-specific tie-breaker, while a nonzero difference is replaced by the
						// group comparison below.
						if (result == 0)
						{
							// Same base type then compare by builded or hardcoded rule
							switch (FirstType)
							{
								case ExportColumnType.Hyperlink:
									result = CompareHyperlinkBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.TaskDependency:
									result = CompareTaskDependencyBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.Relationship:
									result = CompareRelationshipBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.Comments:
									result = CompareCommentsBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.TaskResource:
									result = CompareTaskResourceBaseTypedColumns(c1, c2);
									break;
								case ExportColumnType.TaskPriority:
								case ExportColumnType.TaskProgress:
								case ExportColumnType.TaskStartDate:
								case ExportColumnType.TaskDueDate:
								case ExportColumnType.TaskDuration:
								case ExportColumnType.TaskEffort:
								case ExportColumnType.TaskMilestone:
								case ExportColumnType.TaskGeneralCost:
								case ExportColumnType.TaskResourcesCost:
								case ExportColumnType.TaskTotalCost:
								case ExportColumnType.Property:
								case ExportColumnType.Tag:
								case ExportColumnType.Icon:
								case ExportColumnType.Notes:
									result = CompareGeneralBaseTypedColumns(c1, c2);
									break;
							}
						}
						else
						{
							// Group order takes precedence over enum order for unlisted columns of
							// different base types.
							var FirstGroup = ExportDataGroup.GetColumnGroup(FirstType);
							var SecondGroup = ExportDataGroup.GetColumnGroup(SecondType);
							result = (int)FirstGroup - (int)SecondGroup;
							// Within one group, Properties, Icons and Tags compare by title,
							// TaskInfo and MapElements by their default arrays, and other groups
							// keep zero.
							if (result == 0)
							{
								switch (FirstGroup)
								{
									case ExportGroups.Properties:
									case ExportGroups.Icons:
									case ExportGroups.Tags:
										result = CompareGeneralGroupColumns(c1, c2);
										break;
									case ExportGroups.TaskInfo:
										result = CompareTaskInfoGroupColumns(c1, c2);
										break;
									case ExportGroups.MapElements:
										result = CompareMapElemnetsGroupColumns(c1, c2);
										break;
								}

							}
						}
					}
				}
			}
			else if (d1Notnull && !d2Notnull)
			{
				result = -1;
			}
			else if (!d1Notnull && d2Notnull)
			{
				result = 1;
			}

			return result;
		}


		private int CompareGeneralGroupColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// StrCmpLogicalW compares digit runs by numeric value, so "Tag2" sorts before "Tag10".
			return WinShellApi.StrCmpLogicalW(c1.Title, c2.Title);
		}

		private int CompareTaskInfoGroupColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// FindIndex yields -1 for a type missing from the array, which places it before every
			// listed type.
			int index1 = Array.FindIndex(c_taskInfoColumnsDefaultOrder, t => t == c1.BaseType);
			int index2 = Array.FindIndex(c_taskInfoColumnsDefaultOrder, t => t == c2.BaseType);

			return index1 - index2;
		}

		private int CompareMapElemnetsGroupColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Map element columns follow Relationship, Notes, Hyperlink, Comments by base type; an
			// unlisted type gets -1 and sorts first.
			int index1 = Array.FindIndex(c_mapElementsColumnsDefaultOrder, t => t == c1.BaseType);
			int index2 = Array.FindIndex(c_mapElementsColumnsDefaultOrder, t => t == c2.BaseType);

			return index1 - index2;
		}

		private int CompareHyperlinkBaseTypedColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Hyperlink columns of one base type are ordered by their Id, using the logical
			// digit-aware compare.
			return WinShellApi.StrCmpLogicalW(c1.Id, c2.Id);
		}

		private int CompareTaskDependencyBaseTypedColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Id decides first; equal Ids fall back to the full Type value, so different types
			// sharing an Id keep a fixed order.
			int result = WinShellApi.StrCmpLogicalW(c1.Id, c2.Id);
			if (result == 0)
			{
				result = (int)c1.Type - (int)c2.Type;
			}
			return result;
		}

		private int CompareTaskResourceBaseTypedColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Task resource columns reuse the Id-then-Type rule.
			return CompareTaskDependencyBaseTypedColumns(c1, c2);
		}

		private int CompareRelationshipBaseTypedColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Relationship columns reuse the Id-then-Type rule.
			return CompareTaskDependencyBaseTypedColumns(c1, c2);
		}

		private int CompareCommentsBaseTypedColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// Comments columns reuse the Id-then-Type rule.
			return CompareTaskDependencyBaseTypedColumns(c1, c2);
		}

		private int CompareGeneralBaseTypedColumns(DataColumnSortInfo c1, DataColumnSortInfo c2)
		{
			// General columns compare by Title, which is header text for views and the type name
			// for raw columns.
			return CompareGeneralGroupColumns(c1, c2);
		}

		#region Private members

		/// <summary>
		/// Default position of each TaskInfo type, used only for columns that Order does not list.
		/// </summary>
		private readonly ExportColumnType[] c_taskInfoColumnsDefaultOrder = new ExportColumnType[]
		{
			ExportColumnType.TaskPriority,
			ExportColumnType.TaskProgress,
			ExportColumnType.TaskMilestone,
			ExportColumnType.TaskResource,
			ExportColumnType.TaskStartDate,
			ExportColumnType.TaskDueDate,
			ExportColumnType.TaskDuration,
			ExportColumnType.TaskEffort,
			ExportColumnType.TaskDependency,
			ExportColumnType.TaskGeneralCost,
			ExportColumnType.TaskResourcesCost,
			ExportColumnType.TaskTotalCost
		};
		/// <summary>
		/// Default position of each MapElements type, used only for columns that Order does not
		/// list.
		/// </summary>
		private readonly ExportColumnType[] c_mapElementsColumnsDefaultOrder = new ExportColumnType[]
		{
			ExportColumnType.Relationship,
			ExportColumnType.Notes,
			ExportColumnType.Hyperlink,
			ExportColumnType.Comments
		};

		#endregion
	}
}
