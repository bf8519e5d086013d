/*
 * Exports a mind map's topics into a grid through a writer and reports progress as it goes.
 * ExecuteAsync requests the topic branches and counts them to size the progress bar. It then
 * configures and initializes the writer and builds an in-memory tree of TopicData nodes from the
 * topic readers, filtering each attribute by the export settings. FillGridAsync lays that tree out
 * into rows and typed columns, placing each child one column right of its parent and below it, and
 * then adds attribute columns for each row. RenderGridAsync turns the columns into views that
 * write headers and then cells, and the writer is finalized last, with topic readers disposed as
 * soon as their data has been copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;

using Elnerex.MmExcel.Core.ExportViews;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.Commands
{
    /// <summary>
    /// Settings, reader and writer are fixed at construction; the two progress counters are the
    /// only fields ExecuteAsync changes.
    /// </summary>
    internal class GridExportCommand : CommandBase
    {
        private readonly ExportSettings m_settings;
        private readonly Elnerex.AddInLibrary.IMapReader m_reader;
        private readonly Elnerex.IO.Grid.IGridWriter m_writer;
        /// <summary>
        /// Passed unchanged to DataUtils.RequestTopicBranches to decide which branches are
        /// requested from the map.
        /// </summary>
        private readonly bool m_selectedBranchesOnly;

        internal GridExportCommand(Elnerex.AddInLibrary.IMapReader mapReader, Elnerex.IO.Grid.IGridWriter gridWriter, ExportSettings settings, bool selectedBranchesOnly = false)
        {
            m_reader = mapReader;
            m_writer = gridWriter;
            m_settings = settings;
            m_selectedBranchesOnly = selectedBranchesOnly;
        }

        /// <summary>
        /// Total number of steps announced through ProgressStart; InitProgress sets it once per
        /// export as the topic count plus five fixed steps.
        /// </summary>
        private int m_progressStepCount;
        /// <summary>
        /// Number of the last reported step; InitProgress resets it to 0 and each NextProgressStep
        /// raises it by one.
        /// </summary>
        private int m_progressStep;

        internal delegate void ProgressStartHandler(int stepsCount);
        /// <summary>
        /// Raised once per export, before any Progress event, with the total number of steps.
        /// </summary>
        internal event ProgressStartHandler ProgressStart;

        internal delegate void ProgressHandler(int step, string stepMessage);
        /// <summary>
        /// Raised for each step with the running step number and a message, which is an empty
        /// string rather than null when no message is given.
        /// </summary>
        internal event ProgressHandler Progress;

        internal delegate void ProgressEndHandler();
        /// <summary>
        /// Raised only when the export succeeds; failures and cancellations end without it.
        /// </summary>
        internal event ProgressEndHandler ProgressEnd;

        /// <summary>
        /// Fixed at true, so ArrangeTopicInTopicsColumns puts a node's first child on the row after
        /// the node; with false the first child would share the node's own row.
        /// </summary>
        internal bool NewlineForSubNodes
        {
            get
            {
                return true;
            }
        }

        // System column separator overriding is used only for the export to .csv file.
        internal char SystemColumnSeparatorOverride
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false on any failure other than cancellation, which is rethrown; other errors
        /// are logged rather than propagated.
        /// </summary>
        internal override async Task<bool> ExecuteAsync(CancellationToken cancellationToken) // throws OperationCanceledException
        {
            // Stays true unless a step returns false or an exception other than cancellation is
            // caught.
            var res = true;
            // The thread culture is captured here and restored in finally, so any culture change
            // made during the export does not outlive it on this thread.
            var threadCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                var branches = DataUtils.RequestTopicBranches(m_reader, m_settings, m_selectedBranchesOnly);

                // init progress view
                InitProgress(branches);

                // the export settings has no any information related to settings of export writer except 
                // the column separator that has different semantic for grid control and csv writer, 
                // so if the writer support it then set column separator settings.
                if (m_writer is Elnerex.IO.Grid.ICSVSettings)
                {
                    // SystemBased asks ExcelUtils for the system separator, taking
                    // SystemColumnSeparatorOverride into account; Coma forces a comma; any other
                    // value leaves the writer's own separator untouched.
                    var csvWriter = m_writer as Elnerex.IO.Grid.ICSVSettings;
                    switch (m_settings.ColumnSeparator)
                    {
                        case ColumnSeparator.SystemBased:
                            csvWriter.ColumnSeparator = Elnerex.IO.Grid.Excel.ExcelUtils.SystemColumnSeparator(SystemColumnSeparatorOverride);
                            break;
                        case ColumnSeparator.Coma:
                            csvWriter.ColumnSeparator = ',';
                            break;
                    }
                }

                // init grid writer
                NextProgressStep(Resources.ExportStatus_InProgress_Init);
                // The text of the first branch becomes the name passed to Initialize; the header
                // flag is false when no Header settings exist.
                var mapName = branches.First().Text;
                m_writer.Initialize(mapName, m_settings.Header?.Build ?? false);

                // set default text format
                if (m_settings.Formatting != null)
                {
                    // Only applied when Formatting settings exist; otherwise the writer keeps
                    // whatever default style it already has.
                    m_writer.SetDefaultTextStyle(
                        m_settings.Formatting.HorizontalAlignment,
                        m_settings.Formatting.VerticalAlignment,
                        m_settings.Formatting.WrapText);
                }

                // export grid
                NextProgressStep();
                if (branches?.Any() ?? false)
                {
                    // build topics tree data
                    var tree = new ExportTopicsTree();
                    // The tree root carries no data of its own; each requested branch becomes one
                    // of its sub nodes, with Parent pointing back at the root.
                    var root = tree.Root;
                    try
                    {
                        // Each branch is built recursively; Task.WhenAll returns results in the
                        // order of the input tasks, so the grid keeps the order of the branches.
                        var subNodes = await Task.WhenAll(branches.Select(t => BuildTreeNodeAsync(t, cancellationToken)));
                        root.SubNodes = subNodes.ForEachIterable(n => { n.Parent = tree.Root; }).ToList();
                    }
                    finally
                    {
                        // The branch readers are disposed whether or not the tree was built; from
                        // here on only the copied TopicData in the tree is used.
                        branches.ForEach(t => t.Dispose());
                        branches = null;
                    }

                    // arrange data columns
                    var columns = new ExportDataColumns();
                    // FillGridAsync only places nodes into columns; nothing is written until
                    // RenderGridAsync, and a false result skips both rendering and finalizing.
                    res = await FillGridAsync(tree, columns, cancellationToken);
                    if (res)
                    {
                        // render columns into writer
                        NextProgressStep();
                        res = await RenderGridAsync(columns, cancellationToken);

                        // fianlize all process
                        NextProgressStep();
                        if (res)
                        {
                            // The last step is reported only after the writer finalizes
                            // successfully, so a completed export reaches exactly the step total
                            // set in InitProgress.
                            res = await m_writer.FinalizeAsync(cancellationToken);
                            NextProgressStep();
                        }
                    }
                }

                // finalize progress view
                if (res)
                {
                    // ProgressEnd fires only on success; on failure the progress view is left at
                    // the last reported step.
                    FinishProgress();
                }
            }
            catch (OperationCanceledException)
            {
                // Every false result stops further awaits, so when cancellation is thrown res is
                // still true and the failure message in finally is not logged for it.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, from the writer, the readers or the layout, is logged and
                // turned into a false result.
                Logger?.LogException(e);
                res = false;
            }
            finally
            {
                if (!res)
                {
                    Logger?.LogError("Export was unsuccessful.");
                }
                System.Threading.Thread.CurrentThread.CurrentCulture = threadCulture;
            }
            return res;
        }

        /// <summary>
        /// Sums the recursive counts of all given topics; null or empty input gives 0.
        /// </summary>
        private int CalculateTopicsCount(IEnumerable<Elnerex.AddInLibrary.ITopicReader> topics)
        {
            var total = 0;
            if (topics != null && topics.Any())
            {
                total = topics.Aggregate(total, (count, t) => count + CalculateTopicsCount(t));
            }
            return total;
        }

        /// <summary>
        /// Counts the topic itself plus all its sub topics and, when callouts are exported, its
        /// callout topics, recursively. It follows the same rules as BuildTreeNodeAsync, which
        /// reports one progress step per node, so the total matches the steps reported. Example: a
        /// topic with two sub topics, one of which has one callout, counts 4 with callouts required
        /// and 3 without.
        /// </summary>
        private int CalculateTopicsCount(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var count = 0;
            if (topic != null)
            {
                count++;
                var subTopics = topic.SubTopics;
                try
                {
                    count += CalculateTopicsCount(subTopics);
                }
                finally
                {
                    // The sub topic readers are disposed after counting; BuildTreeNodeAsync reads
                    // SubTopics again later and disposes what it receives in the same way.
                    subTopics.ForEach(s => s.Dispose());
                    subTopics = null;
                }
                if (m_settings.IsCalloutsRequied)
                {
                    var calloutTopics = topic.CalloutTopics;
                    try
                    {
                        count += CalculateTopicsCount(calloutTopics);
                    }
                    finally
                    {
                        calloutTopics.ForEach(c => c.Dispose());
                        calloutTopics = null;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Example: branches holding 10 topics in all give 10 + 2 + 1 + 2 = 15 steps. The two init
        /// steps are the Init message and the start of the grid export; the two finalization steps
        /// are reported before and after FinalizeAsync.
        /// </summary>
        private void InitProgress(IEnumerable<Elnerex.AddInLibrary.ITopicReader> topics)
        {
            var topicsSteps = CalculateTopicsCount(topics);
            var initSteps = 2;
            var renderSteps = 1; // for cell-by-cell export the grid contructor, for CSV-export to create .csv file with content, etc.
            var finalizationSteps = 2;

            m_progressStepCount =
                topicsSteps +
                initSteps +
                renderSteps +
                finalizationSteps;
            m_progressStep = 0;
            ProgressStart?.Invoke(m_progressStepCount);
        }

        /// <summary>
        /// Increments before raising, so the first step reported is 1.
        /// </summary>
        private void NextProgressStep(string message = null)
        {
            m_progressStep++;
            Progress?.Invoke(m_progressStep, message ?? string.Empty);
        }

        private void FinishProgress()
        {
            ProgressEnd?.Invoke();
        }

        /// <summary>
        /// Creates the node, reports one progress step naming the topic and checks for
        /// cancellation. It then builds sub topic nodes and, if callouts are exported, callout
        /// nodes, linking each child back through Parent or CalloutParent. Children are started
        /// together through Task.WhenAll and kept in reader order. Each list of child readers is
        /// disposed once its nodes are built, even when building throws.
        /// </summary>
        private async Task<ExportTopicsTree.Node> BuildTreeNodeAsync(Elnerex.AddInLibrary.ITopicReader topic, CancellationToken cancellationToken) // throws OperationCanceledException
        {
            var result = new ExportTopicsTree.Node()
            {
                Data = BuildTopicData(topic)
            };

            var message = string.Format(Resources.ExportStatus_InProgress_Format, result.Data.Text);
            NextProgressStep(message);
            // Checked after the step is reported, so the message for the current topic is already
            // shown when cancellation stops the build.
            cancellationToken.ThrowIfCancellationRequested();

            var subTopics = topic.SubTopics;
            try
            {
                var subNodes = await Task.WhenAll(subTopics.Select(s => BuildTreeNodeAsync(s, cancellationToken)));
                result.SubNodes = subNodes.ToList();
                result.SubNodes.ForEach(n => n.Parent = result);
            }
            finally
            {
                subTopics.ForEach(s => s.Dispose());
                subTopics = null;
            }
            if (m_settings.IsCalloutsRequied)
            {
                var calloutTopics = topic.CalloutTopics;
                try
                {
                    var calloutNodes = await Task.WhenAll(calloutTopics.Select(c => BuildTreeNodeAsync(c, cancellationToken)));
                    result.CalloutNodes = calloutNodes.ToList();
                    result.CalloutNodes.ForEach(n => n.CalloutParent = result);
                }
                finally
                {
                    calloutTopics.ForEach(c => c.Dispose());
                    calloutTopics = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies every part of the topic into a detached TopicData. When a part is not requested
        /// by the settings, its Read method supplies an empty string, a new default object or an
        /// empty list.
        /// </summary>
        private Elnerex.AddInLibrary.Data.TopicData BuildTopicData(Elnerex.AddInLibrary.ITopicReader topic)
        {
            return new Elnerex.AddInLibrary.Data.TopicData(topic.Id)
            {
                Type = topic.Type,
                Level = topic.Level,
                Text = topic.Text,
                NumberingPrefix = ReadNumberingSettings(topic),
                Format = ReadTopicFormatSettings(topic),
                Task = ReadTopicTaskInfo(topic),
                Notes = ReadTopicNotesInfo(topic),
                Tags = ReadTopicTags(topic),
                Icons = ReadTopicIcons(topic),
                Properties = ReadTopicProperties(topic),
                Hyperlinks = ReadTopicHyperlinks(topic),
                Comments = ReadTopicComments(topic),
                Relationships = ReadTopicRelationships(topic)
            };
        }

        private string ReadNumberingSettings(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = string.Empty;
            if (m_settings.IsNumberingRequied)
            {
                // The prefix is copied only when numbering is requested; otherwise the empty
                // string is kept.
                result = topic.NumberingPrefix;
            }
            return result;
        }

        /// <summary>
        /// With formatting off, an empty FormatSettings is returned. Otherwise colours and font
        /// values are resolved through Get or GetNullable with the theme and custom formatting
        /// flags, both false when no Formatting settings exist; font ranges and the no-border flag
        /// are copied as read.
        /// </summary>
        private Elnerex.AddInLibrary.Data.TopicData.FormatSettings ReadTopicFormatSettings(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new Elnerex.AddInLibrary.Data.TopicData.FormatSettings();
            if (m_settings.IsFormattingRequied)
            {
                var customSettings = m_settings.Formatting?.CustomFormatting ?? false;
                var themeSettings = m_settings.Formatting?.ThemeFormatting ?? false;

                var font = topic.Font;
                var fillColor = topic.FillColor;
                var lineColor = topic.LineColor;
                var textColor = topic.TextColor;

                var noBorderShape = topic.NoBorderShape;

                result.FillColor = fillColor.GetNullable(themeSettings, customSettings);
                result.LineColor = lineColor.GetNullable(themeSettings, customSettings);
                result.TextColor = textColor.GetNullable(themeSettings, customSettings);

                result.Font = new Elnerex.AddInLibrary.Data.TopicData.FontSettings()
                {
                    Name = font.Name.Get(themeSettings, customSettings),
                    Size = font.Size.GetNullable(themeSettings, customSettings),

                    Bold = font.Bold.GetNullable(themeSettings, customSettings),
                    Italic = font.Italic.GetNullable(themeSettings, customSettings),
                    Underline = font.Underline.GetNullable(themeSettings, customSettings),
                    Strikethrough = font.Strikethrough.GetNullable(themeSettings, customSettings),

                    Ranges = font.Ranges
                };

                result.NoBorderShape = noBorderShape;
            }
            return result;
        }

        /// <summary>
        /// With task info off, an empty TaskInfo is returned. IncludeType.All takes the whole task
        /// from the reader; any other value starts from an empty TaskInfo and copies only the
        /// selected parts, with paired fields such as duration and its unit copied together.
        /// </summary>
        private Elnerex.AddInLibrary.Data.TopicData.TaskInfo ReadTopicTaskInfo(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new Elnerex.AddInLibrary.Data.TopicData.TaskInfo();
            if (m_settings.IsTaskInfoRequired)
            {
                var taskInfo = topic.Task;

                switch (m_settings.Task.IncludedInfo)
                {
                    case IncludeType.All:
                        // The reader's TaskInfo is used as is and edited below; each resource cost
                        // is set to 0 so that ArrangeTaskColumns, which skips zero costs, creates
                        // no resource cost columns.
                        result = taskInfo;
                        // lets keep only visible resource parameters - can be affected after conversion to values of internal resource values
                        if (!m_reader.TasksCostsVisible)
                        {
                            // clear calculated costs
                            result.Resources.ForEach(r => r.Cost = 0);
                            result.GeneralCost = null;
                            result.ResourcesCost = null;
                            result.TotalCost = null;
                            result.CostFormat = null;
                        }
                        break;

                    default:
                        if (m_settings.Task.Priority)
                        {
                            result.Priority = taskInfo.Priority;
                        }
                        if (m_settings.Task.Progress)
                        {
                            result.Progress = taskInfo.Progress;
                        }
                        if (m_settings.Task.Milestone)
                        {
                            result.Milestone = taskInfo.Milestone;
                        }
                        if (m_settings.Task.Resources)
                        {
                            result.Resources = taskInfo.Resources;
                            result.CostFormat = taskInfo.CostFormat;
                        }
                        if (m_settings.Task.StartDate)
                        {
                            result.StartDate = taskInfo.StartDate;
                        }
                        if (m_settings.Task.DueDate)
                        {
                            result.DueDate = taskInfo.DueDate;
                        }
                        if (m_settings.Task.Duration)
                        {
                            result.Duration = taskInfo.Duration;
                            result.DurationUnit = taskInfo.DurationUnit;
                        }
                        if (m_settings.Task.Effort)
                        {
                            result.Effort = taskInfo.Effort;
                            result.EffortUnit = taskInfo.EffortUnit;
                            result.EffortCalculated = taskInfo.EffortCalculated;
                        }
                        if (m_settings.Task.Dependencies)
                        {
                            result.Dependencies = taskInfo.Dependencies;
                        }
                        // Costs are copied only when they are both selected and visible in the
                        // map; otherwise resource costs are zeroed and CostFormat is cleared,
                        // which also removes the CostFormat copied along with the resources above.
                        if (m_settings.Task.Costs && m_reader.TasksCostsVisible)
                        {
                            result.GeneralCost = taskInfo.GeneralCost;
                            result.ResourcesCost = taskInfo.ResourcesCost;
                            result.TotalCost = taskInfo.TotalCost;
                            result.CostFormat = taskInfo.CostFormat;
                        }
                        else
                        {
                            // clear calculated costs
                            result.Resources.ForEach(r => r.Cost = 0);
                            result.CostFormat = null;
                        }
                        break;
                }

                var duration = 0.0d;
                // A milestone with a start date and a zero elapsed-hours duration loses its due
                // date, so it is exported with the start date only. Every condition must hold: a
                // missing Duration or no Elapsed_hours entry keeps the due date.
                if (result.DueDate.HasValue &&
                    result.Milestone.HasValue &&
                    result.Milestone.Value &&
                    result.StartDate.HasValue &&
                    (result.Duration?.TryGetValue(Elnerex.AddInLibrary.Data.TaskDurationUnit.Elapsed_hours, out duration) ?? false) &&
                    duration == 0.0d)
                {
                    result.DueDate = null;
                }
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.TopicData.NoteInfo> ReadTopicNotesInfo(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new List<Elnerex.AddInLibrary.Data.TopicData.NoteInfo>();
            if (m_settings.IsNotesRequied)
            {
                // Reads the plain-text form of the note through the topic's INotes interface; the
                // list holds at most this one note.
                result.Add((topic as Elnerex.AddInLibrary.INotes).GetNote(Elnerex.AddInLibrary.Data.FormattedTextType.Plain));
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.TopicData.Tag> ReadTopicTags(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new List<Elnerex.AddInLibrary.Data.TopicData.Tag>();
            if (m_settings.IsTagsRequied)
            {
                var tags = topic.Tags;
                switch (m_settings.TagsGroups.IncludedInfo)
                {
                    case IncludeType.All:
                        result = tags.ToList();
                        break;
                    default:
                        var selectedGroups = m_settings.TagsGroups.Selected;
                        // A tag is kept only when its GroupId matches the Id of a selected group;
                        // tags of unselected groups are dropped.
                        result = tags.Where(t => selectedGroups.FirstOrDefault(s => s.Id == t.GroupId) != null).ToList();
                        break;
                }
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.TopicData.Icon> ReadTopicIcons(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new List<Elnerex.AddInLibrary.Data.TopicData.Icon>();
            if (m_settings.IsIconsRequied)
            {
                var icons = topic.Icons;
                switch (m_settings.IconsGroups.IncludedInfo)
                {
                    case IncludeType.All:
                        result = icons.ToList();
                        break;
                    default:
                        var selectedGroups = m_settings.IconsGroups.Selected;
                        // The same group filter as for tags, applied to each icon's GroupId.
                        result = icons.Where(i => selectedGroups.FirstOrDefault(s => s.Id == i.GroupId) != null).ToList();
                        break;
                }
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.TopicData.Property> ReadTopicProperties(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new List<Elnerex.AddInLibrary.Data.TopicData.Property>();
            if (m_settings.IsPropertiesRequied)
            {
                var properties = topic.Properties;
                switch (m_settings.Properties?.IncludedInfo ?? IncludeType.None)
                {
                    case IncludeType.All:
                        // Hidden properties are never exported; with a selection, a property must
                        // also match a selected entry on both Name and Format.
                        result = properties.Where(p => !p.Hidden).ToList();
                        break;
                    default:
                        var selectedList = m_settings.Properties.Selected;
                        result = properties.Where(p => !p.Hidden && selectedList.Any(s => s.Name == p.Name && s.Format == p.Format)).ToList();
                        break;
                }
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.TopicData.Hyperlink> ReadTopicHyperlinks(Elnerex.AddInLibrary.ITopicReader topic)
        {
            // Hyperlinks, comments and relationships are all-or-nothing: copied in full when
            // requested, otherwise an empty list.
            var result = new List<Elnerex.AddInLibrary.Data.TopicData.Hyperlink>();
            if (m_settings.IsHyperlinksRequied)
            {
                result = topic.Hyperlinks.ToList();
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.TopicData.Comment> ReadTopicComments(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new List<Elnerex.AddInLibrary.Data.TopicData.Comment>();
            if (m_settings.IsCommentsRequied)
            {
                result = topic.Comments.ToList();
            }
            return result;
        }

        private List<Elnerex.AddInLibrary.Data.RelationshipInfo> ReadTopicRelationships(Elnerex.AddInLibrary.ITopicReader topic)
        {
            var result = new List<Elnerex.AddInLibrary.Data.RelationshipInfo>();
            if (m_settings.IsRelationshipsRequied)
            {
                // AllRelationships is copied without any filtering by direction or type.
                result = topic.AllRelationships.ToList();
            }
            return result;
        }

        /// <summary>
        /// Runs synchronously and wraps its result in a completed task. Root sub nodes are laid out
        /// first, then the root's callout nodes, each starting in column 0 on the row after the
        /// previous one ended. Afterwards row equals the number of rows used, and each of those
        /// rows receives the attribute columns of one node.
        /// </summary>
        private Task<bool> FillGridAsync(ExportTopicsTree tree, ExportDataColumns columns, CancellationToken cancellationToken) // throws OperationCanceledException
        {
            var result = true;

            if (tree.Root?.SubNodes?.Any() ?? false)
            {
                var row = 0;
                var column = 0;
                foreach (var n in tree.Root.SubNodes)
                {
                    result = ArrangeTopicInTopicsColumns(n, columns, ref row, ref column);
                    if (!result)
                        break;

                    column = 0;
                    // ArrangeTopicInTopicsColumns leaves row at the branch's last row, so adding 1
                    // starts the next branch on a fresh row; a branch over rows 0 to 2 makes the
                    // next one start at row 3.
                    row += 1;

                    cancellationToken.ThrowIfCancellationRequested();
                }

                foreach (var n in tree.Root.CalloutNodes)
                {
                    result = ArrangeTopicInTopicsColumns(n, columns, ref row, ref column);
                    if (!result)
                        break;

                    column = 0;
                    row += 1;

                    cancellationToken.ThrowIfCancellationRequested();
                }

                var dataColumnComparer = new DataColumnSorter();
                columns.Sort(dataColumnComparer);
                // The snapshot is taken before any attribute column is added, so it holds only the
                // topic title columns placed above, in the order set by DataColumnSorter.
                var topicColumns = columns.ToList();
                Enumerable.Range(0, row).ForEach(nodeRow =>
                {
                    // For each row, the last title column in that order that has a node there
                    // supplies the node whose attributes fill the row. In Pivot layout a topic's
                    // title also covers its descendants' rows, so which node is chosen depends on
                    // the sorter's order.
                    var lastColumn = topicColumns.LastOrDefault(c => c.GetRow(nodeRow)?.Any() ?? false);
                    if (lastColumn != null)
                    {
                        var lastNode = lastColumn.GetRow(nodeRow).First();
                        ArrangeAttributesColumns(lastNode, columns, nodeRow);
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                });
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Places a node and, recursively, its children. The row and column parameters serve both
        /// as the starting cell and, on return, as the last row and deepest column the subtree
        /// used. Children go one column to the right, and with NewlineForSubNodes each child starts
        /// on the row after everything placed so far. The node's own title is added after its
        /// children, once its last row is known. Example: a node at (0,0) with two leaf children
        /// puts them at (1,1) and (2,1) and returns row 2, column 1.
        /// </summary>
        private bool ArrangeTopicInTopicsColumns(ExportTopicsTree.Node node, ExportDataColumns columns, ref int row, ref int column) // throws OperationCanceledException
        {
            var res = true;

            var nodeRow = row;
            var nodeColumn = column;
            var nodeLastRow = row;
            var nodeLastColumn = column;

            // Subtopics
            Action arrangeChildSubtopic = () =>
            {
                if (node.SubNodes?.Any() ?? false)
                {
                    var childColumn = nodeColumn + 1;
                    // nodeLastRow is read when the action runs, so if the other child list was
                    // placed first, this one starts below it.
                    var childRowInit = NewlineForSubNodes ? (nodeLastRow + 1) : nodeLastRow;
                    foreach (var s in node.SubNodes)
                    {
                        var childRow = childRowInit;
                        var childSubColumn = childColumn;
                        if (!(res = ArrangeTopicInTopicsColumns(s, columns, ref childRow, ref childSubColumn)))
                            break;

                        nodeLastColumn = Math.Max(nodeLastColumn, childSubColumn);
                        nodeLastRow = Math.Max(nodeLastRow, childRow);

                        // The next sibling starts below the deepest row used so far by this node's
                        // subtree.
                        childRowInit = nodeLastRow + 1;
                    }
                }
            };

            // Callouts
            Action arrangeChildCallout = () =>
            {
                if (node.CalloutNodes?.Any() ?? false)
                {
                    var childColumn = nodeColumn + 1;
                    var childRowInit = NewlineForSubNodes ? (nodeLastRow + 1) : nodeLastRow;
                    foreach (var s in node.CalloutNodes)
                    {
                        var childRow = childRowInit;
                        var childSubColumn = childColumn;
                        if (!(res = ArrangeTopicInTopicsColumns(s, columns, ref childRow, ref childSubColumn)))
                            break;

                        nodeLastColumn = Math.Max(nodeLastColumn, childSubColumn);
                        nodeLastRow = Math.Max(nodeLastRow, childRow);

                        childRowInit = nodeLastRow + 1;
                    }
                }
            };

            // Callouts are placed before or after sub topics according to the settings; with
            // callouts off, only sub topics are placed.
            if (m_settings.IsCalloutsRequied)
            {
                switch (m_settings.Callouts.Order)
                {
                    case CalloutsOrder.BeforeSubtopics:
                        arrangeChildCallout();
                        arrangeChildSubtopic();
                        break;
                    case CalloutsOrder.AfterSubtopics:
                        arrangeChildSubtopic();
                        arrangeChildCallout();
                        break;
                }
            }
            else
            {
                arrangeChildSubtopic();
            }

            // Replaces the Level read from the topic with the node's column, its depth in this
            // layout.
            node.Level = nodeColumn;
            if (res)
            {
                ArrangeTitleColumns(node, columns, nodeRow, nodeColumn, nodeLastRow);
            }
            // Reporting the last row and column back through the ref parameters lets the caller
            // place the next sibling below this whole subtree.
            column = nodeLastColumn;
            row = nodeLastRow;

            return res;
        }

        /// <summary>
        /// Each Arrange method below adds the node at nodeRow to the columns its data needs and
        /// adds nothing for empty data.
        /// </summary>
        private void ArrangeAttributesColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            ArrangeTaskColumns(node, columns, nodeRow);
            ArrangePropertiesColumns(node, columns, nodeRow);
            ArrangeTagsColumns(node, columns, nodeRow);
            ArrangeIconsColumns(node, columns, nodeRow);
            ArrangeHyperlinksColumns(node, columns, nodeRow);
            ArrangeRelationshipsColumns(node, columns, nodeRow);
            ArrangeNotesColumns(node, columns, nodeRow);
            ArrangeCommentsColumns(node, columns, nodeRow);
        }

        private void ArrangeTitleColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow, int nodeColumn, int nodeLastRow)
        {
            // Title columns are keyed by column depth, so all topics at the same depth share one.
            // In Pivot layout the node is added to every row from nodeRow to nodeLastRow, so rows
            // 0 to 2 give three entries; otherwise it is added to nodeRow only.
            if (node.Data != null)
            {
                var column = columns.GetColumn(ExportColumnType.Topic, nodeColumn.ToString(), true);
                Enumerable.Range(nodeRow, m_settings.LayoutType == LayoutType.Pivot ? (nodeLastRow - nodeRow + 1) : 1).ForEach(row => column.AddRowNode(row, node)); // add items to bundle row - number of bundled rows of the topic in the column
            }
        }

        /// <summary>
        /// A column is added for each task field that has a value, and the milestone column only
        /// when Milestone is true. Resources and dependencies get columns keyed by index, so the
        /// first resource of every topic goes under key 0, the second under key 1, and so on.
        /// Resource costs of 0, including those zeroed by ReadTopicTaskInfo, get no cost column.
        /// </summary>
        private void ArrangeTaskColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var taskInfo = node.Data.Task;
            if (taskInfo != null)
            {
                if (taskInfo.Priority.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskPriority, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.Progress.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskProgress, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                // Duration and effort are detected by their unit fields, not by their values.
                if (taskInfo.DurationUnit.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskDuration, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.EffortUnit.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskEffort, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.StartDate.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskStartDate, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.DueDate.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskDueDate, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.Milestone.HasValue)
                {
                    if (taskInfo.Milestone.Value)
                    {
                        var column = columns.GetColumn(ExportColumnType.TaskMilestone, "", true);
                        column.AddRowNode(nodeRow, node);
                    }
                }

                if (taskInfo.Resources?.Any() ?? false)
                {
                    taskInfo.Resources.ForEach((r, index) =>
                    {
                        var column = columns.GetColumn(ExportColumnType.TaskResource, index.ToString(), true);
                        column.AddRowNode(nodeRow, node);
                    });
                    taskInfo.Resources.ForEach((r, index) =>
                    {
                        var column = columns.GetColumn(ExportColumnType.TaskResourceLoad, index.ToString(), true);
                        column.AddRowNode(nodeRow, node);
                    });
                    taskInfo.Resources.ForEach((r, index) =>
                    {
                        if (r.Cost != 0)
                        {
                            var column = columns.GetColumn(ExportColumnType.TaskResourceCost, index.ToString(), true);
                            column.AddRowNode(nodeRow, node);
                        }
                    });
                }

                if (taskInfo.Dependencies?.Any() ?? false)
                {
                    taskInfo.Dependencies.ForEach((d, index) =>
                    {
                        var column = columns.GetColumn(ExportColumnType.TaskDependency, index.ToString(), true);
                        column.AddRowNode(nodeRow, node);
                    });
                    taskInfo.Dependencies.ForEach((d, index) =>
                    {
                        var column = columns.GetColumn(ExportColumnType.TaskDependencyDirection, index.ToString(), true);
                        column.AddRowNode(nodeRow, node);
                    });
                    taskInfo.Dependencies.ForEach((d, index) =>
                    {
                        var column = columns.GetColumn(ExportColumnType.TaskDependencyType, index.ToString(), true);
                        column.AddRowNode(nodeRow, node);
                    });
                }

                if (taskInfo.GeneralCost.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskGeneralCost, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.ResourcesCost.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskResourcesCost, "", true);
                    column.AddRowNode(nodeRow, node);
                }

                if (taskInfo.TotalCost.HasValue)
                {
                    var column = columns.GetColumn(ExportColumnType.TaskTotalCost, "", true);
                    column.AddRowNode(nodeRow, node);
                }
            }
        }

        private void ArrangePropertiesColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var properties = node.Data.Properties;
            if (properties != null && properties.Any())
            {
                properties.ForEach(p =>
                {
                    // Property columns are keyed by DataUtils.GetPropertyGroupId, so properties
                    // giving the same id share a column.
                    var column = columns.GetColumn(ExportColumnType.Property, DataUtils.GetPropertyGroupId(p), true);
                    column.AddRowNode(nodeRow, node);
                });
            }
        }

        private void ArrangeTagsColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var tags = node.Data.Tags;
            if (tags != null && tags.Any())
            {
                tags.ForEach(t =>
                {
                    // Tag columns are keyed by group, so every tag of one group goes to the same
                    // column, even when a topic has several.
                    var column = columns.GetColumn(ExportColumnType.Tag, t.GroupId, true);
                    column.AddRowNode(nodeRow, node);
                });
            }
        }

        private void ArrangeIconsColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var icons = node.Data.Icons;
            if (icons != null && icons.Any())
            {
                icons.ForEach(i =>
                {
                    var column = columns.GetColumn(ExportColumnType.Icon, i.GroupId, true);
                    column.AddRowNode(nodeRow, node);
                });
            }
        }

        private void ArrangeHyperlinksColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var hyperlinks = node.Data.Hyperlinks;
            if (hyperlinks != null && hyperlinks.Any())
            {
                hyperlinks.ForEach((h, index) =>
                {
                    // Hyperlinks are keyed by position, so the n-th hyperlink of every topic
                    // shares a column.
                    var column = columns.GetColumn(ExportColumnType.Hyperlink, index.ToString(), true);
                    column.AddRowNode(nodeRow, node);
                });
            }
        }

        private void ArrangeRelationshipsColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var relationships = node.Data.Relationships;
            if (relationships != null && relationships.Any())
            {
                // Relationship and relationship type columns are added for every relationship; a
                // label column is added only for relationships with a name.
                relationships.ForEach((r, index) =>
                {
                    var column = columns.GetColumn(ExportColumnType.Relationship, index.ToString(), true);
                    column.AddRowNode(nodeRow, node);
                });
                relationships.ForEach((r, index) =>
                {
                    var column = columns.GetColumn(ExportColumnType.RelationshipType, index.ToString(), true);
                    column.AddRowNode(nodeRow, node);
                });
                relationships.ForEach((r, index) =>
                {
                    if (!string.IsNullOrEmpty(r.Name))
                    {
                        var column = columns.GetColumn(ExportColumnType.RelationshipLabel, index.ToString(), true);
                        column.AddRowNode(nodeRow, node);
                    }
                });
            }
        }

        private void ArrangeNotesColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var notes = node.Data.Notes;
            // A Notes column is added only when some note has non-empty plain text.
            if ((notes?.FirstOrDefault(cn => !string.IsNullOrEmpty(cn.PlainText))) != null)
            {
                var column = columns.GetColumn(ExportColumnType.Notes, "", true);
                column.AddRowNode(nodeRow, node);
            }
        }

        private void ArrangeCommentsColumns(ExportTopicsTree.Node node, ExportDataColumns columns, int nodeRow)
        {
            var comments = node.Data.Comments;
            if (comments != null && comments.Any())
            {
                // When CommentsColumnView accepts the settings and the writer's cell comment
                // support, all comments go to one column. Otherwise author, email, date and text
                // each get columns keyed by comment index, and each set is added only if its own
                // view is visible.
                if (CommentsColumnView.IsColumnVisible(m_settings, m_writer.SupportsCellComment))
                {
                    var column = columns.GetColumn(ExportColumnType.Comments, "", true);
                    column.AddRowNode(nodeRow, node);
                }
                else
                {
                    if (CommentAuthorColumnView.IsColumnVisible(m_settings))
                    {
                        comments.ForEach((r, index) =>
                        {
                            var column = columns.GetColumn(ExportColumnType.CommentAuthor, index.ToString(), true);
                            column.AddRowNode(nodeRow, node);
                        });
                    }
                    if (CommentEmailColumnView.IsColumnVisible(m_settings))
                    {
                        comments.ForEach((r, index) =>
                        {
                            var column = columns.GetColumn(ExportColumnType.CommentEmail, index.ToString(), true);
                            column.AddRowNode(nodeRow, node);
                        });
                    }
                    if (CommentDateTimeColumnView.IsColumnVisible(m_settings))
                    {
                        comments.ForEach((r, index) =>
                        {
                            var column = columns.GetColumn(ExportColumnType.CommentDateTime, index.ToString(), true);
                            column.AddRowNode(nodeRow, node);
                        });
                    }
                    if (CommentTextColumnView.IsColumnVisible(m_settings))
                    {
                        comments.ForEach((r, index) =>
                        {
                            var column = columns.GetColumn(ExportColumnType.CommentText, index.ToString(), true);
                            column.AddRowNode(nodeRow, node);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Creates column views from the arranged columns, then renders every header before any
        /// cell content; a false result from the header pass skips the content pass. Cancellation
        /// is checked before each view. Like FillGridAsync, it runs synchronously and returns a
        /// completed task.
        /// </summary>
        private Task<bool> RenderGridAsync(ExportDataColumns columns, CancellationToken cancellationToken) // throws OperationCanceledException
        {
            var result = true;

            var dataColumns = DataColumnViewFactory.CreateViews(columns, m_reader, m_writer, Logger, m_settings);

            if (result)
            {
                result = dataColumns.ForEach(v =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return v.RenderHeader();
                });
            }
            if (result)
            {
                result = dataColumns.ForEach(v =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return v.Render();
                });
            }

            return Task.FromResult(result);
        }

    }
}
