using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;

namespace Elnerex.MmWordAddIn.Core
{
    /// <summary>
    /// Imports a Word document as a new map: the title becomes the central topic, the headings (and the map styles
    /// of an exported document) become topics at their outline level, the body text under a topic becomes its
    /// notes, and the task lines of an exported document (priority, progress, dates) its task info.
    /// </summary>
    internal class CreateMapCommand : IDisposable
    {
        private WordAddIn m_addIn;
        private readonly string m_fileName;

        internal CreateMapCommand(WordAddIn addIn, string fileName)
        {
            m_addIn = addIn;
            m_fileName = fileName;
        }

        internal ILogger Logger => m_addIn?.Logger;

        /// <summary>The host keeps every step of the import for undo: its limit is never reached here.</summary>
        internal bool IsRollbackDeltaLimitReached => false;

        internal event Action<int> ProgressStart;

        internal event Action<int, string> Progress;

        internal event Action ProgressEnd;

        internal event Action Commit;

        internal Task<bool> ExecuteAsync(CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (var reader = new DocumentReader(m_fileName) { Logger = Logger })
                    {
                        // The paragraphs in tables too: an exported document holds its task info in tables, and a table's text is notes.
                        var paragraphs = reader.AllParagraphs.ToList();
                        ProgressStart?.Invoke(paragraphs.Count + 1);

                        IMapWriter map = m_addIn.Application.CreateNewMap();
                        var central = map.CentralTopic as ITopicWriter;
                        // The topic last written at each level; level 0 is the central topic.
                        var parents = new List<ITopicWriter> { central };
                        ITopicWriter current = central;
                        var notes = new Dictionary<ITopicWriter, List<string>>();

                        for (int i = 0; i < paragraphs.Count; i++)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            var paragraph = paragraphs[i];
                            string text = ImportUtils.GetText(paragraph, true).Trim();
                            Progress?.Invoke(i, Resources.ImportTitle);
                            if (!ImportUtils.IsParagraphShouldBeImported(paragraph, ImportUtils.GetMmCustomStyle(paragraph)))
                            {
                                continue;
                            }

                            switch (ImportUtils.GetImportType(paragraph))
                            {
                                case ImportType.CentralTopic:
                                    central.Text = text;
                                    current = central;
                                    break;
                                case ImportType.Topic:
                                {
                                    int level = Math.Max(1, Math.Min(ImportUtils.GetLevel(paragraph), parents.Count));
                                    current = parents[level - 1].CreateSubTopic(text);
                                    parents.RemoveRange(level, parents.Count - level);
                                    parents.Add(current);
                                    break;
                                }
                                case ImportType.Notes:
                                case ImportType.Misc:
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        if (!notes.TryGetValue(current, out var lines))
                                        {
                                            notes[current] = lines = new List<string>();
                                        }
                                        lines.Add(ImportUtils.GetText(paragraph).Trim());
                                    }
                                    break;
                                case ImportType.Priority:
                                    SetTask(current, t => t.Priority = ImportUtils.ReadPriority(paragraph));
                                    break;
                                case ImportType.Progress:
                                    SetTask(current, t => t.Progress = ImportUtils.ReadProgress(paragraph));
                                    break;
                                case ImportType.StartDate:
                                    SetTask(current, t => t.StartDate = ImportUtils.ReadDate(paragraph));
                                    break;
                                case ImportType.EndDate:
                                    SetTask(current, t => t.DueDate = ImportUtils.ReadDate(paragraph));
                                    break;
                            }
                        }

                        foreach (var topicNotes in notes)
                        {
                            (topicNotes.Key as INotes)?.SetNotes(new List<TopicData.NoteInfo>
                            {
                                new TopicData.NoteInfo { Type = FormattedTextType.Plain, Text = string.Join(Environment.NewLine, topicNotes.Value) }
                            });
                        }

                        Progress?.Invoke(paragraphs.Count, Resources.ImportTitle);
                        Commit?.Invoke();
                    }
                    return true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    return false;
                }
                finally
                {
                    ProgressEnd?.Invoke();
                }
            }, cancellationToken);
        }

        private static void SetTask(ITopicWriter topic, Action<TopicData.TaskInfo> set)
        {
            var task = topic.Task ?? new TopicData.TaskInfo();
            set(task);
            topic.Task = task;
        }

        public void Dispose()
        {
            m_addIn = null;
        }
    }
}
