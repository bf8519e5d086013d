using System;
using System.Collections.Generic;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Import layout options
	/// </summary>
	[Serializable]
	public class ImportLayout
	{
		/// <summary>
		/// Columns header structure
		/// </summary>
		[Serializable]
		public class ColumnsHeader
		{
			/// <summary>
			/// Grid index; 0 if haven't header
			/// </summary>
			public int GridIndex { get; set; }
		}

		/// <summary>
		/// Import columns layout description
		/// </summary>
		[Serializable]
		public abstract class DataColumn
		{
			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public abstract ImportColumnType Type { get; }

			/// <summary>
			/// Grid index; 0 if aren't bound to header
			/// </summary>
			public int GridIndex { get; set; }

			/// <summary>
			/// Allow duplicate level values
			/// </summary>
			public bool AllowDuplicates { get; set; }

			#endregion
		}


		/// <summary>
		/// Property column
		/// </summary>
		[Serializable]
		[System.CLSCompliant(false)]
		public class PropertyColumn : DataColumn
		{
			/// <summary>
			/// Property format
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public PropertyFormat Format { get; set; } = PropertyFormat.PLAIN_TEXT;

			/// <summary>
			/// Auto calc function
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public AutoCalcFunction AutoCalc { get; set; }

			/// <summary>
			/// Automatically rename property name duplicates
			/// </summary>
			public bool AutoRenameNameDuplicates { get; set; } = true;


			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public override ImportColumnType Type => ImportColumnType.Property;

			#endregion
		}


		/// <summary>
		/// Note column
		/// </summary>
		[Serializable]
		[System.CLSCompliant(false)]
		public class NoteColumn : DataColumn
		{
			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public override ImportColumnType Type => ImportColumnType.Note;

			/// <summary>
			/// Type of content
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public NoteContentType ContentType => NoteContentType.PLAIN_TEXT;

			#endregion
		}

		/// <summary>
		/// Hyperlink column
		/// </summary>
		[Serializable]
		public class HyperlinkColumn : DataColumn
		{
			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public override ImportColumnType Type => ImportColumnType.Link;

			#endregion
		}


		/// <summary>
		/// Task column
		/// </summary>
		[Serializable]
		public abstract class TaskColumn : DataColumn
		{
		}


		/// <summary>
		/// Task date column
		/// </summary>
		[Serializable]
		public abstract class TaskDateColumn : TaskColumn
		{
		}

		/// <summary>
		/// Task start date column
		/// </summary>
		[Serializable]
		public class TaskStartDateColumn : TaskDateColumn
		{
			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public override ImportColumnType Type => ImportColumnType.TaskStartDate;

			#endregion
		}

		/// <summary>
		/// Task due date column
		/// </summary>
		[Serializable]
		public class TaskDueDateColumn : TaskDateColumn
		{
			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public override ImportColumnType Type => ImportColumnType.TaskDueDate;

			#endregion
		}


		/// <summary>
		/// Level column
		/// </summary>
		[Serializable]
		public class Level : DataColumn
		{
			/// <summary>
			/// Skip empty cells
			/// </summary>
			public bool SkipEmptyCells { get; set; }


			#region Values

			/// <summary>
			/// Type of data that user want get from the sheet to the MindMap
			/// </summary>
			[JsonConverter(typeof(StringEnumConverter))]
			public override ImportColumnType Type => ImportColumnType.Topic;

			/// <summary>
			/// Data columns bound to the level
			/// </summary>
			public List<DataColumn> Data { get; set; } = new List<DataColumn>();

			#endregion


			/// <summary>
			/// Update options from level options
			/// </summary>
			public void CopyOptions(ImportOptions.LevelOptions levelOptions)
			{
				// Copies only the two level flags; GridIndex and bound data columns are left
				// unchanged.
				AllowDuplicates = levelOptions.AllowDuplicates;
				SkipEmptyCells = levelOptions.SkipEmptyCells;
			}
		}

		#region Values

		/// <summary>
		/// Columns header
		/// </summary>
		public ColumnsHeader Header { get; set; } = new ColumnsHeader();


		/// <summary>
		/// Options of levels
		/// </summary>
		public List<Level> Levels { get; set; } = new List<Level>();

		/// <summary>
		/// Options orders
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public GridOrientation Orientation { get; set; }

		#endregion


		/// <summary>
		/// Excluded from JSON so it is computed, not stored; a layout with null or empty Levels is
		/// invalid.
		/// </summary>
		[JsonIgnore]
		internal bool IsValid => Levels?.Any() ?? false;


		/// <summary>
		/// Build a new instance of a column based on its type
		/// </summary>
		internal static DataColumn BuildDataColumn(ImportColumnType type)
		{
			// An unhandled type returns null, so callers must check the result before use.
			DataColumn dataColumn = null;

			switch (type)
			{
				// Topic columns are represented by the Level class, which also carries the data
				// columns bound to it.
				case ImportColumnType.Topic:
					dataColumn = new Level();
					break;
				case ImportColumnType.Property:
					dataColumn = new PropertyColumn();
					break;
				case ImportColumnType.Note:
					dataColumn = new NoteColumn();
					break;
				case ImportColumnType.TaskStartDate:
					dataColumn = new TaskStartDateColumn();
					break;
				case ImportColumnType.TaskDueDate:
					dataColumn = new TaskDueDateColumn();
					break;
				case ImportColumnType.Link:
					dataColumn = new HyperlinkColumn();
					break;
				default:
					break;
			}

			return dataColumn;
		}
	}
}
