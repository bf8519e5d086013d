/*
 * Builds, for one node of an import topics tree, the views that write that node's topic data
 * through the given writer. It finds the layout level that matches the topic's level. It then adds
 * a property, notes, task and hyperlink view, in that order, each only when that view's HasData
 * check accepts the data. A node with no data of any of these kinds yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core.ImportViews
{
    internal static class TopicViewFactory
    {
        #region Methods: Internal

        internal static IEnumerable<TopicView> CreateViews(
            ImportTopicsTree.Node node,
            ITopicWriter writer,
            ImportSettings settings)
        {
            List<TopicView> views = new List<TopicView>();

            TopicData data = node.Data;
            // ElementAtOrDefault gives null when the topic's level is past the last configured
            // level; for example, level 3 with levels 0 to 2 defined.
            ImportLayout.Level layout = settings.Layout.Levels.ElementAtOrDefault(data.Level);

            if (PropertyView.HasData(data))
            {
                // OfType narrows the level's mixed column list to property columns, so this view
                // gets only the columns of its own kind; the other views are filtered the same
                // way.
                views.Add(
                    new PropertyView(
                        data,
                        writer,
                        layout.Data.OfType<ImportLayout.PropertyColumn>()));
            }
            if (NotesView.HasData(data))
            {
                views.Add(
                    new NotesView(
                        data,
                        writer,
                        layout.Data.OfType<ImportLayout.NoteColumn>()));
            }
            if (TaskView.HasData(data))
            {
                views.Add(
                    new TaskView(
                        data,
                        writer,
                        layout.Data.OfType<ImportLayout.TaskDateColumn>()));
            }
            if (HyperlinkView.HasData(data))
            {
                views.Add(
                    new HyperlinkView(
                        data,
                        writer,
                        layout.Data.OfType<ImportLayout.HyperlinkColumn>()));
            }

            // The list keeps the order in which the checks above added the views.
            return views;
        }

        #endregion
    }
}
