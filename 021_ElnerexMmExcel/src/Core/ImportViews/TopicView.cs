/*
 * Base for the import views: holds the topic data and the writer each view renders into, and
 * declares Render, whose bool reports success.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core.ImportViews
{
    internal abstract class TopicView
    {
        protected readonly TopicData m_topicData;

        protected readonly ITopicWriter m_writer;

        internal abstract bool Render();

        internal TopicView(TopicData topicData, ITopicWriter writer)
        {
            m_topicData = topicData;
            m_writer = writer;
        }
    }
}
