/*
 * Reads the text, task fields and custom properties of one topic into a TopicData for export.
 * Static switches, set by the export command before the tree is built, decide which parts
 * GetTopicData reads; because they are static, they apply to every topic read until they are
 * changed again. Custom property pairs keep the collection's order and hold the display values.
 */
using System.Collections.Generic;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmExcelExportAddIn
{
    internal class TopicData
    {
        public TopicData()
        {
        }

        static TopicData()
        {
            IncludeTaskData = false;
            IncludeCustomAttributes = false;
            IncludeCentralTopicCustomAttributes = false;
        }

        public static TopicData GetTopicData(Topic topic)
        {
            TopicData data = new TopicData();
            data.Text = topic.Text;
            if (IncludeTaskData)
            {
                Task task = topic.Task;
                // Only valid, non-empty tasks are kept; otherwise TaskData stays null.
                if (task.IsValid && !task.IsEmpty)
                {
                    data.TaskData = new TaskData();
                    data.TaskData.SetData(task);
                }
            }
            if (ProcessCustomAttributes(topic))
            {
                DataContainer dataContainer = topic.DataContainer;
                if ((dataContainer != null) && (dataContainer.DataContainerType == MmDataContainerType.mmDataContainerTypeCustomProperties))
                {
                    CustomProperties customProperties = dataContainer.CustomProperties;
                    if (customProperties != null)
                    {

                        CustomPropertyCollection customPropertyCollection = customProperties.CustomPropertyCollection;
                        if ((customPropertyCollection != null) && (customPropertyCollection.Count > 0))
                        {
                            if (customPropertyCollection.Count > 0)
                            {
                                // CustomAttributes stays null for topics without properties, and
                                // AppendCustomAttributesData in the export command skips a null
                                // list.
                                data.CustomAttributes = new List<KeyValuePair<string, string>>();

                                foreach (CustomProperty attribute in customPropertyCollection)
                                {
                                    // Only properties marked Basic are exported.
                                    if (attribute.Basic)
                                    {
                                        data.CustomAttributes.Add(new KeyValuePair<string, string>(attribute.CustomPropertyName, attribute.DisplayValue));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return data;
        }

        public static bool IncludeTaskData { get; set; }

        public static bool IncludeCustomAttributes { get; set; }

        public static bool IncludeCentralTopicCustomAttributes { get; set; }


        public TaskData TaskData { get; private set; }

        public List<KeyValuePair<string, string>> CustomAttributes { get; private set; }

        public string Text { get; private set; }

        private static bool ProcessCustomAttributes(Topic topic)
        {
            // Properties of the visible central topic are read only when
            // IncludeCentralTopicCustomAttributes is set, which the export command does only for
            // selection exports.
            return IncludeCustomAttributes && (!topic.IsVisibleCentralTopic || IncludeCentralTopicCustomAttributes);
        }
    }
}
