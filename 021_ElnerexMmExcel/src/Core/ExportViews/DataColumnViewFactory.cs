/*
 * Builds one column view for each export column type, drops views with no content, orders the
 * surviving views by the configured column sorting, and then reorders the caller's column list to
 * match. CreateViews calls Create for each column, so each view gets its reader, writer, logger,
 * settings and title before filtering and sorting. The column list is changed in place as a side
 * effect, so after the call it follows the same order as the returned views.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Grid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MmExcel.Core.ExportViews
{
	internal static class DataColumnViewFactory
	{
		internal static IEnumerable<DataColumnView> CreateViews(ExportDataColumns columns,
															  IMapReader reader,
															  IGridWriter writer,
															  ILogger logger,
															  ExportSettings settings)
		{
			// ToList forces every view to be built once here, so the FindIndex lookups below
			// search a fixed list instead of re-running Create.
			var views = columns.Select(c => Create(c, reader, writer, logger, settings))
							   .Where(v => !v.ContentEmpty)
							   .ToList();
            // When column sorting is not required, an empty order list is handed to the sorter
            // instead of the configured one.
            List<ExportSettings.ColumnSortingInfo> sortOrder = settings.IsColumnsSortingRequied
                ? settings.ColumnsSorting.Order
                : new List<ExportSettings.ColumnSortingInfo>();
            var comparer = new DataColumnSorter { Order = sortOrder };
			views.Sort(comparer);
			// Each column's position is its view's index in the sorted views. For example, if the
			// views sort to [B, A] and the columns are [A, B, C] with C filtered out as empty,
			// then A=1, B=0 and C=2, giving [B, A, C].
			columns.Sort((c1, c2) =>
			{
				int index1 = views.FindIndex(v => v.Column == c1);
				int index2 = views.FindIndex(v => v.Column == c2);
				// A column whose view was dropped has no index, so it takes views.Count and sorts
				// after every column that has a view.
				if (index1 < 0)
				{
					index1 = views.Count;
				}
				if (index2 < 0)
				{
					index2 = views.Count;
				}
				// Both indexes lie between 0 and views.Count, so the subtraction cannot overflow.
				return index1 - index2;
			});
			return views;
		}

		/// <summary>
		/// Maps the column's type to its view class through the switch below, and returns null for
		/// a type with no case.
		/// </summary>
		private static DataColumnView Create(ExportDataColumn column, IMapReader reader, IGridWriter writer, ILogger logger, ExportSettings settings)
		{
			DataColumnView view = null;
			switch (column.Type)
			{
				case ExportColumnType.Topic:
					view = new TopicColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskPriority:
					view = new TaskPriorityColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskProgress:
					view = new TaskProgressColumnView(column, reader, writer, settings); break;
				// Start and due dates share one view class, and the type picks its DateType mode.
				case ExportColumnType.TaskStartDate:
				case ExportColumnType.TaskDueDate:
					view = new TaskDateColumnView(column, reader, writer, settings,
							column.Type == ExportColumnType.TaskStartDate ? TaskDateColumnView.DateType.StartDate :
							TaskDateColumnView.DateType.DueDate); break;
				// Duration and effort also share one class, selected by the DateType passed in.
				case ExportColumnType.TaskDuration:
				case ExportColumnType.TaskEffort:
					view = new TaskDurationColumnView(column, reader, writer, settings,
							column.Type == ExportColumnType.TaskDuration ? TaskDurationColumnView.DateType.Duration :
							TaskDurationColumnView.DateType.Effort); break;
				case ExportColumnType.TaskMilestone:
					view = new TaskMilestoneColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskResource:
					view = new TaskResourceColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskResourceLoad:
					view = new TaskResourceLoadColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskResourceCost:
					view = new TaskResourceCostColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskDependency:
					view = new TaskDependencyColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskDependencyDirection:
					view = new TaskDependencyDirectionColumnView(column, reader, writer, settings); break;
				case ExportColumnType.TaskDependencyType:
					view = new TaskDependencyTypeColumnView(column, reader, writer, settings); break;                
                case ExportColumnType.TaskGeneralCost:
                    view = new TaskGeneralCostColumnView(column, reader, writer, settings); break;
                case ExportColumnType.TaskResourcesCost:
                    view = new TaskResourcesCostColumnView(column, reader, writer, settings); break;
                case ExportColumnType.TaskTotalCost:
                    view = new TaskTotalCostColumnView(column, reader, writer, settings); break;
                case ExportColumnType.Property:
					view = new PropertyColumnView(column, reader, writer, settings); break;
				case ExportColumnType.Tag:
					view = new TagColumnView(column, reader, writer, settings); break;
				case ExportColumnType.Icon:
					view = new IconColumnView(column, reader, writer, settings); break;
				case ExportColumnType.Hyperlink:
					view = new HyperlinkColumnView(column, reader, writer, settings); break;
				case ExportColumnType.Relationship:
					view = new RelationshipColumnView(column, reader, writer, settings); break;
				case ExportColumnType.RelationshipType:
					view = new RelationshipTypeColumnView(column, reader, writer, settings); break;
				case ExportColumnType.RelationshipLabel:
					view = new RelationshipLabelColumnView(column, reader, writer, settings); break;
				case ExportColumnType.Notes:
					view = new NotesColumnView(column, reader, writer, settings); break;
				case ExportColumnType.Comments:
					view = new CommentsColumnView(column, reader, writer, settings); break;
				case ExportColumnType.CommentAuthor:
					view = new CommentAuthorColumnView(column, reader, writer, settings); break;
				case ExportColumnType.CommentEmail:
					view = new CommentEmailColumnView(column, reader, writer, settings); break;
				case ExportColumnType.CommentDateTime:
					view = new CommentDateTimeColumnView(column, reader, writer, settings); break;
				case ExportColumnType.CommentText:
					view = new CommentTextColumnView(column, reader, writer, settings); break;
			}
			// The logger is assigned before BuildTitle is called, and the title is stored on the
			// view so the view carries its heading from creation onward.
			if (view != null)
			{
				view.Logger = logger;
				view.Title = view.BuildTitle();
			}
			return view;
		}
	}
}
