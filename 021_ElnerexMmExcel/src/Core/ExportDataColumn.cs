using System;
using System.Collections.Generic;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Parameters of column data generated from a map
	/// </summary>
	internal class ExportDataColumn
	{
		#region Variables

		/// <summary>
		/// Keyed by row index; each row can hold several topics, so the value is a list created on
		/// first use by AddRowNode.
		/// </summary>
		private Dictionary<int, List<ExportTopicsTree.Node>> _mNodes = new Dictionary<int, List<ExportTopicsTree.Node>>(); // Topics by row index

		#endregion


		#region Initialization

		/// <summary>
		/// Constructor
		/// </summary>
		internal ExportDataColumn(ExportDataColumns parentCollection, ExportColumnType type, string id)
		{
			// Parent, type and id are fixed at construction; only Id and ColumnIndex can change
			// later.
			Parent = parentCollection;
			Type = type;
			Id = id;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Parent collection object reference
		/// </summary>
		internal ExportDataColumns Parent { get; }

		/// <summary>
		/// Column type
		/// </summary>
		internal ExportColumnType Type { get; }

		/// <summary>
		/// Column base type
		/// </summary>
		internal ExportColumnType BaseType => GetBaseColumnType(Type);

		/// <summary>
		/// Column key value (optional, generally null or empty)
		/// </summary>
		internal string Id { get; set; } = string.Empty;

		/// <summary>
		/// Allow only single instance of the column for the same resulting exported table
		/// </summary>
		internal bool SingleInstance => IsSingleInstanceColumn(Type);

		/// <summary>
		/// Store column index
		/// </summary>
		internal int ColumnIndex { get; set; } = 0;

		/// <summary>
		/// Data collection rows generated from each map topic
		/// </summary>
		internal IEnumerable<KeyValuePair<int, List<ExportTopicsTree.Node>>> NodesByRows => _mNodes;

		#endregion


		#region Methods

		/// <summary>
		/// Get all the map topics that are paired with this column on the given row
		/// </summary>
		internal List<ExportTopicsTree.Node> GetRow(int rowIndex)
		{
			// Returns null, not an empty list, for a row that has no topics yet, so callers must
			// check for null.
			return _mNodes.GetValueOrDefault(rowIndex);
		}

		/// <summary>
		/// Create a new association between a map topic and the column on the given row
		/// </summary>
		internal void AddRowNode(int row, ExportTopicsTree.Node node)
		{
			// A missing row yields null, which is the signal to create the list below; a second
			// topic on the same row is appended rather than replacing the first.
			var rowNodes = _mNodes.GetValueOrDefault(row);

			if (rowNodes == null)
			{
				rowNodes = new List<ExportTopicsTree.Node>();
				_mNodes[row] = rowNodes;
			}
			
			rowNodes.Add(node);
		}
		
		/// <summary>
		/// Check whether a column of the given type must be a single instance
		/// </summary>
		internal static bool IsSingleInstanceColumn(ExportColumnType type)
		{
			// Single-instance columns are matched by type alone in ExportDataColumns.GetColumn, so
			// their Id is ignored and one column serves every id.
			var r = false;

			switch (type)
			{
				// Task scalar values, notes and the comments summary have one value per topic, so
				// one column of each type is enough.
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
				case ExportColumnType.Notes:
				case ExportColumnType.Comments:
					r = true;
                    break;
				// Multi-valued or keyed types get one column per id; any type not listed here,
				// including values added later, also falls to false.
				case ExportColumnType.Topic:
                case ExportColumnType.TaskResource:
                case ExportColumnType.TaskResourceLoad:
                case ExportColumnType.TaskResourceCost:
                case ExportColumnType.TaskDependency:
                case ExportColumnType.TaskDependencyDirection:
                case ExportColumnType.TaskDependencyType:
                case ExportColumnType.Property:
                case ExportColumnType.Tag:
                case ExportColumnType.Icon:
				case ExportColumnType.Hyperlink:
                case ExportColumnType.Relationship:
                case ExportColumnType.RelationshipType:
                case ExportColumnType.RelationshipLabel:
                case ExportColumnType.CommentAuthor:
                case ExportColumnType.CommentEmail:
                case ExportColumnType.CommentDateTime:
                case ExportColumnType.CommentText:
				default:
					r = false;
                    break;
			}

			return r;
		}


		/// <summary>
		/// Get the base type for a simple or complex column type
		/// </summary>
		internal static ExportColumnType GetBaseColumnType(ExportColumnType type)
		{
			// Types with no case here, and all simple types, map to themselves.
			var r = type;

			switch (type)
			{
				case ExportColumnType.Topic:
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
				case ExportColumnType.Hyperlink:
				case ExportColumnType.Notes:
                    r = type;
					break;
				// Detail columns collapse to their head type, e.g. TaskResourceLoad becomes
				// TaskResource, so grouping logic only has to handle the head types.
				case ExportColumnType.TaskResource:
				case ExportColumnType.TaskResourceLoad:
				case ExportColumnType.TaskResourceCost:
                    r = ExportColumnType.TaskResource;
					break;
				case ExportColumnType.TaskDependency:
				case ExportColumnType.TaskDependencyDirection:
				case ExportColumnType.TaskDependencyType:
                    r = ExportColumnType.TaskDependency;
					break;
				case ExportColumnType.Relationship:
				case ExportColumnType.RelationshipType:
				case ExportColumnType.RelationshipLabel:
					r = ExportColumnType.Relationship;
					break;
				// Comments is both the single-instance summary column and the base type of every
				// comment detail column.
				case ExportColumnType.Comments:
				case ExportColumnType.CommentAuthor:
				case ExportColumnType.CommentEmail:
				case ExportColumnType.CommentDateTime:
				case ExportColumnType.CommentText:
					r = ExportColumnType.Comments;
					break;
				default:
					break;
			}

			return r;
		}

		#endregion
	}
}
