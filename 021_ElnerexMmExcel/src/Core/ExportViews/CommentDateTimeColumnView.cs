using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;
using System;
using System.Linq;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.CommentDateTime"/> <see cref="ExportColumnType"/> column.
    /// </summary>
    /// <remarks>This view renders the date and time of the comments.</remarks>
    internal class CommentDateTimeColumnView : DataColumnView
    {
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="column">Column in which this view is rendered.</param>
        /// <param name="reader">Reader with opened map.</param>
        /// <param name="writer">Writer with opened document.</param>
        /// <param name="settings">Export settings.</param>
        internal CommentDateTimeColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings)
            : base(column, reader, writer, settings)
        {
        }

        /// <inheritdoc/>
        internal override string BuildTitle()
        {
            // The title is unnumbered only when the parent holds at most one CommentDateTime
            // column. Otherwise it is numbered from Id + 1, so Id "0" gives number 1.
            bool firstComplex = m_column.Parent.Where(c => c.Type == ExportColumnType.CommentDateTime).Skip(1).Any() == false;
            return firstComplex ? Resources.ColumnTitle_CommentDateTime
                                : String.Format(Resources.ColumnTitle_CommentDateTime_Format, (Convert.ToInt32(m_column.Id) + 1));
        }

        /// <inheritdoc/>
        internal override bool Render()
        {
            bool hasNotFailed = true;

            int columnId = m_column.ColumnIndex;
            // The column Id doubles as the comment position, so Id "2" shows each topic's third
            // comment.
            int index = Convert.ToInt32(m_column.Id);
            foreach (var kvp in m_column.NodesByRows)
            {
                int rowId = kvp.Key;

                // In case of complex column and multiline comment, pick the first node which has comment at the specified row
                ExportTopicsTree.Node node = kvp.Value.FirstOrDefault(n => n.Data?.Comments?.Any() == true);
                if (node == null)
                    continue;

                // A topic with fewer comments than index + 1 leaves this row's cell empty.
                var comment = node.Data.Comments.ElementAtOrDefault(index);
                if (comment == null)
                    continue;

                // A comment without a date leaves the cell empty and does not count as a failure.
                if (comment.Date != null)
                    hasNotFailed = m_writer.SetCellDateValue(rowId, columnId, comment.Date.Value, GridDateTimeFormat.ShortDateTime24);

                // The first failed write stops the whole column. Cells already written stay, and
                // Render returns false.
                if (hasNotFailed == false)
                    break; // Failed
            }
            return hasNotFailed;
        }

        internal static bool IsColumnVisible(ExportSettings settings)
        {
            // Shown exactly when the comment text column is shown.
            return CommentTextColumnView.IsColumnVisible(settings);
        }
    }
}
