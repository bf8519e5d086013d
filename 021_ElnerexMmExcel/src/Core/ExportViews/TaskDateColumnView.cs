/*
 * Writes a task start-date or due-date column into the grid. The resource title depends on the
 * date type, and Render walks the column row by row, writing one date cell per row.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;
using System.Linq;

namespace Elnerex.MmExcel.Core.ExportViews
{
    #region Classes

    internal class TaskDateColumnView : DataColumnView
    {
        #region Enums

        internal enum DateType
        {
            StartDate,
            DueDate
        }

        #endregion

        #region Members

        /// <summary>
        /// This is set once at construction and selects both the title and which task date Render
        /// reads.
        /// </summary>
        private readonly DateType m_type;

        #endregion

        #region Constructors

        internal TaskDateColumnView(
            ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings, DateType type)
            : base(column, reader, writer, settings)
        {
            m_type = type;
        }

        #endregion

        #region Methods

        internal override string BuildTitle()
        {
            return m_type == DateType.StartDate ? Resources.ColumnTitle_StartDate : Resources.ColumnTitle_DueDate;
        }

        internal override bool Render()
        {
            bool res = true;
            int col = m_column.ColumnIndex;

            foreach (var images in m_column.NodesByRows)
            {
                int row = images.Key;
                // Only the first node in a row that has the selected date is written, and rows
                // without one stay blank.
                var taskNode = images.Value.FirstOrDefault(n => m_type == DateType.StartDate ? n.Data?.Task?.StartDate != null : n.Data?.Task?.DueDate != null);

                if (taskNode != null)
                {
                    // Only the calendar date is written, and the time-of-day part is discarded.
                    var date = (m_type == DateType.StartDate ? taskNode.Data.Task.StartDate : taskNode.Data.Task.DueDate).Value.Date;
                    res = m_writer.SetCellDateValue(row, col, date, GridDateTimeFormat.Date);

                    // The first failed write stops the loop and makes Render return false, while a
                    // column with no rows returns true.
                    if (!res)
                        break;
                }
            }

            return res;
        }

        #endregion
    }
    #endregion 
}
