/*
 * Maps export column types to the column group they belong to, and maps groups to their display
 * titles from the resources. GetColumnGroup first reduces a type to its base type with
 * ExportDataColumn.GetBaseColumnType, so sub-columns share their parent's group. Instances hold
 * only a group type set at construction. Both lookups are static and share no state.
 */
using System;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Parameters of column group data generated from a map
	/// </summary>
	internal class ExportDataGroup
	{
		#region Initialization

		/// <summary>
		/// Constructor
		/// </summary>
		internal ExportDataGroup(ExportGroups type)
		{
			Type = type;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Group type
		/// </summary>
		internal ExportGroups Type { get; }

		#endregion


		#region Methods

		/// <summary>
		/// Get the group that should contain a column of the specified type
		/// </summary>
		internal static ExportGroups GetColumnGroup(ExportColumnType type)
		{
			// Icons is also the fallback. Any base type without a case below, such as Topic, stays
			// in the Icons group.
			var r = ExportGroups.Icons;

			// Collapsing to the base type means only base values need a case. For example,
			// TaskResourceLoad becomes TaskResource and lands in TaskInfo, and CommentEmail
			// becomes Comments and lands in MapElements.
			type = ExportDataColumn.GetBaseColumnType(type);

			switch (type)
			{
				case ExportColumnType.Icon:
					r = ExportGroups.Icons;
					break;
				case ExportColumnType.Tag:
					r = ExportGroups.Tags;
					break;
                case ExportColumnType.TaskPriority:
                case ExportColumnType.TaskProgress:
                case ExportColumnType.TaskStartDate:
                case ExportColumnType.TaskDueDate:
                case ExportColumnType.TaskDuration:
                case ExportColumnType.TaskEffort:
                case ExportColumnType.TaskMilestone:
                case ExportColumnType.TaskResource:
                case ExportColumnType.TaskDependency:
				case ExportColumnType.TaskGeneralCost:
				case ExportColumnType.TaskResourcesCost:
				case ExportColumnType.TaskTotalCost:
                    r = ExportGroups.TaskInfo;
                    break;
                case ExportColumnType.Property:
					r = ExportGroups.Properties;
					break;
				case ExportColumnType.Hyperlink:
				case ExportColumnType.Relationship:
				case ExportColumnType.Notes:
				case ExportColumnType.Comments:
					r = ExportGroups.MapElements;
					break;
				default:
					break;
			}

			return r;
		}


		/// <summary>
		/// Get group title
		/// </summary>
		internal static string GetGroupTitle(ExportGroups group)
		{
			// A group without a case below returns an empty title, never null.
			var r = string.Empty;

			switch (group)
			{
				case ExportGroups.Icons:
					r = Resources.PageIcons_Title;
					break;
				case ExportGroups.Tags:
					r = Resources.PageTags_Title;
					break;
				case ExportGroups.TaskInfo:
					r = Resources.PageTaskInfo_Title;
					break;
				case ExportGroups.Properties:
					r = Resources.PageProperties_Title;
					break;
				case ExportGroups.MapElements:
					r = Resources.PageMapElements_Title;
					break;
				default:
					break;
			}

			return r;
		}

		#endregion
	}
}
