/*
 * Writes a topic's hyperlinks through the topic writer during import. It first checks that at
 * least one hyperlink has a non-blank URL or address, and then writes only the hyperlinks that do.
 * When the writer also implements INotes, the topic's notes are passed to it as well.
 */
using System.Collections.Generic;
using System.Linq;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core.ImportViews
{
    internal class HyperlinkView : TopicView
    {
        IEnumerable<ImportLayout.HyperlinkColumn> m_settings;

        internal HyperlinkView(TopicData topicData, ITopicWriter writer, IEnumerable<ImportLayout.HyperlinkColumn> settings)
            : base(topicData, writer)
        {
            m_settings = settings;
        }

        internal override bool Render()
        {
            bool res = true;

            // Render returns true whatever AddHyperlink reports for each hyperlink.
            if (HasData(m_topicData))
            {
                m_topicData.Hyperlinks
                    .Where(h => HasData(h)).ForEach(h =>
                    {
                        return m_writer.AddHyperlink(h);
                    });

                (m_writer as INotes)?.SetNotes(m_topicData.Notes);
            }

            return res;
        }

        internal static bool HasData(TopicData topicData)
        {
            // Null topic data or a null hyperlink list gives a null from the conditional chain,
            // which GetValueOrDefault turns into false.
            return (topicData?.Hyperlinks?.Any(h => HasData(h))).GetValueOrDefault(false);
        }

        static bool HasData(TopicData.Hyperlink hyperlink)
        {
            // Either field with non-whitespace text is enough, so a hyperlink with only an address
            // still counts; a null hyperlink gives false.
            return !string.IsNullOrWhiteSpace(hyperlink?.Url) || !string.IsNullOrWhiteSpace(hyperlink?.Address);
        }
    }
}
