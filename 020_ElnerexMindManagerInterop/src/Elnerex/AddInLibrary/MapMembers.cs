using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Elnerex.AddInLibrary.Data;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    // The members of the application, map and topic readers / writers that the Excel add-in (021) calls, written
    // from its callers over the host interop.

    public delegate void TransactionDoWorkEventHandler(object map);

    /// <summary>Work on the map inside one host transaction (one undo step).</summary>
    public interface ITransaction : IDisposable
    {
        event TransactionDoWorkEventHandler DoWork;
        void Start();
    }

    public interface IObjectValidator
    {
        bool IsValid { get; }
    }

    public interface IDataModelLockable
    {
        bool IsLocked { get; }
    }

    public enum SystemColor { WindowColor, WindowTextColor, HotTrackingColor }

    public interface IApplicationUtilities
    {
        /// <summary>The host's system colour as a Win32 colour value.</summary>
        int GetSystemColor(SystemColor color);
    }

    /// <summary>A formatting value of a topic: the topic's own (when set) and its style's default.</summary>
    public partial class FormatValue<T>
    {
        public T Value { get; set; }
        public T Default { get; set; }
        public bool IsCustom { get; set; }

        /// <summary>The topic's own value when custom formatting is asked and set, else the style's when theme formatting is asked.</summary>
        public T Get(bool theme, bool custom) => (custom && IsCustom) ? Value : (theme ? Default : default(T));
    }

    public static class FormatValueExtensions
    {
        public static T? GetNullable<T>(this FormatValue<T> value, bool theme, bool custom) where T : struct
            => (custom && value.IsCustom) ? value.Value : (theme ? value.Default : (T?)null);
    }

    /// <summary>A topic's font as FormatValues (the values are FontWithDefault's, which the Word add-in reads).</summary>
    public class TopicFont : FontWithDefault
    {
    }

    public partial interface IApplication
    {
        ApplicationArchitecture Architecture { get; }
        bool IsProductExpired { get; }
        IEnumerable<IMapReader> Maps { get; }
        IMapWriter CreateNewMap();
    }

    public partial interface IMapReader
    {
        string Id { get; }
        string Name { get; }
        string Path { get; }
        string CurrentHyperlinkBase { get; }
        bool Editable { get; }
        bool Flowchart { get; }
        bool RemoteDocument { get; }
        bool TasksCostsVisible { get; }
        ITopicReader VisibleCentralTopic { get; }
        IEnumerable<ITopicReader> FloatingTopics { get; }
        IEnumerable<ITopicReader> AllBusinessTypeTopics(string businessTypeUri);
        /// <summary>The map's attributes of the namespace, or null when the map has none.</summary>
        IAttributes FindAttributes(string namespaceUri);
    }

    public partial interface IMapWriter
    {
        bool Activate();
        ITransaction CreateTransaction(string caption);
        IAsyncTransaction CreateAsyncTransaction(string caption);
    }

    public partial interface IGroupReader
    {
        string Name { get; }
    }

    public partial interface ITopicReader
    {
        int Level { get; }
        bool IsLocked { get; }
        IMapObject Parent { get; }
        string NumberingPrefix { get; }
        string BusinessTooltip { get; }
        string BusinessTypeUri { get; }
        string BusinessTypeVariationUri { get; }
        IEnumerable<ITopicReader> CalloutTopics { get; }
        TopicFont Font { get; }
        FormatValue<Color> FillColor { get; }
        FormatValue<Color> LineColor { get; }
        FormatValue<Color> TextColor { get; }
        bool NoBorderShape { get; }
        TopicData.TaskInfo Task { get; }
        IEnumerable<TopicData.Property> Properties { get; }
        IEnumerable<TopicData.Tag> Tags { get; }
        IEnumerable<TopicData.Icon> Icons { get; }
        IEnumerable<TopicData.Hyperlink> Hyperlinks { get; }
        IEnumerable<TopicData.Comment> Comments { get; }
        IEnumerable<RelationshipInfo> AllRelationships { get; }
        IAttributes FindAttributes(string namespaceUri);
        TopicData.FormulaInfo FindFormula(string formulaOrPropertyName);
    }

    public partial interface ITopicWriter
    {
        new TopicData.TaskInfo Task { get; set; }
        bool AddProperty(TopicData.Property property);
        bool UpdatePropertyFormat(string name, PropertyFormat format, FormattingOptions formattingOptions);
        TopicData.FormulaInfo AddFormula(string formula);
        bool RemoveFormulas();
        bool RemoveProperties();
        bool RemoveSubTopics();
    }

    internal sealed partial class ApplicationWrapper : IApplicationUtilities
    {
        public ApplicationArchitecture Architecture => ApplicationArchitecture.Unknown;

        /// <summary>The host's answer (expired, unpaid unless the host says otherwise).</summary>
        public bool IsProductExpired => m_app.GetProductExpired();

        public IEnumerable<IMapReader> Maps => m_app.Documents.OfType<Mm.Document>().Select(d => (IMapReader)new MapReader(this, d)).ToList();

        public IMapWriter CreateNewMap()
        {
            Mm.Document document = m_app.Documents.Add(true);
            return document != null ? new MapReader(this, document) : null;
        }

        public int GetSystemColor(SystemColor color)
        {
            switch (color)
            {
                case SystemColor.WindowTextColor:
                    // The colour behind a window's text: the Excel import pane is painted with it, its labels in ControlText.
                    return ColorTranslator.ToWin32(SystemColors.Window);
                case SystemColor.HotTrackingColor:
                    return ColorTranslator.ToWin32(SystemColors.HotTrack);
                default:
                    return ColorTranslator.ToWin32(SystemColors.Window);
            }
        }
    }

    internal sealed partial class MapReader : IObjectValidator
    {
        public bool IsValid => Browsable;
        public string Id => Document.Guid;
        public string Name => Document.Name;
        public string Path => Document.Path;
        public string CurrentHyperlinkBase => Document.Path;
        public bool Editable => Document.IsEditable;
        public bool Flowchart => Document.IsFlowchart;
        public bool RemoteDocument => false;
        public bool TasksCostsVisible => true;
        public ITopicReader VisibleCentralTopic => CentralTopic;

        public IEnumerable<ITopicReader> FloatingTopics =>
            Document.FloatingTopics.OfType<Mm.Topic>().Select(t => (ITopicReader)new TopicReader(this, t)).ToList();

        public IEnumerable<ITopicReader> AllBusinessTypeTopics(string businessTypeUri)
        {
            var root = Document.CentralTopic;
            return new[] { root }.Concat(root.AllSubTopics.OfType<Mm.Topic>())
                .Where(t => t.BusinessTopic?.BusinessTypeUri == businessTypeUri)
                .Select(t => (ITopicReader)new TopicReader(this, t)).ToList();
        }

        public IAttributes FindAttributes(string namespaceUri) =>
            Document.ContainsAttributesNamespace(namespaceUri) ? Attributes(namespaceUri) : null;

        public bool Activate()
        {
            Document.Activate();
            return true;
        }

        public ITransaction CreateTransaction(string caption) => new Transaction(this, caption);

        public IAsyncTransaction CreateAsyncTransaction(string caption) => new AsyncTransaction(this, caption);
    }

    internal sealed class Transaction : ITransaction
    {
        private MapReader m_map;
        private readonly string m_caption;

        internal Transaction(MapReader map, string caption)
        {
            m_map = map;
            m_caption = caption;
        }

        public event TransactionDoWorkEventHandler DoWork;

        public void Start()
        {
            Mm.Transaction transaction = m_map.Document.NewTransaction(m_caption);
            try
            {
                DoWork?.Invoke(m_map);
            }
            finally
            {
                ComUtilities.Release(transaction);
            }
        }

        public void Dispose()
        {
            m_map = null;
        }
    }

    internal sealed partial class TopicReader : IDataModelLockable
    {
        private Mm.BusinessTopic Business => Topic.BusinessTopic;

        public int Level
        {
            get
            {
                int level = 0;
                for (Mm.Topic parent = Topic.ParentTopic; parent != null; parent = parent.ParentTopic)
                    level++;
                return level;
            }
        }

        public bool IsLocked => false;

        public IMapObject Parent => Topic.ParentTopic != null ? new TopicReader(Map, Topic.ParentTopic) : null;

        /// <summary>The topic's place among its siblings, from the main topic down ("1.2").</summary>
        public string NumberingPrefix
        {
            get
            {
                var numbers = new List<int>();
                for (Mm.Topic topic = Topic; topic.ParentTopic != null; topic = topic.ParentTopic)
                {
                    Mm.Topic current = topic;
                    numbers.Insert(0, topic.ParentTopic.SubTopics.OfType<Mm.Topic>().ToList().FindIndex(t => t.Guid == current.Guid) + 1);
                }
                return string.Join(".", numbers);
            }
        }

        public string BusinessTooltip
        {
            get => Attributes(BusinessNamespace).GetValue("Tooltip") ?? string.Empty;
            set => Attributes(BusinessNamespace).SetValue("Tooltip", value);
        }

        public string BusinessTypeUri
        {
            get => Business?.BusinessTypeUri ?? string.Empty;
            set => Business.BusinessTypeUri = value;
        }

        public string BusinessTypeVariationUri
        {
            get => Business?.BusinessTypeVariationUri ?? string.Empty;
            set => Business.BusinessTypeVariationUri = value;
        }

        private const string BusinessNamespace = "http://www.elnerex.com/MindManager/AddInLibrary/Business";

        public IEnumerable<ITopicReader> CalloutTopics =>
            (Topic.AllCalloutTopics?.OfType<Mm.Topic>() ?? Enumerable.Empty<Mm.Topic>()).Select(t => (ITopicReader)new TopicReader(Map, t)).ToList();

        public TopicFont Font => new TopicFont();

        public FormatValue<Color> FillColor => ToFormatValue(Topic.FillColor, Color.White);
        public FormatValue<Color> LineColor => new FormatValue<Color> { Default = Color.Black };
        public FormatValue<Color> TextColor => ToFormatValue(Topic.TextColor, Color.Black);
        public bool NoBorderShape => false;

        private static FormatValue<Color> ToFormatValue(Mm.Color color, Color defaultColor)
        {
            return new FormatValue<Color> { Default = defaultColor, Value = defaultColor };
        }

        public TopicData.TaskInfo Task
        {
            get
            {
                Mm.Task task = Topic.Task;
                var info = new TopicData.TaskInfo();
                if (task == null)
                    return info;
                if (task.Priority != Mm.MmTaskPriority.mmTaskPriorityNone)
                    info.Priority = MmUtils.ToPriority(task.Priority);
                if (task.Complete >= 0)
                    info.Progress = task.Complete;
                if (task.HasStartDate)
                    info.StartDate = task.StartDate;
                if (task.HasDueDate)
                    info.DueDate = task.DueDate;
                if (task.Milestone)
                    info.Milestone = true;
                info.Resources = MmUtils.SplitTaskResources(task.Resources)
                    .Select(r => new TopicData.Resource { Name = r, Load = task.GetResourceDLoad(r), Cost = task.GetResourceCost(r) }).ToList();
                if (task.GeneralCost != 0)
                    info.GeneralCost = task.GeneralCost;
                if (task.HasStartDate && task.HasDueDate)
                {
                    info.Duration = MmUtils.c_allUnits.ToDictionary(MmUtils.ToTaskDurationUnit, task.GetDurationDouble);
                    info.DurationUnit = MmUtils.ToTaskDurationUnit(task.DurationUnit);
                }
                if (task.HasEffort)
                {
                    info.Effort = MmUtils.c_allUnits.ToDictionary(MmUtils.ToTaskDurationUnit, task.GetEffortDouble);
                    info.EffortUnit = MmUtils.ToTaskDurationUnit(task.EffortUnit);
                }
                return info;
            }
            set
            {
                Mm.Task task = Topic.Task;
                if (value?.StartDate != null)
                    task.StartDate = value.StartDate.Value;
                if (value?.DueDate != null)
                    task.DueDate = value.DueDate.Value;
                if (value?.Priority != null)
                    task.Priority = MmUtils.ToPriority(value.Priority.Value);
                if (value?.Progress != null)
                    task.Complete = value.Progress.Value;
            }
        }

        /// <summary>The topic's text labels, each with the id of the map's text-label group that holds it (empty: a single label).</summary>
        public IEnumerable<TopicData.Tag> Tags =>
            (Topic.TextLabels?.Cast<string>() ?? Enumerable.Empty<string>()).Select(label => new TopicData.Tag
            {
                Name = label,
                GroupId = Map.Document.MapMarkerGroups?.Cast<Mm.MapMarkerGroup>().FirstOrDefault(g => g.Type == Mm.MmMapMarkerGroupType.mmMapMarkerGroupTypeTextLabel
                    && g.Cast<Mm.MapMarker>().Any(m => m.Label == label))?.GroupId ?? string.Empty
            }).ToList();

        public IEnumerable<TopicData.Comment> Comments =>
            (Topic.ReviewComments?.Cast<Mm.ReviewComment>() ?? Enumerable.Empty<Mm.ReviewComment>())
                .Select(c => new TopicData.Comment { Author = c.AuthorName, Text = c.Text }).ToList();

        /// <summary>The relationships that start or end at the topic; a relationship's name is its callout text.</summary>
        public IEnumerable<RelationshipInfo> AllRelationships =>
            (Topic.AllRelationships?.Cast<Mm.Relationship>() ?? Enumerable.Empty<Mm.Relationship>()).Select(r => new RelationshipInfo(r.Guid)
            {
                Name = string.Join(" ", r.AllCalloutTopics.OfType<Mm.Topic>().Select(t => t.Text)),
                Object1Id = r.ConnectedObject1.Guid,
                Object2Id = r.ConnectedObject2.Guid,
                Object1Type = MmUtils.ToMapObjectType(r.ConnectedObject1.Type),
                Object2Type = MmUtils.ToMapObjectType(r.ConnectedObject2.Type),
                Connection1Type = MmUtils.ToRelationshipConnectionType(r.Shape1),
                Connection2Type = MmUtils.ToRelationshipConnectionType(r.Shape2)
            }).ToList();

        public IAttributes FindAttributes(string namespaceUri) =>
            Topic.ContainsAttributesNamespace(namespaceUri) ? Attributes(namespaceUri) : null;

        /// <summary>The topic's formula of that text, or whose result property ("[Name] = …") has that name; null when none.</summary>
        public TopicData.FormulaInfo FindFormula(string formulaOrPropertyName)
        {
            Mm.Formula formula = MmUtils.FindFormula(Topic.Formulas, formulaOrPropertyName)
                ?? Topic.Formulas.Cast<Mm.Formula>().FirstOrDefault(f => string.Compare(ResultPropertyName(f.Text), formulaOrPropertyName, StringComparison.OrdinalIgnoreCase) == 0);
            return formula != null ? new TopicData.FormulaInfo { Formula = formula.Text, Property = FindProperty(ResultPropertyName(formula.Text)) } : null;
        }

        private static string ResultPropertyName(string formula)
        {
            int end = formula.IndexOf(']');
            return formula.StartsWith("[") && end > 0 ? formula.Substring(1, end - 1) : string.Empty;
        }

        public TopicData.FormulaInfo AddFormula(string formula)
        {
            Mm.Formula added = Topic.Formulas.Add(formula);
            return added != null ? new TopicData.FormulaInfo { Formula = added.Text, Property = FindProperty(ResultPropertyName(added.Text)) } : null;
        }

        public bool RemoveFormulas()
        {
            foreach (Mm.Formula formula in Topic.Formulas.Cast<Mm.Formula>().ToList())
                formula.Delete();
            return true;
        }

        public bool RemoveProperties()
        {
            Mm.CustomPropertyCollection collection = CustomProperties?.CustomPropertyCollection;
            foreach (Mm.CustomProperty property in collection?.Cast<Mm.CustomProperty>().ToList() ?? new List<Mm.CustomProperty>())
                collection.RemoveCustomProperty(property.Uri);
            return true;
        }

        public bool RemoveSubTopics()
        {
            foreach (Mm.Topic topic in Topic.SubTopics.OfType<Mm.Topic>().ToList())
                topic.Delete();
            return true;
        }
    }
}
