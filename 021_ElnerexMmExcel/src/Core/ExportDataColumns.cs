using System.Collections.Generic; // IEnumerator<T>, List<T>
using System.Collections;
using System.Linq;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core
{
	/// <summary>
	/// Array with columns data generated from a map
	/// </summary>
	internal class ExportDataColumns : IEnumerable<ExportDataColumn>
	{
		#region Variables

		private List<ExportDataColumn> _mColumns = new List<ExportDataColumn>(); // Underlying storage

		#endregion

		#region Properties

		/// <summary>
		/// Central/floating topic exists on first layer?
		/// </summary>
		internal bool HasCentralOrFloatingTopics
		{
			get
			{
				var r = false;

				// Topic columns are keyed by level as a string, so id "0" is the first layer;
				// autoCreate false keeps this read from adding an empty column.
				var c = GetColumn(ExportColumnType.Topic, 0 .ToString(), false);
				if (c != null)
				{
					// True as soon as any topic on any row of that column is a central or floating
					// topic.
					r = c.NodesByRows.SelectMany(row => row.Value).Any(n => n.Data.Type == TopicType.CentralTopic || n.Data.Type == TopicType.FloatingTopic);
				}

				return r;
			}
		}

		#endregion


		#region IEnumerable

		public IEnumerator<ExportDataColumn> GetEnumerator()
		{
			return _mColumns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion


		#region Methods

		/// <summary>
		/// Get or create new column descriptor
		/// </summary>
		internal ExportDataColumn GetColumn(ExportColumnType type, string id = "", bool autoCreate = true)
		{
			// Single-instance types match on type alone, so a different id still returns the
			// existing column instead of creating a second one.
			var r = _mColumns.FirstOrDefault(c => c.Type == type && (c.SingleInstance || c.Id == id));

			// With autoCreate false a missing column comes back as null.
			if (r == null && autoCreate)
			{
				r = new ExportDataColumn(this, type, id);
				_mColumns.Add(r);
			}

			return r;
		}

		/// <summary>
		/// Sort the columns, also updating their column index
		/// </summary>
		internal void Sort(System.Comparison<ExportDataColumn> comparison)
		{
			_mColumns.Sort(comparison);
			// ColumnIndex is rewritten after every sort so it always equals the column's position
			// in the list, starting at 0.
			_mColumns.ForEach((c, columnIndex) => c.ColumnIndex = columnIndex++);
		}

        /// <summary>
        /// Sort the columns, also updating their column index
        /// </summary>
        internal void Sort(System.Collections.Generic.IComparer<ExportDataColumn> comparison)
        {
            _mColumns.Sort(comparison);
            _mColumns.ForEach((c, columnIndex) => c.ColumnIndex = columnIndex++);
        }

        /// <summary>
        /// Find column that belong to the same MindManager topic
        /// </summary>
        internal bool FindTopicColumn(string topicId, out ExportDataColumn column, out int rowIndex, out int columnIndex)
		{
			var r = false;
			column = null;
			rowIndex = -1;
			columnIndex = -1;

			// Only Topic columns are searched; the first match wins, in current list order, even
			// if the topic appears in more than one place.
			foreach (var c in _mColumns.Where(c => c.Type == ExportColumnType.Topic))
			{
				foreach (var row in c.NodesByRows)
				{
					// Compares by the map topic id, so the same topic placed on several rows is
					// found only on its first row in dictionary order.
					r = row.Value.FirstOrDefault(n => n.Data.Id == topicId) != null;
					if (r)
					{
						column = c;
						columnIndex = c.ColumnIndex;
						rowIndex = row.Key;
						break;
					}
				}

				if (r) break;
			}

			// On no match the outputs stay null and -1 and the method returns false.
			return r;
		}

		#endregion
	}
}
