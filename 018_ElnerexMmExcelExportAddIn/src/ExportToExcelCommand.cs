/*
 * Exports a map, or a set of selected topics, to a CSV file in three stages: it builds a tree of
 * topic data, fills a grid of cells from that tree, then writes the grid to disk. With no
 * selection the tree starts at the visible central topic; with a selection the root is null and
 * the selected topics become its top-level children. CountTopics must run before Execute, since
 * Execute sizes the tree from the stored count. While the tree is built, custom property names are
 * gathered into a shared list that later defines the custom property columns.
 */
namespace Elnerex.MmExcelExportAddIn
{
    using System;
    using System.Collections.Generic;

    using Elnerex.MindManager.Interop;
    using System.IO;

    internal class ExportToExcelCommand : IDisposable
    {
        private ExportSettings _exportSettings;
        private readonly string _filePath;
        private Document _document;
        private Topic _rootTopic;
        private List<Topic> _selection;
        private int _topicCount;
        private ExcelExportBackgroundWorker _backgroundWorker;
        /// <summary>
        /// Column header text for each exported task property, handed to the output cache.
        /// </summary>
        private Dictionary<TaskData.TaskProperty, string> _taskHeaders = new Dictionary<TaskData.TaskProperty, string>()
        {
            {TaskData.TaskProperty.Priority, MmExcelExportAddIn.PriorityColumnHeader},
            {TaskData.TaskProperty.Progress, MmExcelExportAddIn.ProgressColumnHeader},
            {TaskData.TaskProperty.StartDate, MmExcelExportAddIn.StartColumnHeader},
            {TaskData.TaskProperty.DueDate, MmExcelExportAddIn.DueColumnHeader},
            {TaskData.TaskProperty.Duration, MmExcelExportAddIn.DurationColumnHeader},
            {TaskData.TaskProperty.Resources, MmExcelExportAddIn.ResourcesColumnHeader},
            {TaskData.TaskProperty.Milestone, MmExcelExportAddIn.MilestoneColumnHeader},
            {TaskData.TaskProperty.Effort, MmExcelExportAddIn.EffortColumnHeader},
        };
        /// <summary>
        /// Filled through AppendCustomAttributesData while the tree is built, then passed to the
        /// output cache.
        /// </summary>
        private CustomAttributeNames _customAttributeNames = new CustomAttributeNames();

        private ExportToExcelCommand()
        {
        }

        public ExportToExcelCommand(Document document, List<Topic> selection, ExportSettings exportSettings, string filePath)
        {
            _selection = selection;
            _document = document;
            _exportSettings = exportSettings;
            _filePath = filePath;
        }

        public ExcelExportBackgroundWorker ExcelExportBackgroundWorker
        {
            set
            {
                _backgroundWorker = value;
            }
        }

        /// <summary>
        /// Drops the references to the document and the topics; the selection list itself remains,
        /// with every entry set to null.
        /// </summary>
        public void Dispose()
        {
            _document = null;
            _rootTopic = null;
            if (_selection != null)
            {
                for (int i = 0; i < _selection.Count; ++i)
                {
                    _selection[i] = null;
                }
            }
        }

        public int CountTopics()
        {
            Topic parentTopic = null;
            // With no selection, counting starts at the central topic; otherwise parentTopic stays
            // null and GetChildTopicList yields the selected topics.
            if ((_selection == null) || (_selection.Count == 0))
            {
                parentTopic = _document.VisibleCentralTopic;
            }
            // Example: a central topic with two subtopics that each have one child gives 1 + 2 + 2
            // = 5; three selected topics without subtopics give 1 + 3 = 4, with the 1 standing for
            // the root.
            int count = 1;      // + root Topic
            CountTopics(parentTopic, ref count);
            _topicCount = count;

            return _topicCount;
        }

        public bool Execute()
        {
            if ((_selection == null) || (_selection.Count == 0))
            {
                _rootTopic = _document.VisibleCentralTopic;
            }
            else
            {
                _rootTopic = null;  // we allow more than one selected root
            }
            try
            {
                    // Work hours per day become minutes per day, the divisor TaskData uses to turn
                    // minutes into days; 8 hours gives 480.
                    TaskData.WorkMinutes = _document.Calendar.WorkHours * 60;
                    TopicData.IncludeTaskData = _exportSettings.AddTaskInfo;
                    TopicData.IncludeCustomAttributes = _exportSettings.AddCustomProperties;
                    // Custom properties of the central topic are exported only when a selection is
                    // exported; when the central topic is the root they are skipped.
                    TopicData.IncludeCentralTopicCustomAttributes = TopicData.IncludeCustomAttributes && (_rootTopic == null);

                    // The second argument is true only for the outlined layout.
                    Tree<Topic, TopicData> tree = new Tree<Topic, TopicData>(_topicCount, _exportSettings.LayoutType == LayoutType.OutlinedLayout);
                    // The tree calls GetChildTopicList to walk children, TopicData.GetTopicData to
                    // read each topic, and AppendCustomAttributesData to collect property names.
                    tree.SetDelegates(GetChildTopicList, TopicData.GetTopicData, AppendCustomAttributesData);
                    tree.BackgroundWorker = _backgroundWorker;
                    _backgroundWorker?.ReportProgress(0, MmExcelExportAddIn.ProgressDialogTextStage1 + "\n" + Path.GetFileName(_filePath));
                    // A null root makes the tree start from the selected topics, because
                    // GetChildTopicList returns them for a null parent.
                    if (tree.BuildTree(_rootTopic))
                    {
                        // A cancelled export counts as successful and stops before anything is
                        // written.
                        if ((_backgroundWorker != null) && _backgroundWorker.CancellationPending)
                        {
                            return true;
                        }
                        _backgroundWorker?.ReportProgress(100, MmExcelExportAddIn.ProgressDialogTextStage2);
                        // The grid size comes from the built tree, and the list of custom property
                        // names is complete at this point because the whole tree has been built.
                        OutputDataCache outputDataCache = new OutputDataCache(_exportSettings, _taskHeaders, _customAttributeNames, tree.RowCount, tree.ColumnCount);
                        if (tree.Traverse(outputDataCache.FillDataGridCells))
                        {
                            if ((_backgroundWorker != null) && _backgroundWorker.CancellationPending)
                            {
                                return true;
                            }
                            _backgroundWorker?.ReportProgress(100, MmExcelExportAddIn.ProgressDialogTextStage3);
                            bool succeeded = outputDataCache.WriteDataToCsvFile(_filePath,
                                                                           ExcelExportUtilities.GetCodePage(),
                                                                           ExcelExportUtilities.GetFieldSeparator(),
                                                                           MmExcelExportAddIn.NodeLevelColumnHeaderFormat);
                            if (succeeded)
                            {
                                _backgroundWorker?.ReportProgress(100, MmExcelExportAddIn.ProgressDialogTextSucceded + "\n" + Path.GetFileName(_filePath));
                            }
                            else
                            {
                                _backgroundWorker?.ReportProgress(100, MmExcelExportAddIn.ProgressDialogTextFailed);
                            }
                            return succeeded;
                        }
                    }
            }
            catch (SystemException)
            {
                return false;
            }
            // Reached when BuildTree or Traverse returns false, without writing a file.
            return true;
        }

        /// <summary>
        /// Depth-first: adds one for each child, then counts that child's own descendants.
        /// </summary>
        private void CountTopics(Topic parentTopic, ref int count)
        {
            foreach (Topic childTopic in GetChildTopicList(parentTopic))
            {
                ++count;
                CountTopics(childTopic, ref count);
            }
        }

        private List<Topic> GetChildTopicList(Topic parentTopic)
        {
            List<Topic> childTopics = new List<Topic>();
            // A null parent stands for the root above the selected topics.
            if ((parentTopic == null) && (_selection != null))
            {
                childTopics.AddRange(_selection);
            }
            else
            {
                foreach (Topic childTopic in parentTopic.get_SubTopics(false))
                {
                    childTopics.Add(childTopic);
                }
                // Floating topics are added only when _selection is null or empty, that is when
                // the central topic is the root.
                if (parentTopic.IsCentralTopic && ((_selection == null) || (_selection.Count == 0)) && _exportSettings.IncludeFloatingTopics)
                {
                    foreach (Topic childTopic in parentTopic.Document.get_FloatingTopics(false))
                    {
                        childTopics.Add(childTopic);
                    }
                }
            }

            return childTopics;
        }

        /// <summary>
        /// Adds each custom property name of the topic to _customAttributeNames; Add ignores names
        /// already present in any letter case, and this method always reports success.
        /// </summary>
        private bool AppendCustomAttributesData(TopicData topicData)
        {
            bool returnCode = true;
            // Add custom properties to CustomAttributeNames list
            if (topicData != null)
            {
                List<KeyValuePair<string, string>> topicCustomAttributes = topicData.CustomAttributes;
                if (topicCustomAttributes != null)
                {
                    foreach (KeyValuePair<string, string> pair in topicCustomAttributes)
                    {
                        _customAttributeNames.Add(pair.Key);
                    }
                }
            }
            return returnCode;
        }
    }
}
