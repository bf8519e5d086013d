/*
 * Enumerations for export choices: the format, the layout, the grid orientation, what to include,
 * and how callouts, comments, column separators and cell references are written.
 */
namespace Elnerex.MmExcel.Core
{
	public enum CalloutsOrder { BeforeSubtopics, AfterSubtopics };

	public enum CellReferenceModel { Absolute, Relative };

	public enum ColumnSeparator { SystemBased, Coma };

	public enum CommentsStyle { Compact, Expanded };

	public enum ExportColumnType
	{
		/// <summary>
		/// NotSpecified is -1 so that Topic starts at 0. Every later column type counts up in
		/// declaration order, so inserting a member renumbers all the ones after it.
		/// </summary>
		NotSpecified = -1,
		Topic,
		TaskPriority,
		TaskProgress,
		TaskStartDate,
		TaskDueDate,
		TaskDuration,
		TaskEffort,
		TaskMilestone,
		TaskResource,
		TaskResourceLoad,
		TaskResourceCost,
		TaskDependency,
		TaskDependencyDirection,
		TaskDependencyType,
		TaskGeneralCost,
		TaskResourcesCost,
		TaskTotalCost,
		Property,
		Tag,
		Icon,
		Hyperlink,
		Relationship,
		RelationshipType,
		RelationshipLabel,
		Notes,
		Comments,
		CommentAuthor,
		CommentEmail,
		CommentDateTime,
		CommentText
	};

	public enum ExportFormat { Excel, CSV };

	public enum ExportGroups { Icons, Tags, TaskInfo, Properties, MapElements };

	public enum ExportType { Text, Graphic };

	public enum GridOrientation { Vertical, Horizontal };

	public enum IncludeType { All, None, SelectedOnly };

	public enum LayoutType { Outlined, Pivot };
}
