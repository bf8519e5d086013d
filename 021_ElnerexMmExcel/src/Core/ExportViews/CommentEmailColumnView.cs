using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;
using System;
using System.Linq;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.CommentEmail"/> <see cref="ExportColumnType"/> column.
    /// </summary>
    /// <remarks>This view renders the email of the comment.</remarks>
    internal class CommentEmailColumnView : DataColumnView
    {
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="column">Column in which this view is rendered.</param>
        /// <param name="reader">Reader with opened map.</param>
        /// <param name="writer">Writer with opened document.</param>
        /// <param name="settings">Export settings.</param>
        internal CommentEmailColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings)
            : base(column, reader, writer, settings)
        {
        }

        /// <inheritdoc/>
        internal override string BuildTitle()
        {
            // The title is unnumbered only when the parent holds at most one CommentEmail column.
            // Otherwise it is numbered from Id + 1, so Id "1" gives number 2.
            bool firstComplex = m_column.Parent.Where(c => c.Type == ExportColumnType.CommentEmail).Skip(1).Any() == false;
            return firstComplex ? Resources.ColumnTitle_CommentEmail
                                : String.Format(Resources.ColumnTitle_CommentEmail_Format, (Convert.ToInt32(m_column.Id) + 1));
        }

        /// <inheritdoc/>
        internal override bool Render()
        {
            bool hasNotFailed = true;
            int columnId = m_column.ColumnIndex;
            // The column Id doubles as the comment position, so Id "0" shows each topic's first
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

                // Write the value
                string email = comment.Email;
                // A null or empty address leaves the cell blank, with no link and no failure.
                if (!String.IsNullOrEmpty(email))
                {
                    hasNotFailed = m_writer.SetCellTextValue(rowId, columnId, email, true);

                    // Create hyperlink
                    if (hasNotFailed && m_writer.SupportsLinks)
                    {
                        // The link is added only after the text write succeeds, and only for
                        // writers that support links.
                        string hyperlink = "mailto:" + email;
                        hasNotFailed = m_writer.SetCellHyperlinkValue(rowId, columnId, hyperlink);
                    }

                    // The first failed text or link write stops the whole column and makes Render
                    // return false.
                    if (hasNotFailed == false)
                        break; // Failed
                }
            }
            return hasNotFailed;
        }

        internal static bool IsColumnVisible(ExportSettings settings)
        {
            // Never listed, whatever the settings.
            return false; // Always hidden from column list view
        }
    }
}
