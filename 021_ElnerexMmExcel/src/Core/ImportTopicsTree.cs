/*
 * Holds a tree of topic nodes that starts from a parentless root. Each node keeps its topic data,
 * the grid cells it came from and its child nodes.
 */
using System.Collections.Generic;
using System.Linq;

using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core
{
    internal class ImportTopicsTree
    {
        internal class Node
        {
            internal Node Parent { get; set; }

            internal bool IsRoot => Parent == null;

            internal TopicData Data { get; set; } = new TopicData(string.Empty);

            internal List<GridCellIndex> Cells { get; set; } = new List<GridCellIndex>();

            internal List<Node> SubNodes { get; set; } = new List<Node>();

            /// <summary>
            /// Returns false if either data is null. Otherwise the level and text must match, and
            /// the task must be null on both sides or equal. For properties, notes and hyperlinks,
            /// the counts must match: two null lists count as equal, but one null list counts as
            /// different. Each item here must also have an equal item in the other data's list, in
            /// any order.
            /// </summary>
            internal bool EqualsData(TopicData data)
            {
                var thisData = Data;
                var otherData = data;

                if (thisData != null && otherData != null &&
                    thisData.Level == otherData.Level &&
                    thisData.Text == otherData.Text &&
                    thisData.Properties?.Count == otherData.Properties?.Count &&
                    (thisData.Properties?.All(p1 => {
                        return otherData.Properties.Any(p2 => p2.Equals(p1)); }) ?? true) &&
                    thisData.Notes?.Count == otherData.Notes?.Count &&
                    (thisData.Notes?.All(n1 => {
                        return otherData.Notes.Any(n2 => n2.Equals(n1)); }) ?? true) && 
                    ((thisData.Task != null) == (otherData.Task != null)) && 
                    ((thisData.Task == null) || (thisData.Task.Equals(otherData.Task))) && 
                    thisData.Hyperlinks?.Count == otherData.Hyperlinks?.Count &&
                    (thisData.Hyperlinks?.All(h1 => {
                        return otherData.Hyperlinks.Any(h2 => h2.Equals(h1)); }) ?? true))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns false if Cells is null or holds no cell equal to cell under ==.
            /// </summary>
            internal bool HasCell(GridCellIndex cell)
            {
                return Cells?.Any(c => c == cell) ?? false;
            }
        }

        internal Node Root { get; } = new Node();
    }
}
