/*
 * Passes a topic's notes to the writer during import. This happens only when the notes collection
 * has at least one element and the writer also implements INotes; otherwise Render writes nothing
 * and still returns true.
 */
using System.Collections.Generic;
using System.Linq;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core.ImportViews
{
    internal class NotesView : TopicView
    {      
        IEnumerable<ImportLayout.NoteColumn> m_settings;

        internal NotesView(TopicData topicData, ITopicWriter writer, IEnumerable<ImportLayout.NoteColumn> settings)
            : base(topicData, writer)
        {
            m_settings = settings;
        }

        internal override bool Render()
        {
            bool res = true;

            if(HasData(m_topicData))
                (m_writer as INotes)?.SetNotes(m_topicData.Notes);

            return res;
        }

        internal static bool HasData(TopicData topicData)
        {
            // Null topic data or a null notes collection both fall through to false.
            return (topicData?.Notes?.Any() ?? false);
        }
    }
}
