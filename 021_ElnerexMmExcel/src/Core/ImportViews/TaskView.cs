/*
 * Copies a topic's task start and due dates to the writer during import. Each date is passed
 * through DataUtils.ClampDate, and a new TaskInfo holding only those two dates is assigned to the
 * writer's Task. Nothing is written when the task is missing or both dates are null.
 */
using System.Collections.Generic;

using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;

namespace Elnerex.MmExcel.Core.ImportViews
{
    internal class TaskView : TopicView
    {
        IEnumerable<ImportLayout.TaskColumn> m_settings;

        internal TaskView(TopicData topicData, ITopicWriter writer, IEnumerable<ImportLayout.TaskColumn> settings)
            : base(topicData, writer)
        {
            m_settings = settings;
        }

        internal override bool Render()
        {
            bool res = true;

            if (HasData(m_topicData))
            {
                TopicData.TaskInfo taskInfo = new TopicData.TaskInfo { StartDate = DataUtils.ClampDate(m_topicData.Task.StartDate), DueDate = DataUtils.ClampDate(m_topicData.Task.DueDate) };
                m_writer.Task = taskInfo;
            }
            
            return res;
        }

        internal static bool HasData(TopicData topicData)
        {
            // One non-null date is enough. A null topic or task makes the chain null, which
            // compares as not different from null, so the result is false.
            return (topicData?.Task?.StartDate != null || topicData?.Task?.DueDate != null);
        }
    }
}
