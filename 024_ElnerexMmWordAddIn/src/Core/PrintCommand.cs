using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// Prints the topics of the whole map or of the selected branches: each topic (with its path from the central
    /// topic) goes through the internal print command into one Word document, which is then printed.
    /// </summary>
    internal class PrintCommand : IPrintCommand
    {
        private readonly IMapReader m_map;
        private readonly bool m_isWholeMap;
        private readonly IInternalPrintCommand m_command;

        internal PrintCommand(IMapReader map, bool isWholeMap, IInternalPrintCommand command)
        {
            m_map = map;
            m_isWholeMap = isWholeMap;
            m_command = command;
        }

        internal ILogger Logger { get; set; }

        public string CommandName => m_command.Name;

        public event Action<int> ProgressStart;

        public event Action<int, string> Progress;

        public event Action<bool, string> ProgressEnd;

        public Task<bool> ExecuteAsync(PrintSettings printSettings, CultureInfo uiCulture, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                bool result = false;
                try
                {
                    var topics = new List<KeyValuePair<ITopicReader, string>>();
                    IEnumerable<ITopicReader> roots = m_isWholeMap
                        ? new[] { m_map.CentralTopic }.Concat(m_map.FloatingTopics)
                        : m_map.SelectedTopics;
                    foreach (var root in roots)
                    {
                        Collect(root, m_isWholeMap ? string.Empty : PathOf(root.Parent as ITopicReader), topics);
                    }

                    // One step a topic, and one for printing.
                    ProgressStart?.Invoke(topics.Count + 1);
                    using (var writer = new DocumentWriter() { Logger = Logger })
                    {
                        var printTopic = m_command.PrintTopic(writer);
                        for (int i = 0; i < topics.Count; i++)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            Progress?.Invoke(i, topics[i].Key.Text);
                            printTopic(topics[i].Key, topics[i].Value);
                        }

                        cancellationToken.ThrowIfCancellationRequested();
                        Progress?.Invoke(topics.Count, string.Empty);
                        writer.Print(printSettings);
                    }
                    result = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                }
                ProgressEnd?.Invoke(result, null);
                return result;
            }, cancellationToken);
        }

        private static void Collect(ITopicReader topic, string parentPath, List<KeyValuePair<ITopicReader, string>> topics)
        {
            // A topic is printed under the path of its parents.
            string path = string.IsNullOrEmpty(parentPath) ? topic.Text : parentPath + " > " + topic.Text;
            topics.Add(new KeyValuePair<ITopicReader, string>(topic, parentPath));
            foreach (var subTopic in topic.SubTopics)
            {
                Collect(subTopic, path, topics);
            }
        }

        private static string PathOf(ITopicReader topic)
        {
            if (topic == null)
            {
                return string.Empty;
            }
            string parentPath = PathOf(topic.Parent as ITopicReader);
            return string.IsNullOrEmpty(parentPath) ? topic.Text : parentPath + " > " + topic.Text;
        }
    }
}
